/*
 * Handles the navigation buttons on the Plat authorization page. It changes
 * Application.CurrentPageType, and on Back and Next it also changes
 * Application.CurrentAccountNumber. Back rebuilds the number entry page through its factory and
 * fills it with this page's fixed account number. Next checks the terminal status and the provider
 * for Application.CurrentServiceId before opening Plat_EnterSumm.
 */
using Integrator.States;
namespace Integrator
{
    using UI;
    using pelranix;


    /// <summary>
    /// Страница во время авторизации в системе "Rapida" (ввод пин-кода).
    /// </summary>
    public class Plat_RapidaAuthorization : BaseAuthorizationTourPageType<Pages.Plat.RapidaAuthorization>
    {
        public Plat_RapidaAuthorization(App app)
            : base(app)
        { }

        /// <summary>
        /// Функция обработки нажатий на программу перехода далее.
        /// </summary>
        public override void Handle()
        {
                // Handle always returns to a main page from the factory, with its flag set to
                // true, whatever state the page is in.
                Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }

        /// <summary>
        /// Обработка нажатия на навигационную кнопку страницы для авторизации.
        /// </summary>
        /// <param name="obj">Кнопка на которую нажал пользователь.</param>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is PlatNavigationButton)
            {
                if (obj is PlatNavigationButton_Menu)
                {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                }
                else if (obj is PlatNavigationButton_Back)
                {
                    // The number is restored only when the factory returns a multi-form entry
                    // page. Any other entry page is shown without it.
                    Application.CurrentPageType = Plat_EnterNumberFactory.getPage(Application.LastItem, Application);
                    var page = Application.CurrentPageType as BaseEnterNumberPageType<Pages.Plat.MultiForm>;
                    if (page != null)
                    {
                        // FixedAccountNumber is read from this authorization page. It replaces the
                        // current account number before it is written into the new entry page.
                        Application.CurrentAccountNumber = Page.FixedAccountNumber;
                        page.Page.SetNumber(Application.CurrentAccountNumber);
                    }
                }
                else if (obj is PlatNavigationButton_Next)
                {
                    if (TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                    }
                    else
                    {
                        ProviderItem provider = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
                        // This check reads provider troubles from ProviderTroublesManager
                        // directly, while the NorteRia validation page uses its
                        // ProviderTroublesCheck helper.
                        if (provider != null && !provider.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(provider.Service_Id))
                        {
                            // The account number is stored before amount entry, so that the
                            // black-list check and the operation panel in
                            // Plat_EnterSumm.Inicialize see it.
                            Application.CurrentAccountNumber = Page.FixedAccountNumber;
                            Application.CurrentPageType = new Plat_EnterSumm(Application);
                        }
                        else
                        {
                            Application.CurrentPageType = new Plat_InformationPage(Application,
                                    "Провайдер временно не доступен");
                        }
                    }
                }
            }
        }
    }
}
