/*
 * Routes NorteRia number entry after the Next button, using the provider's NeedAuthorization flag,
 * its service id and the current country. For a provider that needs authorization, three listed
 * ids in Ukraine go to a separate authorization page. Two other ids in Ukraine get an information
 * page. Every other case uses the normal authorization page. A provider without authorization goes
 * to validation unless BanVtb24 returns true.
 */
using System;
using UI;
using pelranix;
using ClientServer;
using DataTransferObjects;

namespace Integrator
{
    /// <summary>
    /// Number entry screen for NorteRia. After the number is entered it routes either to
    /// authorization or to validation.
    /// </summary>
    public class NorteRia_IndividualEnterNumber<T> : BaseEnterNumberPageType<T>
        where T: System.Windows.Controls.Page, Pages.IEnterNumberPage, new()
    {
        public NorteRia_IndividualEnterNumber(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = new NorteRia_Main(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is NorteRiaNavigationButton)
            {
                if (obj is NorteRiaNavigationButton_Menu || obj is NorteRiaNavigationButton_Back)
                    Application.CurrentPageType = new NorteRia_Main(Application);
                else if (obj is NorteRiaNavigationButton_Next)
                {
                    // Assumes LastItem is a ProviderItem; any other item makes the cast throw.
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        string serviceId = ((ProviderItem)Application.LastItem).Service_Id;
                        // Service ids are compared as exact strings. Outside Ukraine these ids
                        // fall through to the normal authorization page.
                        if (serviceId == "4406g" || serviceId == "4406h" || serviceId == "6050")
                        {
                            if (Application.GetCurrentCountry == Country.Ukraine)
                            {
                                Application.CurrentPageType = new NorteRia_RapidaAuthorization(Application);
                                return;
                            }
                        }
                        if (serviceId == "841" || serviceId == "728a")
                        {
                            if (Application.GetCurrentCountry == Country.Ukraine)
                            {
                                Application.CurrentPageType = new NorteRia_InformationPage(Application, "Оплата данного провайдера временно недоступна");
                                return;
                            }
                        }
                        Application.CurrentPageType = new NorteRia_Authorization(Application);
                    }
                    else if (BanVtb24())
                        Application.CurrentPageType = new NorteRia_InformationPage(Application, "Прием платежа невозможен для указанной карты. Приносим извинения за неудобство");
                    else
                        Application.CurrentPageType = new NorteRia_Validate(Application);
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The page is disposed only if it implements IDisposable, and only after the base step
            // has run.
            IDisposable disposable = Page as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
