using System;
using pelranix.TM;

namespace Pages
{
    /// <summary>Страница выбора способа оплаты</summary>
    public interface IPayTypeChoisePage
    {
        void SetAccount(string account);
        event Action<PayTypeTM> onPayTypeChoise;
    }
}
