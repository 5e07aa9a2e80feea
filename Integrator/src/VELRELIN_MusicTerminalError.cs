/*
 * BaseMusicTerminalErrorPage creates an error page of type T. Its Menu button and Handle both go
 * to IndexPage, which each derived class supplies. VELRELIN_MusicTerminalError fixes T to
 * ErrorPage, uses the VELRELIN index, and opens the settings state from the page's settings
 * button.
 */
using Pages.VELRELIN.MusicTerminal;
using pelranix;
using Integrator.States;

namespace Integrator
{
    public abstract class BaseMusicTerminalErrorPage<T> : BasePageType<T>, IAutoRefresh where T : System.Windows.Controls.Page, Pages.IMusicTerminalErrorPage, new()
    {
        /// <summary>
        /// Read each time it is needed. The VELRELIN override calls the factory on every read.
        /// </summary>
        protected abstract IBasePageType IndexPage { get; }

        protected BaseMusicTerminalErrorPage(App app)
            : base(app)
        {
            // The new() constraint lets the base create any T without knowing its constructor.
            Page = new T();
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.VELRELINNavigationButton)
            {
                // Only Menu is handled; other navigation buttons do nothing.
                if (obj is UI.VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = IndexPage;
                }
            }
        }

        public int TimeOnPage
        {
            // Thirty, returned as a constant.
            get { return 30; }
        }

        public void Handle()
        {
            Application.CurrentPageType = IndexPage;
        }

        public bool MayBeRefresh
        {
            get
            {
                return true;
            }
        }

        public override void Inicialize()
        {
        }
    }

    /// <summary>
    /// VELRELIN version of the error page, with a link to the music terminal settings.
    /// </summary>
    public class VELRELIN_MusicTerminalError : BaseMusicTerminalErrorPage<ErrorPage>
    {
        public VELRELIN_MusicTerminalError(App app)
            : base(app)
        {
            // The base constructor has already created Page, so the subscription here is safe to
            // make.
            Page.SettingsButtonClick += new System.Action(Page_SettingsButtonClick);
        }

        public void Page_SettingsButtonClick()
        {
            Application.CurrentPageType = new VELRELIN_MusicTerminalSettings(Application);
        }

        protected override IBasePageType IndexPage
        {
            get { return VELRELIN_IndexFactory.GetInstance(Application); }
        }
    }
}
