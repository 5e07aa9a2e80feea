/*
 * Sum-entry page that totals the money reported through Application.onEscrow and routes on the Pay
 * button. Inicialize resets the shared AmountFromSumm to 0, plays the prompt sound and subscribes
 * HandleCall. Each escrow call adds to the total and updates the display. Once Pay is accepted, a
 * non-zero total leads to the number-accept page, or to the modem-accept page for service "1012",
 * and a zero total returns to the main menu.
 */
using System;
using ClientServer;
using Integrator;
using Pages.Tele2SP.Helpers;
using Integrator.States.Tele2SP;

namespace Integrator.States.Tele2SP
{
    public class TELE2SP_EnterSumm : BaseEnterSummPage<Pages.Tele2SP.EnterSumm>
    {

        public TELE2SP_EnterSumm(App app)
            : base(app)
        {
            Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick);
        }

        void Page_onControlButtonClick(ControlButton obj)
        {
            if (obj == ControlButton.Pay)
            {
                // Routing happens only when Application.PayButtonClick returns true; otherwise the
                // button leaves the page as it is.
                if (Application.PayButtonClick())
                {
                    if (GlobalValuesTele2SP.AmountFromSumm != 0)
                    {
                        if (GlobalValuesTele2SP.ServiceId != "1012")
                        {
                            Application.CurrentPageType = new TELE2SP_NumberAccept(Application);
                        }
                        else
                        {
                            Application.CurrentPageType = new Tele2SP_ModemAccept(Application);
                        }
                    }else{
                        Application.CurrentPageType = new Tele2SP_MainMenu(Application);
                    }
                }
            }
        }

        public override void Inicialize()
        {
            GlobalValuesTele2SP.AmountFromSumm = 0;
            PlaySound("EnterSum.wav");

            Application.onEscrow += HandleCall;
        }

        protected override void esPage_onCommissionButtonClick()
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = new Tele2SP_MainMenu(Application);
        }

        public override void HandleCall(int value)
        {
            GlobalValuesTele2SP.AmountFromSumm += value;

            // The display update is queued on the page's Dispatcher, so it runs on the page's own
            // thread after HandleCall has returned.
            Page.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
            {
                Page.SetSumm(GlobalValuesTele2SP.AmountFromSumm);

                // Example: with SummToPay 300, notes of 100 and 500 give a total of 600, so 300 is
                // shown as the mobile sum; a total at or below 300 shows nothing there.
                if (GlobalValuesTele2SP.AmountFromSumm > GlobalValuesTele2SP.SummToPay)
                {
                    Page.SetMobileSumm(GlobalValuesTele2SP.AmountFromSumm - GlobalValuesTele2SP.SummToPay);
                }                
            }));
        }
        
    }
}
