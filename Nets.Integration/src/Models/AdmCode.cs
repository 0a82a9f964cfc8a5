/*
 * Lists the command codes that can be sent to the payment terminal. Every value is set explicitly,
 * so reordering or adding members leaves the existing numbers unchanged.
 */
namespace Nets.Integration.Models
{
    public enum AdmCode
    {
        #region Makes a purchase
        /// <summary>
        /// `PAYMENT` and `CONNECTION` use 0 and 1. The other commands use a consecutive range
        /// starting at 12592, with 12595 and 12601 left unassigned.
        /// </summary>
        PAYMENT = 0,
        #endregion

        #region Check if terminal is connected and available (code unknown)
        CONNECTION = 1,
	    RECONCILIATION = 12592,
        #endregion

        KLAR = 12593,
        CANCELLATION_REQUEST = 12594,
        REVERSAL = 12596,
        BALANCE = 12597,

        #region Prints the current cummulative report
        X_REPORT = 12598,
        #endregion

        #region Close the daily operations and prints a report
        Z_REPORT = 12599,
        #endregion

        SEND_OFFLINE = 12600,

        #region Prints a z-tape
        PRINT_EOT = 12602,
        #endregion

        #region Reverts a payment
        CANCELLATION = 12603,
        #endregion

        #region Prints last succeeded commmand from list of: CONNECTION, RECONCILIATION, PAYMENT, CANCELLATION, REVERSAL, BALANCE, X_REPORT, Z_REPORT and SEND_OFFLINE
        PRINT_LATEST_TRANSACTION = 12604,
        #endregion

        #region Retrieve details for last succeeded commmand from list of: CONNECTION, RECONCILIATION, PAYMENT, CANCELLATION, REVERSAL, BALANCE, X_REPORT, Z_REPORT and SEND_OFFLINE
        GET_LATEST_TRANSACTION = 12605,
        #endregion

        #region Download software to the terminal
        DOWNLOAD_SOFTWARE = 12606,
        #endregion

        #region Download dataset to the terminal
        DOWNLOAD_DATASET = 12607
        #endregion
    }
}
