using System;
using pelranix.LorraRel;

namespace Pages
{
    /// <summary>Страница реквизитов кошелька LorraRel</summary>
    public interface ILorraRelEnterNumberPage
    {
        string AccountNumber { get; }
        void SetModel(MultiForm.Model.MultiForm model);
        void SetProvider(Provider provider);
        void SetError(bool isError, string message, bool isBalanceError);
        event Action onNumberEntered;
    }
}
