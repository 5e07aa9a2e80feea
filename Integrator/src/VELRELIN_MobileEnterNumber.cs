/*
 * Drives the VELRELIN mobile-number entry page and picks the next step from the operator
 * recognition state held by the base type. If recognition succeeded, Next goes to authorization
 * when the provider needs it, or for service 1 when the client settings ask for an online number
 * check, and to validation otherwise. If recognition failed, Next goes to manual operator choice.
 * Promo buttons open a promotion page only when MonitorSizeHelper reports a 1280 by 1024 display.
 */
using System;
using UI;
using Integrator.States;

namespace Integrator
{
    public class VELRELIN_MobileEnterNumber : BaseEnterNumberMobilePageType<Pages.VELRELIN.MobileKeyboard>
    {
        public VELRELIN_MobileEnterNumber(Integrator.App app) : base(app)
        {
            Page.onPromoButtonPresses += new Action<int>(Page_onPromoButtonPressed);
        }

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            NavigationButton _button = obj as NavigationButton;
            if (_button != null)
            {               
                if (_button is VELRELINNavigationButton)
			    {
                    if (_button is VELRELINNavigationButton_Menu || _button is VELRELINNavigationButton_Back)
                    {
	                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                    }
                    else if (_button is VELRELINNavigationButton_HandleMobileProviderChoise)
                    {
                        // While RecognizeByBDPN is set, the manual-choice button does nothing.
                        if (!RecognizeByBDPN)
                        {
                            Application.CurrentPageType = new VELRELIN_HandleMobileProviderChoise(Application);
                        }
                    }
                    else if (_button is VELRELINNavigationButton_Next)
                    {
                        if (RecognizeResult)
                        {
                            // If LastItem is not a ProviderItem, the authorization check is
                            // skipped and validation follows.
                            var _prov = Application.LastItem as pelranix.ProviderItem;
                            if (_prov != null)
                            {
                                // A new ClientSettings is created on each check. Because of
                                // short-circuit evaluation, its flag is read only for service 1
                                // and only when the provider does not itself need authorization.
                                if (_prov.NeedAuthorization || (_prov.Service_Id == "1" && new pelranix.ClientSettings().ObmenoOnlineCheckNumber))
                                {
                                    Application.CurrentPageType = new VELRELIN_Authorization(Application);
                                    return;
                                }
                            }

                            Application.CurrentPageType = new VELRELIN_Validate(Application);
                        }
                        else
                        {
                            Application.CurrentPageType = new VELRELIN_HandleMobileProviderChoise(Application);
                        }
                    }
			    }				
            }
        }

        public override void Dispose()
        {
            // The page is disposed before the base Dispose runs.
            Page.Dispose();
            base.Dispose();
        }

        protected virtual void Page_onPromoButtonPressed(int promoNumber)
        {
            try
            {
                // Any exception from the size check or from building the page is swallowed, and
                // the current page stays in place.
                if (pelranix.MonitorSizeHelper.Is1280on1024)
                {
                    Application.CurrentPageType = new Integrator.States.Banner.Promotion.Promo_Page(Application, promoNumber);
                }
            }
            catch { }
        }
    }
}
