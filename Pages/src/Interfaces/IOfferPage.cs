using System;
using pelranix;

namespace Pages
{
    /// <summary>Страница оферты</summary>
    public interface IOfferPage
    {
        void setTerminalInfo(SerializableDictionary<string, string> terminalInfo);
        event Action<string> onSmsDenyClick;
    }
}
