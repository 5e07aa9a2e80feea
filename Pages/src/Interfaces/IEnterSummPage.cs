using System;
using System.Collections.Generic;
using Comissions;
using pelranix;

namespace Pages
{
    /// <summary>Страница внесения денег</summary>
    public interface IEnterSummPage
    {
        decimal MinPaymentSumm { get; set; }
        decimal MaxPaymentSumm { get; set; }
        int CurrenSumm { get; set; }
        int CurrentSummEPM { get; set; }
        decimal AmountToSumm { get; set; }
        void SetNumber(string number);
        void SetProvider(ProviderItem provider);
        void SetCommissionInfo(string commission);
        void SetCommissionInfo(IList<CommissionTextDescription> descriptions);
        void SetPrinterText(string text);
        event Action onCommissionButtonClick;
    }
}
