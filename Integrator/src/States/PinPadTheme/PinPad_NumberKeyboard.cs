/*
 * PinPad number entry. Back returns to the index. Next goes to sum entry unless the terminal
 * status is fatal, in which case it returns to the index.
 */
using Pages.PinPadTheme;
using UI;

namespace Integrator.States.PinPadTheme
{
    public class PinPad_NumberKeyboard : BaseEnterNumberPageType<NumberKeyboard>
    {
        public PinPad_NumberKeyboard(App app)
            : base(app)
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
                    return;
                }
                else if (obj is PinPadNavigationButton_Next)
                {
                    // The fatal status is checked only when Next is pressed, so a fatal terminal
                    // never reaches sum entry from here.
                    if (pelranix.TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
                        return;
                    }
                    else
                        Application.CurrentPageType = new PinPad_EnterSumm(this.Application);
                }
            }
        }

        public override void Dispose()
        {
            // The page is disposed before the base.
            this.Page.Dispose();
            base.Dispose();
        }
    }
}
