/*
 * Lists service categories, with Other for anything outside the named kinds.
 */
namespace PelteDor.Domain.Enums;

public enum ServiceType
{
    Bookkeeping,
    IncomeTax,
    VatTax,
    CapitalGainsTax,
    GiftInheritanceTax,
    Other
}
