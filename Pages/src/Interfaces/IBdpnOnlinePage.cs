using System;
using pelranix;

namespace Pages
{
    /// <summary>Страница номера с онлайн-проверкой БДПН (переносимые номера)</summary>
    public interface IBdpnOnlinePage
    {
        void SetBdpnResult(bool result, ProviderItem provider);
        void SetIsBdpnOnline(bool isOnline);
    }
}
