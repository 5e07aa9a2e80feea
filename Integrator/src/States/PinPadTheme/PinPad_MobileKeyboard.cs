/*
 * PinPad mobile-number entry page. Back returns to the PinPad index, and Next moves on according
 * to RecognizeResult from the base page type.
 */
using Pages.PinPadTheme;

using pelranix;
using UI;

namespace Integrator.States.PinPadTheme
{
	public class PinPad_MobileKeyboard : BaseEnterNumberMobilePageType<MobileKeyboard>
	{
		public PinPad_MobileKeyboard(App app) : base(app)
		{
		}

		public override void Handle()
		{
			Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
		}
		
		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			if (obj is PinPadNavigationButton)
			{
				if (obj is PinPadNavigationButton_Back)
				{
					Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
				}
				else if (obj is PinPadNavigationButton_Next)
				{
					// An unrecognised number shows an info page saying the number matched no
					// number range. A recognised number still returns to the index if the terminal
					// status is fatal, and otherwise goes to amount entry.
					if (this.RecognizeResult)
					{
						if (pelranix.TerminalStatus.IsFatal())
						{
							Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
							return;
						}
						Application.CurrentPageType = new PinPad_EnterSumm(Application);
					}
					else
					{
						Application.CurrentPageType = new PinPad_Info(Application, "Номер не определен по номерным емкостям!");
					}
				}
			}
		}

		public override void Dispose()
		{
			// The page is disposed before the base disposal.
			this.Page.Dispose();
			base.Dispose();
		}
	}
}
