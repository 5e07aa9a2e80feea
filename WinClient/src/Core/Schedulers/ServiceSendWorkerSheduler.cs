/*
 * Runs one shared ServiceSendWorker on a timer and passes each payment it reports on to
 * subscribers of this static class. The static constructor creates the worker and hooks its
 * onSendPayment event before any member is used. Start arms the timer on its first call and on
 * later calls runs one extra pass at once. Update forwards to the same worker.
 */
using System;
using System.Threading;
using WinClient.DataLayer;
using WinClient.Core.Workers;
using WinClient.Helpers;

namespace WinClient.Core.Schedulers
{
    /// <summary>
    /// Планировщик отправки платежей
    /// </summary>
    public static class ServiceSendWorkerSheduler
    {
        public static event Action<PaymentDto> onSendPayment;

        private static ServiceSendWorker Instance { get; set; }

        private static TimerCallback TCB { get; set; }

        private static Timer ServerConnectForSendingTimer { get; set; }

        static ServiceSendWorkerSheduler()
        {
            Instance = new ServiceSendWorker();
            Instance.onSendPayment += Instance_onSendPayment;
        }

        private static void Instance_onSendPayment(PaymentDto obj)
        {
            // Raising an event that has no subscribers would invoke a null delegate and throw, so
            // the payment is only forwarded when someone listens.
            if (ServiceSendWorkerSheduler.onSendPayment != null)
            {
                ServiceSendWorkerSheduler.onSendPayment(obj);
            }
        }

        private static bool _isStarted;

        public static void Start()
        {
            if (!_isStarted)
            {
                _isStarted = true;
                TCB = new TimerCallback(Instance.Execute);
                // The first pass runs 1000 ms after Start and then every 60000 ms; the timer gets
                // null as its state argument.
                ServerConnectForSendingTimer = new System.Threading.Timer(TCB, null, 1000, 60000);
            }
            else
            {
                // Already started: one extra Execute pass is queued on a thread-pool thread right
                // away, alongside the timer's schedule.
                new Action<Object>(Instance.Execute)
                    .BeginInvoke(null, null, null);
            }
        }

        public static void Update(UpdateType updType)
        {
            Instance.Update(updType);
        }
    }
}
