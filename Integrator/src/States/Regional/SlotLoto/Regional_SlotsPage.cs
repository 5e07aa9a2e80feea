/*
 * Regional slot page that returns to game selection when the exit button is pressed or Handle is
 * called. Before leaving, it saves the page's balance into the shared slot settings.
 */
using Integrator.States.Base.SlotLoto;
using Pages.VELRELIN;
using UISlotControl;
using pelranix;
using ClientServer;

namespace Integrator.States.Regional.SlotLoto
{
	public class Regional_SlotsPage : BaseSlotsPage<Slot>
	{
		public Regional_SlotsPage(App app) : base(app)
		{
			Page.onExitButtonClick += Page_onExitButtonClick;
		}

        protected virtual void Page_onExitButtonClick()
		{
		    if (Page.IsFree && !ValidatorIsBusy)
		    {
		        GLobalSlotsSettings.Balance = Page.Balance;
		        Application.CurrentPageType = new Regional_SelectGame(Application);
		    }
		}

        public override void Handle()
        {
            // Exit needs the page free and the validator idle; Handle also needs a zero balance,
            // so an automatic exit never saves a nonzero balance.
            if (Page.IsFree && Page.Balance == 0 && !ValidatorIsBusy)
            {
                GLobalSlotsSettings.Balance = Page.Balance;
                Application.CurrentPageType = new Regional_SelectGame(Application);
            }
        }
	}
}
