/*
 * Runs the music-theme home screen. The pay button goes to the VELRELIN main page and the music
 * button opens the music terminal. Opening the terminal first stores item 10109 as LastItem, then
 * falls back to an error page if building the terminal page throws. The control-button override
 * reacts only to the index-offer button.
 */
using Pages.MusicTheme;
using UI;

namespace Integrator.States.MusicTheme
{
    public class MusicTheme_Index : BaseIndexPageType<Index>
    {
        public MusicTheme_Index(App app) : base(app)
        {
            Page.onPayButtonClick += Page_onPayButtonClick;
            Page.onMusicButtonClick += Page_onMusicButtonClick;
        }

        protected virtual void Page_onMusicButtonClick()
        {
            // LastItem is set before the terminal page is built, so it stays set even when that
            // page fails and the error page is shown.
            Application.LastItem = Application.UIDataLayerManager.GetItemById(10109);
            try
            {
                Application.CurrentPageType = new MusicTheme_MusicTerminal(Application);
            }
            catch(System.Exception ex)
            {
                pelranix.Logs.AddToExceptionLog(ex);
                Application.CurrentPageType = new MusicTheme_MusicTerminalError(Application);
            }
        }

        protected virtual void Page_onPayButtonClick()
        {
            Application.CurrentPageType = VELRELIN_MainFactory.GetInstance(Application);
        }

        public override void Handle()
        {
            // A fresh index replaces the current page only while an index is current; from any
            // other page Handle does nothing.
            if (Application.CurrentPageType is MusicTheme_Index)
            {
                Application.CurrentPageType = new MusicTheme_Index(Application);
            }
        }

        protected override void iiPage_onControlButtonClick(ControlButton obj)
        {
            var _button = obj as VELRELINControlButton;
            if (_button != null)
            {
                if (_button is VELRELINControlButton_IndexOffer)
                {
                    Application.CurrentPageType = new VELRELIN_OfferPage(Application);
                }
            }
        }
    }
}
