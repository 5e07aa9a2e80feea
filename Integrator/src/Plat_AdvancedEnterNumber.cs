/*
 * Keyboard number entry step of the Plat flow. Timeout, Menu and Back all go to the main page from
 * the factory. Next routes onward: an item that needs authorization goes to the authorization
 * page. A fatal terminal status sends the customer back to the main page. Otherwise the sum entry
 * page opens.
 */
using Pages.Plat;


namespace Integrator
{
    public class Plat_AdvancedEnterNumber : BaseEnterNumberPageType<AdvancedKeyboard>
    {
        public Plat_AdvancedEnterNumber(App app)
            : base(app)
        {

        }

        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }

        /// <summary>
        /// Menu and Back both return to the main page; Next checks authorization before the
        /// fatal-status check.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.PlatNavigationButton)
            {
                if (obj is UI.PlatNavigationButton_Menu || obj is UI.PlatNavigationButton_Back)
                {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                }
                else if (obj is UI.PlatNavigationButton_Next)
                {
                    //Главная/Платеж по поставщику/текст и далее - на ввод пина
                    if (Application.LastItem.NeedAuthorization)
                    {
                        Application.CurrentPageType = new Plat_Authorization(Application);
                        return;
                    }

                    if (pelranix.TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                        return;
                    }

                    // Reached only when LastItem needs no authorization and the terminal status is
                    // not fatal. LastItem must be set before Next, since its flag is read first.
                    Application.CurrentPageType = new Plat_EnterSumm(Application);
                }
            }
        }
    }
}
