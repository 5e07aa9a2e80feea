using System.Collections.Generic;

namespace Pages
{
    /// <summary>Страница торговли SpeedTrader</summary>
    public interface ISpeedTraderTrader
    {
        void SetChatLastMessage(IList<string> messages);
        void SetLoggedInUsers(IList<string> users);
    }
}
