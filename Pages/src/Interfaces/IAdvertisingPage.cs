using System;
using pelranix;

namespace Pages
{
    /// <summary>Страница с рекламными баннерами: нажатие на баннер</summary>
    public interface IAdvertisingPage
    {
        event Action<AdvertisingPlace, Theme> onClickAdvertisingBanner;
    }
}
