/*
 * SollaTro home screen. Inicialize adds the terminal id to the shared index setup.
 * DownloadComplete makes sure a refresh timer exists and clears any leftover payment. Dispose
 * drops that timer, so the next load creates a new one. Control buttons route to the next main
 * page, a wallet provider's number entry, the finance group, search or the about page, and
 * auto-refresh reopens the index from its factory.
 */
using System.Windows.Threading;
using pelranix;
using UI;

using Pages;
using Pages.SollaTro;
using Integrator.States.SollaTro.Factories;
using Integrator.States.VELRELIN;

namespace Integrator.States.SollaTro
{
    /// <summary>
    /// Класс главной страницы SollaTro
    /// </summary>
    public class SollaTroIndex : BaseIndexPageType<IndexPage>
    {
        public SollaTroIndex(App app)
            : base(app)
        {


        }

        public override void Inicialize()
        {
            // The base wiring (button handler, support phone, weather) runs before the terminal id
            // is shown.
            base.Inicialize();

            IIndexPage page = Page as IIndexPage;
            if (page != null)
            {
                // The terminal id comes from PersonData and is shown as text.
                Page.SetTerminalInformation(pelranix.PersonData.Data.Terminal_id.ToString());
            }
        }

        protected virtual void Page_onVacancyPressButton()
        {
        }

        protected virtual void Page_onAddAdventClick()
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application, true);
        }

        /// <summary>
        /// Событие после загрузки страницы
        /// </summary>
        public override void DownloadComplete()
        {
            base.DownloadComplete();
            // A timer is created only when none exists, so repeated loads do not stack timers.
            if (RTimer == null)
            {
                ReCreateTimer();
            }

            // Returning home clears any payment still held from an earlier screen.
            if (Application.CurrentPaymentSum != 0)
            {
                Application.ClearCurrentPayment();
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            // Setting the field to null makes the next DownloadComplete create a new timer.
            RTimer = null;
        }

        /// <summary>
        /// Buttons other than SollaTro buttons are ignored, and exceptions are only logged.
        /// </summary>
        protected override void iiPage_onControlButtonClick(ControlButton obj)
        {
            try
            {                
                if (obj != null)
                {
                    if (obj is SollaTroControlButton)
                    {
                        #region Админ кнопки
                        // Next opens SollaTroMain2 directly.
                        if (obj is SollaTroControlButton_Next)
                        {
                            Application.CurrentPageType = new SollaTroMain2(Application);
                            return;
                        }
                        else if (obj is SollaTroControlButton_UWallet)
                        {
                            // The wallet button fixes LastItem to item 4205 as a ProviderItem; the
                            // factory picks the number-entry page for it.
                            Application.LastItem = Application.UIDataLayerManager.GetItemById(4205) as ProviderItem;
                            Application.CurrentPageType = SollaTroEnterNumberFactory.GetPage(Application.LastItem, Application);
                            return;
                        }
                        else if (obj is SollaTroControlButton_Finance)
                        {
                            // The finance button sets LastItem to item 22 and opens the
                            // groups-and-providers list. Unlike the other branches, it does not
                            // return.
                            Application.LastItem = Application.UIDataLayerManager.GetItemById(22);
                            Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
                        }
                        #endregion
                        #region Пользовательские кнопки
                        // The search and about buttons each open their own screen and return.
                        if (obj is SollaTroControlButton_Find)
                        {
                            Application.CurrentPageType = new SollaTroFindProvider(Application);
                            return;
                        }
                        else if (obj is SollaTroControlButton_About)
                        {
                            Application.CurrentPageType = new SollaTroAbout(Application);
                            return;
                        }
                        #endregion

                    }
                }
            }
            catch (System.Exception ex)
            {
                // The method name goes to the programmer log and the exception to the exception
                // log; the screen stays as it is.
                Logs.AddToProgrammerLog("iiPage_onControlButtonClick");
                Logs.AddToExceptionLog(ex);
            }
        }
    }


}
