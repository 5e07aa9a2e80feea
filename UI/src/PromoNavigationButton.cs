namespace UI
{
    /// <summary>
    /// Navigation buttons of the promotion pages; the promotion states send a state machine event
    /// for each of them instead of switching pages.
    /// </summary>
    public abstract class PromoNavigationButton : NavigationButton
    {
    }

    public class PromoNavigationButton_Back : PromoNavigationButton
    {
    }

    public class PromoNavigationButton_Next : PromoNavigationButton
    {
    }

    public class PromoNavigationButton_Menu : PromoNavigationButton
    {
    }
}
