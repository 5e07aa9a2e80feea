/*
 * PinPad sum entry. Initialization sends a blacklisted account back to the index before the page
 * is set up. Handle and the Next button share the same outcome. A zero payment sum is logged as a
 * failure, counted in ZeroCountPayments, and returns to the index. A nonzero sum clears the
 * BIG_CHANGE status if set, resets the counter and moves to payment acceptance.
 */
using Pages.PinPadTheme;
using UI;
using Pages;

namespace Integrator.States.PinPadTheme
{
    public class PinPad_EnterSumm : BaseEnterSummPage<EnterSumm>
    {
        public PinPad_EnterSumm(App app)
            : base(app)
        {
        }

        protected override void esPage_onCommissionButtonClick()
        {
        }

        public override void Handle()
        {
            // Example: ZeroCountPayments 2 and sum 0 gives 3; any nonzero sum sets it back to 0.
            if (Application.CurrentPaymentSum == 0)
            {
                pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                this.Application.ZeroCountPayments++;
                Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
            }
            else
            {
                // The status is cleared only when it is set.
                if (pelranix.TerminalStatus.InStatus((long)ClientServer.DumpDatabase.StatusContainer.TerminalStatus.BIG_CHANGE))
                    pelranix.TerminalStatus.ClearStatus((long)ClientServer.DumpDatabase.StatusContainer.TerminalStatus.BIG_CHANGE);

                this.Application.ZeroCountPayments = 0;
                Application.CurrentPageType = new PinPad_PaymentAccept(Application);
            }
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            try
            {
                // The base handler runs first, and the Next check still runs after it, so both may
                // set CurrentPageType.
                base.nPage_onNavigationButtonClick(obj);
                if (obj is PinPadNavigationButton && obj is PinPadNavigationButton_Next)
                {
                    if (Application.CurrentPaymentSum == 0)
                    {
                        pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                        this.Application.ZeroCountPayments++;
                        Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
                        return;
                    }
                    else
                    {
                        if (pelranix.TerminalStatus.InStatus((long)ClientServer.DumpDatabase.StatusContainer.TerminalStatus.BIG_CHANGE))
                            pelranix.TerminalStatus.ClearStatus((long)ClientServer.DumpDatabase.StatusContainer.TerminalStatus.BIG_CHANGE);

                        this.Application.ZeroCountPayments = 0;

                        Application.CurrentPageType = new PinPad_PaymentAccept(Application);
                        return;
                    }
                }
            }
            catch
            { return; }
        }

        public override void Inicialize()
        {
            // Returning before base.Inicialize means a blacklisted account never gets the page set
            // up.
            if (pelranix.BlackAndWhiteLists.ExistsInBlackList(this.Application.CurrentAccountNumber))
            {
                this.Application.CurrentPageType = PinPad_IndexFactory.GetInstance(this.Application);
                return;
            }
            base.Inicialize();
            // Provider and number are shown only if the page implements
            // ICurrentOperationInformation.
            ICurrentOperationInformation page = this.Page as ICurrentOperationInformation;
            if (page != null)
            {
                page.SetProvider(this.Application.LastItem);
                page.SetNumber(this.Application.CurrentAccountNumber);
            }
        }

        public override void Dispose()
        {
            // The page is disposed before the base, while this object still refers to it.
            this.Page.Dispose();
            base.Dispose();
        }
    }
}
