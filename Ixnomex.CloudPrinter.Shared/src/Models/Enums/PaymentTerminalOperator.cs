/*
 * Terminal operators; None is 0, and the last name is an alias of value 1.
 */
namespace Ixnomex.CloudPrinter.Shared.Models.Enums;

public enum PaymentTerminalOperator
{
    None,
    Nets,
    Verifone,
    Danpos = Nets
}
