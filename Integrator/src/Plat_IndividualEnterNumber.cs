/*
 * A generic number-entry page type for the Plat flow, working with any page T that implements
 * IEnterNumberPage. A timeout and the Menu and Back buttons return to the Plat main menu. Next
 * picks the following page from the current provider in Application.LastItem: an authorisation
 * page chosen by service id, an information page, the main menu or sum entry. Before the next page
 * opens, the visual page is disposed.
 */
using System;
using UI;
using Pages;
using System.Windows.Controls;
using ClientServer;
using pelranix;

namespace Integrator
{
    //Особая страница для ввода цифробуквенного номера для некоторых провайдеров
    public class Plat_IndividualEnterNumber<T> : BaseEnterNumberPageType<T> where T : Page, 
        Pages.IEnterNumberPage, new()
    {
        public Plat_IndividualEnterNumber(App app)
            : base(app)
        {
        }

        /// <summary>
        /// On timeout the customer goes back to the Plat main menu with no message.
        /// </summary>
        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }

        /// <summary>
        /// Only PlatNavigationButton subclasses are handled; any other button type is ignored.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is PlatNavigationButton)
            {
                if (obj is PlatNavigationButton_Menu
                    ||
                    obj is PlatNavigationButton_Back
                    )
                {   
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                    return;
                }
                
                // LastItem is cast directly to ProviderItem, so a LastItem of another type throws
                // here.
                if (obj is PlatNavigationButton_Next)
                {
                    // NeedAuthorization selects an authorisation page by provider id. Checks run
                    // in order and the first match wins, so "841" and "728a" are blocked in Rus
                    // before the invoice check.
                    if (((pelranix.ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        string providerId = ((ProviderItem)Application.LastItem).Service_Id;
                        // Outside Rus these two ids fall through to the later checks. Example:
                        // "728a" in another country reaches the invoice check and, failing that,
                        // Plat_Authorization.
                        if (providerId == "841" || providerId == "728a")
                        {
                            if (Application.GetCurrentCountry == Country.Rus)
                            {
                                Application.CurrentPageType = new Plat_InformationPage(Application, "Оплата данного провайдера временно недоступна");
                                return;
                            }
                        }

                        // Invoice providers get the extended authorisation page, ahead of the
                        // "6067" and "4406g"/"4406h"/"6050" rules.
                        if (ClientServer.Invoice.IsInvoiceProvider(providerId))
                        {
                            Application.CurrentPageType = new Plat_AuthorizationEx(
                                Application);
                            return;
                        }
                        // "6067" in any other country falls through to the generic
                        // Plat_Authorization.
                        if (Application.GetCurrentCountry == Country.Rus 
                            && providerId == "6067")
                        {
                            Application.CurrentPageType = new Plat_AuthorizationPrice(Application);
                            return;
                        }
                        if (providerId == "4406g" || providerId == "4406h" || providerId == "6050")
                        {
                            Application.CurrentPageType = new Plat_RapidaAuthorization(Application);
                            return;
                        }
                        else
                        {
                            // Every remaining provider that needs authorisation ends here.
                            Application.CurrentPageType = new Plat_Authorization(Application);
                        }
                    }
                    else
                    {
                        // Ограничение конкретно на ВТБ
                        if (BanVtb24())
                        {
                            // The customer sees a message instead of sum entry, so no cash is
                            // accepted for this payment.
                            Application.CurrentPageType = new Plat_InformationPage(Application, "Прием платежа невозможен для указанной карты. Приносим извинения за неудобство");
                        }
                        else if (pelranix.TerminalStatus.IsFatal())
                            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                        else
                        {
                            Application.CurrentPageType = new Plat_EnterSumm(
                                                                Application);
                        }
                    }
                    
                }
            }
        }
        /// <summary>
        /// The base step runs first, while the visual page still exists, and disposal comes last.
        /// </summary>
        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The visual page is disposed when leaving, if it implements IDisposable.
            System.IDisposable disposVisual = Page as System.IDisposable;
            if (disposVisual != null)
            {
                disposVisual.Dispose();
            }
        }
    }
}
