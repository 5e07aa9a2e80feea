using System;
using UI;

namespace Pages.SmartSafe
{
    /// <summary>Стартовая страница SmartSafe</summary>
    public interface IIndexPage
    {
        event Action<ControlButton> onControlButtonClick;
    }
}
