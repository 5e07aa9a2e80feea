using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Regional;
using pelranix;
using UI;
using Integrator;
using Integrator.States;

namespace Integrator {
    /// <summary>
    /// Creates validate page and processes events 
    /// of this page
    /// </summary>
    public class Regional_Validate : BaseValidatePageType<Pages.Regional.Validate> {

        /// <summary>
        /// Initializes new instance of this class, 
        /// sets properties of visual page and subscribes to events
        /// </summary>
        /// <param name="app">Application instance, which is using internal methods (such as RecognizeNumber)</param>
        public Regional_Validate(App app)
            : base(app) {
            // Subscribe to page event - when new promopage should be shown
            Page.onPromoButtonPresses += new Action<int>(Page_onPromoButtonPressed);
        }

        /// <summary>
        /// Handle action of the validate page and 
        /// navigate next to the menu page (dependent on provider type)
        /// </summary>
        public override void Handle() {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        /// <summary>
        /// Navigates next after pressing different navigation button
        /// or shows error page is some conditions are not fulfiled
        /// </summary>
        /// <param name="obj">Concrete button pressed</param>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj) {
            #region changing page to navigate

            if (obj is VELRELINNavigationButton) {
                #region going on main page

                if (obj is VELRELINNavigationButton_Menu) {
                    
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                    return;
                }

                #endregion

                #region going back

                if (obj is VELRELINNavigationButton_Back) {
                    // If mobile VELRELIN was set up, said validation, 
                    // that only mobile enter page is prewiew page
                    if (Application.PreviewPageType is Regional_MobileEnterNumber || Application.PreviewPageType is Regional_HandleMobileProviderChoise || Application.PreviewPageType is Regional_Pages2) {
                        Application.CurrentPageType = new Regional_MobileEnterNumber(Application);
                        return;
                    }
                    else if (Application.PreviewPageType is Regional_AdvancedEnterNumber) {
                        Application.CurrentPageType = new Regional_AdvancedEnterNumber(Application);
                        return;
                    }
                    else if (Application.PreviewPageType is Regional_EnterNumber) {
                        Application.CurrentPageType = new Regional_EnterNumber(Application);
                        return;
                    }
                    else if ((Application.LastItem as ProviderItem).Keyboard == KeyBoardType.grid_number) {
                        Application.CurrentPageType = Regional_EnterNumberFactory.getPage(Application.LastItem, Application);
                         return;
                    }
                }

                #endregion

                #region going next

                if (obj is VELRELINNavigationButton_Next) {
                    bool anti_stop = false;
                    try {
                        // A failed blacklist check counts as not blacklisted.
                        anti_stop = BlackAndWhiteLists.ExistsInBlackList(Application.CurrentAccountNumber);
                    }
                    catch { }

                    // A fatal terminal state or a blacklisted account returns to the index page
                    // without payment.
                    if (TerminalStatus.IsFatal() || anti_stop) {
                        Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                        return;
                    }

                    ProviderItem p = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);

                    // Amount entry is shown only for a provider that exists, is not blocked and
                    // has no reported problems.
                    if (p != null && p.IsBlocked == false && !ProviderTroublesCheck(p.Service_Id))
                        Application.CurrentPageType = new Regional_EnterSumm(Application);
                    else
                        Application.CurrentPageType = new Regional_InformationPage(Application, "Провайдер временно не доступен");
                }

                #endregion
            }

            #endregion
        }

        /// <summary>
        /// Deattaches subscribes and calls base instance method
        /// </summary>
        public override void Dispose() {
            Page.Dispose();

            base.Dispose();
        }
        #region Events implementation

        /// <summary>
        /// Navigates to proper promo page after clicking on promo button
        /// </summary>
        /// <param name="promoNumber">promo button number</param>
        protected virtual void Page_onPromoButtonPressed(int promoNumber) {
            // Errors while building the promo page are ignored, so the current page stays.
            try {
                Application.CurrentPageType = new States.Banner.Promotion.Promo_Page(Application, promoNumber);
            }
            catch { }
        }
        #endregion

       
    }
}
