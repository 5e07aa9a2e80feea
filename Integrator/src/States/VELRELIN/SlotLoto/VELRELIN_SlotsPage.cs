/*
 * VELRELIN slot game page that returns to game selection only when the page is free and the
 * validator is idle. Before leaving, the page balance is copied into the global slot settings.
 */
using UI;
using System.Windows.Controls;
using System.Windows;
using Integrator.States.Base.SlotLoto;

namespace Integrator.States.VELRELIN.SlotLoto
{
	public class VELRELIN_SlotsPage : BaseSlotsPage<Pages.VELRELIN.Slot>
	{
		public VELRELIN_SlotsPage(App app) : base(app) { Page.onExitButtonClick += Page_onExitButtonClick; }

		protected virtual void Page_onExitButtonClick()
		{
			if (Page.IsFree && !ValidatorIsBusy)
			{
				UISlotControl.GLobalSlotsSettings.Balance = Page.Balance;

				Application.CurrentPageType = new VELRELIN_SelectGame(Application);
			}
		}

		public override void Handle()
		{
			// Unlike the exit button, Handle leaves only when the balance is zero.
			if (Page.IsFree && Page.Balance == 0 && !ValidatorIsBusy)
			{
				UISlotControl.GLobalSlotsSettings.Balance = Page.Balance;
				
				Application.CurrentPageType = new VELRELIN_SelectGame(Application);
			}
		}
	}
}
