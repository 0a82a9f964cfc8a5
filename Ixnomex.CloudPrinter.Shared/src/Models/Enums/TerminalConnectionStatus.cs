/*
 * Connection states from -1 to 1; the default value 0 is Connecting.
 */
namespace Ixnomex.CloudPrinter.Shared.Models.Enums;

public enum TerminalConnectionStatus
{
    NotConnected = -1,

    Connecting = 0,
    Connected = 1
}
