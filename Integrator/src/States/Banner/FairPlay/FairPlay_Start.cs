/*
 * Banner start screen for FairPlay that sends the customer on by which control button was pressed.
 * Pay returns to the Tenge main menu. MSISDN opens phone entry, and account opens number entry
 * when the provider is usable, or an information page when it is not. Everything is wired in the
 * constructor, and the page can always be auto-refreshed after 30 seconds.
 */
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix;
using Pages.Banner.FairPlay;
using Pages.Banner.FairPlay.Helpers;

namespace Integrator.States.Banner.FairPlay
{
    public class FairPlay_Start : BasePageType<StartPage>, IAutoRefresh
    {
        public FairPlay_Start(App app)
            : base(app)
        {
            #region - Создаем страницу -
            this.Page = new StartPage();
            this.Page.onControlButtonClick += Page_onControlButtonClick;
            #endregion
        }

        /// <summary>
        /// The item lookup below runs for every button, including pay after Handle has already
        /// switched the page; if item 4063 is not found, LastItem keeps its earlier value.
        /// </summary>
        void Page_onControlButtonClick(FPControlButton obj)
        {
            if (obj == FPControlButton.pay)
            {
                this.Handle();
            }

            var item = Application.UIDataLayerManager.GetItemById(4063);
            if (item != null)
            {
                Application.LastItem = item;
            }

            if (obj == FPControlButton.MSISDN)
            {
                Application.CurrentPageType = new FairPlay_Phone(Application);
            }

            if (obj == FPControlButton.account)
            {
                // Number entry needs a last item that is not blocked and whose service is not
                // disabled by the troubles manager; in every other case the "provider temporarily
                // unavailable" page is shown.
                if (Application.LastItem != null && !((pelranix.ProviderItem)Application.LastItem).IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(((pelranix.ProviderItem)Application.LastItem).Service_Id))
                {
                    Application.CurrentPageType = new Tenge_EnterNumber(Application);
                }
                else
                {
                    Application.CurrentPageType = new Tenge_InformationPage(Application, "Провайдер временно не доступен");
                }
            }
        }

        /// <summary>
        /// Left empty because the page and its handler are created in the constructor.
        /// </summary>
        public override void Inicialize()
        {

        }

        public int TimeOnPage
        {
            get { return 30; }
        }

        public void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        } 
        
        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
