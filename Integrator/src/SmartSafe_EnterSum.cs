/*
 * Amount-entry page that starts polling once loaded, first after 5 seconds and then every 30
 * seconds. It checks for a lost network, the web service special error flag or a fatal terminal
 * status, and on any of these calls Handle, which logs the sum and moves to the payment-accept
 * page. Dispose stops the polling timer.
 */
using UI;
using Pages;
using pelranix;
using devices;
using ClientServer;

namespace Integrator
{
    using Pages.SmartSafe;
    public class SmartSafe_EnterSum : BaseSmartSafeEnterSumPage<EnterSum>
    {
        /// <summary>
        /// Created in DownloadComplete; it runs CheckTimer on a thread-pool thread and is disposed
        /// and cleared in Dispose.
        /// </summary>
        private System.Threading.Timer terminalStateTimer;
        private bool needHandle = false;


        public SmartSafe_EnterSum(App app)
			: base(app)
        {
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();
            terminalStateTimer = new System.Threading.Timer(CheckTimer, null, 5000, 30000);
        }

        private void CheckTimer(object state)
        {
            // objLocker and canCheckCondition come from the base class; the conditions are read
            // only while the lock is held, and Handle runs after the lock is released.
            lock (objLocker)
            {
                if (canCheckCondition)
                {
                    if (!ConnectionWrapper.GetIsNetworkAvailable() ||
                        Application.WebService.IsSpecialErrorFlag || pelranix.TerminalStatus.IsFatal())
                    {
                        needHandle = true;
                    }
                }
            }

            if (needHandle)
            {
                Handle();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (terminalStateTimer != null)
            {
                terminalStateTimer.Dispose();
                terminalStateTimer = null;
            }
        }

        public override void Handle()
        {
            Logs.AddToProgrammerLog("SmartSafe_EnterSum Handle summ=" + Application.CurrentPaymentSum);
            Application.CurrentPageType = new SmartSafe_PaymentAccept(Application);
        }
    }
}
