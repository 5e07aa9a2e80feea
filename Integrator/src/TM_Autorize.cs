/*
 * Authorization validation step of the TM flow. Back rebuilds the number-entry state that matches
 * the keyboard of Application.LastItem. Menu and Handle go to the TM index. Next picks the
 * payment-type choice or sum entry from the client settings, unless the terminal status is fatal.
 */
using System.Windows.Controls;
using Integrator.States.TM.Factories;
using Pages;
using Pages.TM;
using UI;
using pelranix;

namespace Integrator
{
    public class TM_Autorize : BaseValidatePageType<Authorize>
    {
        public TM_Autorize(App app)
           : base(app)
        {
        }

        public override void Inicialize()
        {
            // Adds nothing to the base initialisation.
            base.Inicialize();            
        }

        public override void Handle()
        {
            Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {

            if (obj is VELRELINNavigationButton_Back)
            {
                // Back expects LastItem to be a ProviderItem, since its Keyboard decides which
                // entry page is rebuilt.
                ProviderItem item = Application.LastItem as ProviderItem;
                if (item.Keyboard == KeyBoardType.AdvancedKeyBoard)
                {
                    Application.CurrentPageType = new TM_AdvancedEnterNumber(Application);
                }
                else if(item.Keyboard == KeyBoardType.BankKeyBoard)
                {
                    Application.CurrentPageType = new TM_EnterNumber(Application);
                }
                else
                {
                    Application.CurrentPageType = new TM_EnterMobileNumber(Application);
                }
            }
            else if (obj is VELRELINNavigationButton_Menu)
            {
                Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
            }
            else if (obj is VELRELINNavigationButton_Next)
            {
                if (TerminalStatus.IsFatal())
                {
                    Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
                    return;
                }
                // With cards enabled the customer first chooses a payment type; otherwise sum
                // entry follows directly.
                if (Application.clientsettings.EnableCards)
                {
                    Application.CurrentPageType = new TM_PayTypeChoise(Application);
                }
                else
                {
                    Application.CurrentPageType = new TM_EnterSumm(Application);
                }
            }
        }
    }
}
