/*
 * Fair Play waiting screen. Next, like auto-refresh, goes to the Tenge main page. Close opens the
 * success or error page according to the error code in FPGlobalValues.
 */
using System;
using System.Windows.Threading;

using ClientServer;
using Pages.Banner.FairPlay;
using Pages.Banner.FairPlay.Helpers;

using Integrator.States.Banner.FairPlay;
using pelranix;
namespace Integrator.States.Banner.FairPlay
{
    /// <summary>
    /// Класс страницы ожидания для Fair Play
    /// </summary>
    public class FairPlay_Wait : BaseAuthorizationPageType<WaitPage>
    {
        public FairPlay_Wait(App app)
            : base(app)
        {
            Page = new WaitPage();
            Page.onControlButtonClick += new Action<FPControlButton>(Page_onControlButtonClick);
        }

        public override void Handle()
        {
            // The factory is called with true to get the Tenge main page.
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        void Page_onControlButtonClick(FPControlButton obj)
        {
            if (obj == FPControlButton.Next)
            {
                Handle();
            }
            if (obj == FPControlButton.Close)
            {
                // Error code 0 opens the success page for the stored account. Code 1 opens the
                // error page with true and the account, and any other code opens it with false and
                // an empty account.
                switch (FPGlobalValues.ErrorCode)
                {
                    case 0:
                        {
                            Application.CurrentPageType = new FairPlay_Success(Application, FPGlobalValues.Account);
                            break;
                        }
                    case 1:
                        {
                            Application.CurrentPageType = new FairPaly_Error(Application, true, FPGlobalValues.Account);
                            break;
                        }
                    default:
                        {
                            Application.CurrentPageType = new FairPaly_Error(Application, false, "");
                            break;
                        }
                }
            }
        }
    }

}
