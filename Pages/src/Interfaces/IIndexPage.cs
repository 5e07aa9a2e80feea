using System;
using UI;

namespace Pages
{
    /// <summary>Стартовая страница</summary>
    public interface IIndexPage
    {
        void SetCallCenterPhone(string phone);
        void SetDealerName(string name);
        void VisualizeWeather(bool show);
        event Action<ControlButton> onControlButtonClick;
    }
}
