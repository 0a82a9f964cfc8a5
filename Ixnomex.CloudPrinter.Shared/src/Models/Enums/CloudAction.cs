/*
 * Action codes grouped into ranges: 0 to 4 for printing and display, from 100 for payments and
 * from 110 for terminal administration. Many names are aliases that share a value, so they cannot
 * be told apart at run time. ToString on such a value may return any of its names.
 */
namespace Ixnomex.CloudPrinter.Shared.Models.Enums
{
    public enum CloudAction
    {
        Ping,
        PrintPdf,
        PrintReceipt,
        /// <summary>
        /// Explicit 4 leaves 3 unused; Ping is 0, PrintPdf 1 and PrintReceipt 2.
        /// </summary>
        PosScreen = 4,
        TestPing = Ping,
        WriteToCustomerDisplay = PosScreen,

        /// <summary>
        /// Payment is 100, Refund 101, ForceOffline 102 and CancelLastTransaction 103; the names
        /// after them are aliases.
        /// </summary>
        Payment = 100,
        Refund,
        ForceOffline,
        CancelLastTransaction,
        RequestPayment = Payment,
        RequestPaymentReceiptAsImages = Payment,
        RequestPaymentWithOcrValuePrintedReceipt = Payment,
        Purchase = Payment,
        CreatePayment = Payment,
        RefundPayment = Refund,
        /// <summary>
        /// Cashback shares 102 with ForceOffline.
        /// </summary>
        Cashback = ForceOffline,
        CancelTransaction = CancelLastTransaction,
        VoidTransaction = CancelLastTransaction,

        /// <summary>
        /// Cancel is 110 and the following members count up to DownloadDataset at 120.
        /// </summary>
        Cancel = 110,
        OpenTerminal,
        CloseTerminal,
        ZReport,
        XReport,
        Reconcile,
        LastTransaction,
        PrintTibuskvitto,
        PrintOpenservice,
        DownloadSoftware,
        DownloadDataset,
        CancelPaymentRequest = Cancel,
        Abort = Cancel,
        CancelLastAction = Cancel,
        CheckTerminalStatus = OpenTerminal,
        TerminalConnect = OpenTerminal,
        InitTerminal = OpenTerminal,
        ShowConnectTerminal = OpenTerminal,
        TerminalDisconnect = CloseTerminal,
        ShowDisconnectTerminal = CloseTerminal,
        Zreport = ZReport,
        ShowZReport = ZReport,
        Xreport = XReport,
        ShowXReport = XReport,
        Reconciliation = Reconcile,
        ShowReconciliation = Reconcile,
        PrintLatest = LastTransaction,
        ShowLastTransactions = LastTransaction,
        PrintAdmreceipt = LastTransaction
    }
}
