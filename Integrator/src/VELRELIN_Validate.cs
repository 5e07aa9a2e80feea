/*
 * Validation screen of the VELRELIN theme. Back rebuilds the entry page that led here. Next checks
 * terminal status, the black list and provider availability before opening the sum page. A promo
 * button on the page can open a promotion page. Dispose frees the page before the base.
 */
using System;
using Pages.VELRELIN;
using pelranix;
using UI;
using Integrator.States;




namespace Integrator
{
    public class VELRELIN_Validate : BaseValidatePageType<Pages.VELRELIN.Validate>
    {
        public VELRELIN_Validate(App app)
            : base(app)
        {
            // Subscribed once per instance in the constructor, so each new validation screen
            // handles its own page's promo event.
            Page.onPromoButtonPresses += new Action<int>(Page_onPromoButtonPressed);
        }
        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }
       
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_Back)
                {
                    // All three previous page types lead back to the mobile entry screen.
                    if (Application.PreviewPageType is VELRELIN_MobileEnterNumber ||
                        Application.PreviewPageType is VELRELIN_HandleMobileProviderChoise ||
                        Application.PreviewPageType is VELRELIN_Pages2)
                    {
                        Application.CurrentPageType = new VELRELIN_MobileEnterNumber(Application);
                    }
                    else if (Application.PreviewPageType is VELRELIN_AdvancedEnterNumber)
                    {
                        Application.CurrentPageType = new VELRELIN_AdvancedEnterNumber(Application);
                    }
                    else if (Application.PreviewPageType is VELRELIN_EnterNumber)
                    {
                        Application.CurrentPageType = new VELRELIN_EnterNumber(Application);
                    }
                    else if (Application.PreviewPageType is VELRELIN_TravelEnterNumber)
                    {
                        // The travel entry page is re-created with
                        // Application.CurrentAccountNumber.
                        Application.CurrentPageType = new VELRELIN_TravelEnterNumber(Application, Application.CurrentAccountNumber);
                    }
                    else if (((ProviderItem)Application.LastItem).Keyboard == KeyBoardType.CustomKeyBoard2)
                    {
                        Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);
                        if (Application.CurrentPageType is BaseEnterNumberPageType<Pages.VELRELIN.TroykaHolding>)
                        {
                            ((BaseEnterNumberPageType<Pages.VELRELIN.TroykaHolding>)Application.CurrentPageType).Page.SetNumber(Application.CurrentAccountNumber);
                        }
                        else if (Application.CurrentPageType is BaseEnterNumberPageType<Pages.VELRELIN.ContactTravel>)
                        {
                            ((BaseEnterNumberPageType<Pages.VELRELIN.ContactTravel>)Application.CurrentPageType).Page.SetNumber(Application.CurrentAccountNumber);
                        }
                    }
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    // The black-list lookup is best effort: if it throws, the account is treated
                    // as not listed.
                    bool in_black_list = false;
                    try
                    {
                        in_black_list = BlackAndWhiteLists.ExistsInBlackList(Application.CurrentAccountNumber);
                    }
                    catch { }

                    // A fatal status or a black-listed account both return to the index without
                    // opening the sum page.
                    if (TerminalStatus.IsFatal() || in_black_list)
                    {
                        Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                        return;
                    }

                    pelranix.ProviderItem provider = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
                    // The provider must exist, must not be blocked, and ProviderTroublesCheck must
                    // return false.
                    if (provider != null && !provider.IsBlocked && !ProviderTroublesCheck(provider.Service_Id))
                    {
                        Application.CurrentPageType = new VELRELIN_EnterSumm(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new VELRELIN_InformationPage(Application, "Провайдер временно не доступен");
                    }
                }
            }
        }
        public override void Dispose()
        {
            // The page is disposed before base.Dispose runs.
            Page.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Opens the promotion page only when MonitorSizeHelper.Is1280on1024 is true. Any exception
        /// is swallowed, so a failure leaves the validation screen in place.
        /// </summary>
        protected virtual void Page_onPromoButtonPressed(int promoNumber)
        {
            try
            {
                if (MonitorSizeHelper.Is1280on1024)
                {
                    Application.CurrentPageType = new States.Banner.Promotion.Promo_Page(Application, promoNumber);
                }
            }
            catch { }
        }
    }
}
