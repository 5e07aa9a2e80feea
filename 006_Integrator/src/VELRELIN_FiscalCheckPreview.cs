using System.Drawing.Printing;
using ClientServer;
using pelranix;
using UI;
using UISlotControl;
using UISlotControl.Views.Games.SlotMachines.Slot9In5;
using UISlotControl.Views.GeneralElements.MoneyElements;
using UISlotControl.Views.Games.SlotMachines.MegaMillion;
using UISlotControl.Views.Control;
using UISlotControl.Views.Games.SlotMachines;
using UISlotControl.Views.Games;
using UISlotControl.Views;
using UISlotControl.Views.GeneralElements;
using UISlotControl.Views.BillEater;
using System.Windows.Threading;
using System.Windows;
using System.ServiceModel;
using devices;
using Integrator.States.Common.FiscalCheck;
using Integrator.States.Common.Nfc;
using Integrator.Pages.Offline;
using Integrator.States.Banner.EsiaNPA;
using Integrator.Pages.Plat;

namespace Integrator
{
    public class VELRELIN_FiscalCheckPreview : BaseFiscalCheckPreviewPageType<Pages.VELRELIN.FiscalCheckPreview>
    {
        public VELRELIN_FiscalCheckPreview(App app) : base(app) 
        {

        }
        public override void Handle()
        {
            // Timeout sends fiscal data just like Menu or Next.
            CheckAndSendFiscalPayment();

            Application.CurrentPageType = VELRELIN_IndexFactory.GetIntstance(Application);
        }
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_FiscalCheckPreview)
                {
                    // Opening the online fiscal check skips sending here.
                    Application.CurrentPageType = new VELRELIN_FiscalCheckOnline(Application);
                }
                else if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Next)
                {
                    CheckAndSendFiscalPayment();

                    Application.CurrentPageType = VELRELIN_IndexFactory.GetIntstance(Application);
                }
            }
        }

       
    }
}
