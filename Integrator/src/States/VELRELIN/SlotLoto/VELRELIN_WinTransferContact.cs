/*
 * Closing step of the VELRELIN lottery win-transfer flow, built on the shared base page with the
 * theme's own timeout and navigation handling. Both exits end on the index page from the VELRELIN
 * factory.
 */
using Pages.VELRELIN;


namespace Integrator.States.VELRELIN.SlotLoto
{
    public class VELRELIN_WinTransferContact : Base.SlotLoto.Base_WinTransferContact<WinMoneyTransfer>
    {
        public VELRELIN_WinTransferContact(App app)
            : base(app)
        {
            
        }


        /// <summary>
        /// The prize is claimed before leaving, on both timeout and Next.
        /// </summary>
        public override void Handle()
        {
            Prize();
            
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }


        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Buttons other than the VELRELIN Next button leave the page in place.
            if (obj is UI.VELRELINNavigationButton)
            {
                if (obj is UI.VELRELINNavigationButton_Next)
                {
                    Prize();

                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
            }
        }
    }
}
