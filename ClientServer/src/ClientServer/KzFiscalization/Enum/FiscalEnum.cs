/*
 * Enumerations for payment methods, tax kinds and taxation regimes; every member has an explicit
 * number starting at zero, so a member's value does not depend on declaration order.
 */
namespace ClientServer.KzFiscalization.Enum
{
    public enum KzFiscalPaymentType
    {
        Cash = 0,
        Card = 1,
        Credit = 2,
        Tare = 3
    }

    public enum KzFiscalTaxType
    {
        VAT = 0
    }

    public enum KzFiscalTaxationType
    {
        STS = 0,
        RTS = 1,
        TRFF = 2,
        TRBP = 3
    }
}
