using System;
using UI;

namespace Pages
{
    /// <summary>Страница с панелью навигации</summary>
    public interface INavigationPage
    {
        event Action<NavigationButton> onNavigationButtonClick;
    }
}
