/*
 * Names the stage the terminal is in, from idle through payment and admin actions.
 */
namespace Nets.Integration.Models
{
    public enum TerminalState
    {
        Idle,
        Connecting,
        MakePayment,
        AdminAction,
        SystemPrintLastTransaction,
        SystemGetLastTransaction,
        UserPrintLastTransaction
    }
}
