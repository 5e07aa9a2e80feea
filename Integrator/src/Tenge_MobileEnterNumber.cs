/*
 * Mobile-number entry page for the Tenge flow. The constructor tells pages that implement
 * IBeelineInternetPageKZ whether the last selected provider's Service_Id is "3" or "100".
 * Inicialize sets the support phone and registers the page with the Tenge time helper. Menu, Back
 * and timeout go to the Tenge main page, the provider-choice button opens manual choice when
 * RecognizeByBDPN is false, and Next leads to authorization or validation depending on the
 * provider.
 */
using System.Windows;
using UI;
using Pages;
using System.Windows.Controls;
using Pages.Tenge;
using Pages.TM;

namespace Integrator
{
    public class Tenge_MobileEnterNumber : BaseEnterNumberMobilePageType<MobileKeyboard>
    {
        public Tenge_MobileEnterNumber(App app)
            : base(app)
        {
            // If Page is still null at this point, the cast yields null and no flag is set.
            CheckBelineKZ();
        }

        private void CheckBelineKZ()
        {
            IBeelineInternetPageKZ iPage = Page as IBeelineInternetPageKZ;

            if (iPage != null)
            {
                bool is200Rub = false;
                pelranix.ProviderItem provider = Application.LastItem as pelranix.ProviderItem;
                // The flag is true only for Service_Id "3" or "100"; any other id, including null,
                // gives false.
                is200Rub = (provider.Service_Id == "3") || (provider.Service_Id == "100");
                iPage.SetBeelineInetOrPhoneFlag(is200Rub);
            }
        }


        public override void Handle() 
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
            ISupportVisualizePage callcenterPage = Page as ISupportVisualizePage;
            if (callcenterPage != null)
            { 
                if ( Application.AgentDetailsDictionary.ContainsKey("SupportPhone")
                    && (!string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"])))
                    {
                        callcenterPage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
                    }
            }

            ITimerVisualizePage timerPage = Page as ITimerVisualizePage;
            if (timerPage != null)
            {
                Application.tengeTimeHelper.CurrentPage = Page;
            }
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu
                    ||
                    obj is VELRELINNavigationButton_Back)
                {
                    
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(
                                                        Application, true);
                    
   
                }
                // Manual provider choice is offered only when RecognizeByBDPN is false; otherwise
                // this button does nothing.
                if (( obj is VELRELINNavigationButton_HandleMobileProviderChoise ) 
                    && !RecognizeByBDPN)
                {
                    Application.CurrentPageType = new Tenge_HandleMobileProviderChoise(Application);
                }
                if (obj is VELRELINNavigationButton_Next)
                {
                    pelranix.ProviderItem provider = Application.LastItem as pelranix.ProviderItem;
                    // A null LastItem, or one that is not a ProviderItem, leads to validation, the
                    // same as a provider without NeedAuthorization.
                    if(provider!= null && provider.NeedAuthorization)
                    {
                        Application.CurrentPageType = new Tenge_Authorization(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new Tenge_Validate(Application);
                    }
                }
            }
        }
    }
}
