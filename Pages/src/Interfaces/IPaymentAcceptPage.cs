using pelranix;

namespace Pages
{
    /// <summary>Страница принятого платежа (чек)</summary>
    public interface IPaymentAcceptPage
    {
        int CurrentSumm { get; set; }
        int CurrentSummEPM { get; set; }
        decimal AmountToSumm { get; set; }
        string CheckText { get; set; }
        void SetNumber(string number);
        void SetProvider(ProviderItem provider);
    }
}
