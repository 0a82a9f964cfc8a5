/*
 * Log event kinds; Receipt is 10 and PageTimeout 11, and the Event names are aliases.
 */
namespace Ixnomex.CloudPrinter.Shared.Models.Enums;

public enum EventType
{
    Information,
    Warning,
    Error,
    Receipt = 10,
    PageTimeout,
    EventInfo = Information,
    EventError = Error,
    EventReceipt = Receipt
}
