/*
 * Card brands; Unknown equals Other, which is 0 and the default.
 */
namespace Ixnomex.CloudPrinter.Shared.Models.Enums
{
    public enum CreditCardType
    {
        Other,
        Dankort,
        Visa,
        Mastercard,
        Unknown = Other
    }
}
