namespace Ixnomex.CloudPrinter.Shared.Models.Enums
{
    /// <summary>
    /// Values are sent over the wire, so numbers must not change; the gaps split them into print,
    /// payment and admin groups.
    /// </summary>
    public enum CloudAction
    {
        Ping,
        PrintPdf,
        PrintReceipt,
        PosScreen = 4,

        Payment = 100,
        Refund,
        ForceOffline,
        CancelLastTransaction,

        Cancel = 110,
        OpenTerminal,
        CloseTerminal,
        ZReport,
        XReport,
        Reconcile,
        LastTransaction
    }
}
