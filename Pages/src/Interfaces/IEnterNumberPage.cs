using System;
using pelranix;

namespace Pages
{
    /// <summary>Страница ввода номера (счета)</summary>
    public interface IEnterNumberPage
    {
        string AccountNumber { get; }
        void SetProvider(MenuItem provider);
        event Action onNumberEntered;
    }
}
