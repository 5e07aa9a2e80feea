/*
 * Routes each navigation button on the NorteRia validation page to a new page by assigning
 * Application.CurrentPageType, which is the only thing these handlers change. Menu and Handle both
 * open a fresh NorteRia main page. Back compares Application.PreviewPageType against the known
 * entry pages. Next first looks at the terminal status, then looks up the provider for
 * Application.CurrentServiceId, and only then allows amount entry.
 */
namespace Integrator
{
    using UI;
    using pelranix;
    using Pages.Theme1;

    /// <summary>
    /// NorteRia validation page. Back returns to the entry page the user came from, and Next checks
    /// the provider before amount entry.
    /// </summary>
    public class NorteRia_Validate : BaseValidatePageType<Validate>
    {
        public NorteRia_Validate(App app)
            : base(app)
        { }

        /// <summary>
        /// Handle ignores which page came before and always opens a new NorteRia main page.
        /// </summary>
        public override void Handle()
        {
            Application.CurrentPageType = new NorteRia_Main(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Buttons outside the NorteRia family fall through, and the page does not change.
            if (obj is NorteRiaNavigationButton)
            {
                if (obj is NorteRiaNavigationButton_Menu)
                {
                    Application.CurrentPageType = new NorteRia_Main(Application);
                }
                else if (obj is NorteRiaNavigationButton_Back)
                {
                    // The mobile entry page and the mobile provider choice both lead back to the
                    // mobile entry page, so the user enters the number again instead of returning
                    // to the provider choice.
                    if (Application.PreviewPageType is NorteRia_MobileEnterNumber
                        || Application.PreviewPageType is NorteRia_HandleMobileProviderChoise)
                    {
                        Application.CurrentPageType = new NorteRia_MobileEnterNumber(Application);
                    }
                    else if (Application.PreviewPageType is NorteRia_AdvancedEnterNumber)
                    {
                        Application.CurrentPageType = new NorteRia_AdvancedEnterNumber(Application);
                    }
                    else if (Application.PreviewPageType is NorteRia_EnterNumber)
                    {
                        Application.CurrentPageType = new NorteRia_EnterNumber(Application);
                    }
                    else
                    {
                        // When the previous page is none of the known entry pages, the last chosen
                        // item decides. An alpha keyboard provider gets its page from the factory.
                        // Any other keyboard type leaves the user on this page.
                        if ((Application.LastItem as ProviderItem).Keyboard == KeyBoardType.Alpha)
                        {
                            Application.CurrentPageType = NorteRia_EnterNumberFactory.getPage(Application.LastItem, Application);
                        }
                    }
                }
                else if (obj is NorteRiaNavigationButton_Next)
                {
                    // A fatal terminal status sends the user to the main page before any provider
                    // lookup.
                    if (TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = new NorteRia_Main(Application);
                    }
                    else
                    {
                        ProviderItem payment = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);

                        // Amount entry needs all three conditions: the provider exists, it is not
                        // blocked, and it has no reported troubles. A missing provider takes the
                        // information page path instead of failing later.
                        if (payment != null && !payment.IsBlocked && !ProviderTroublesCheck(payment.Service_Id))
                        {
                            Application.CurrentPageType = new NorteRia_EnterSumm(Application);
                        }
                        else
                        {
                            Application.CurrentPageType = new NorteRia_InformationPage(Application,
                                "Провайдер временно не доступен");
                        }
                    }
                }
            }
        }
    }
}
