/*
 * Menu, Back and timeout return to the index page from VELRELIN_IndexFactory. Next goes to
 * VELRELIN_Authorization when the last chosen item needs authorization and to VELRELIN_Validate
 * otherwise.
 */
using devices;
using pelranix;
using System.Windows.Controls;
using Logs = pelranix.Logs;
using System.Windows.Threading;
using Pages;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Bank account-number entry for the VELRELIN theme, started with a prefilled account number.
    /// </summary>
    public class VELRELIN_BankEnterNumber : BaseEnterNumberIndividualPageType<Pages.VELRELIN.BankKeyboard>
    {
        public VELRELIN_BankEnterNumber(App app, string accountnumber)
            : base(app, accountnumber)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.VELRELINNavigationButton)
            {
                if (obj is UI.VELRELINNavigationButton_Menu || obj is UI.VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                else if (obj is UI.VELRELINNavigationButton_Next)
                {
                    // LastItem must already be set by the step that chose the provider, because it
                    // is read here without a null check.
                    if (Application.LastItem.NeedAuthorization)
                    {
                        Application.CurrentPageType = new VELRELIN_Authorization(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new VELRELIN_Validate(Application);
                    }
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The page is disposed only after the base preparation for the next page has run.
            Page.Dispose();
        }
    }
}
