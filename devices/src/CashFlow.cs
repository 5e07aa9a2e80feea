/*
 * Drives a bill acceptor through the MPOST Acceptor class as an IWallet. The constructor opens the
 * port, waits up to three seconds for the connected event and leaves acceptance off. WorkCycle or
 * Activate then turn acceptance and auto-stacking on, and each stacked bill whose currency matches
 * the configured country is reported as a whole amount through CallBackAddFunc. Cash-box removal
 * and attachment are passed on to the onStacker, onDropCassete and onUnDropCassete subscribers.
 * The static ItsYour probes a port with a temporary Acceptor, and one static Locker guards the
 * connection handshake of every instance and probe, as well as writes to the stop flag.
 */
using ClientServer;
using System;
using System.Collections.Generic;

namespace devices
{
    using MPOST;
    using pelranix;

    public class CashFlow : IWallet
    {
        /// <summary>
        /// Power-up mode passed to Acceptor.Open by both the constructor and the ItsYour probe.
        /// </summary>
        private static readonly
        PowerUp PowerUpMode = PowerUp.A;

        /// <summary>
        /// Static, so one monitor is shared by every CashFlow instance and every ItsYour call; a
        /// PulseAll from one handshake can wake a waiter of another, which is why each waiter
        /// rechecks its own connected flag after Wait returns.
        /// </summary>
        private static Object
        Locker = new Object();
        private string ComPortName;
        private Country CurrentCountry;
        private Acceptor BillAcceptor;
        /// <summary>
        /// Set by HandleConnectedEvent under Locker; the constructor reads it under the same lock
        /// to tell a real connection from a timeout.
        /// </summary>
        private bool isConnected;
        /// <summary>
        /// Polled by WorkCycle; written from outside only through MustStop.
        /// </summary>
        private bool stop
        {
            get;
            set;
        }


        /// <summary>
        /// Backing delegate for onStacker, invoked when the cash box is removed.
        /// </summary>
        private
        Action
        stackerHandlers;

        public event Action onStacker
        {
            add
            {
                // Lock-free add: combine the handler with a snapshot and publish it only if the
                // field still holds that snapshot. CompareExchange returns the value it found, so
                // a concurrent change makes the loop retry on the newer list instead of losing a
                // handler.
                Action _on = stackerHandlers;
                Action _current;

                do
                {
                    _current = _on;
                    Action _new = (Action) Delegate.Combine(_current, value);

                    _on =
                    System.Threading.Interlocked.CompareExchange<Action>
                    (
                        ref stackerHandlers,
                        _new,
                        _current
                    );
                }
                while (_on != _current);
            }

            remove
            {
                // Same compare-and-retry loop as add, using Delegate.Remove; removing a handler
                // that is not subscribed leaves the list unchanged.
                Action _on = stackerHandlers;
                Action _current;

                do
                {
                    _current = _on;
                    Action _new = (Action) Delegate.Remove(_current, value);

                    _on = System.Threading.Interlocked.CompareExchange<Action>(ref stackerHandlers, _new, _current);
                }
                while (_on != _current);
            }
        }


        /// <summary>
        /// Invoked on cash-box removal, after the onStacker subscribers.
        /// </summary>
        private
        Action
        dropCasseteHandlers;

        public event Action onDropCassete
        {
            add
            {
                // Same compare-and-retry subscription as onStacker.
                Action _on = dropCasseteHandlers;
                Action _current;

                do
                {
                    _current = _on;
                    Action _new = (Action) Delegate.Combine(_current, value);

                    _on =
                    System.Threading.Interlocked.CompareExchange<Action>
                    (
                        ref dropCasseteHandlers,
                        _new,
                        _current
                    );
                }
                while (_on != _current);
            }

            remove
            {
                Action _on = dropCasseteHandlers;
                Action _current;

                do
                {
                    _current = _on;
                    Action _new = (Action) Delegate.Remove(_current, value);

                    _on = System.Threading.Interlocked.CompareExchange<Action>(ref dropCasseteHandlers, _new, _current);
                }
                while (_on != _current);
            }
        }


        /// <summary>
        /// Invoked when the cash box is attached.
        /// </summary>
        private
        Action
        unDropCasseteHandlers;

        public event Action onUnDropCassete
        {
            add
            {
                Action _on = unDropCasseteHandlers;
                Action _current;

                do
                {
                    _current = _on;
                    Action _new = (Action) Delegate.Combine(_current, value);

                    _on =
                    System.Threading.Interlocked.CompareExchange<Action>
                    (
                        ref unDropCasseteHandlers,
                        _new,
                        _current
                    );
                }
                while (_on != _current);
            }

            remove
            {
                Action _on = unDropCasseteHandlers;
                Action _current;

                do
                {
                    _current = _on;
                    Action _new = (Action) Delegate.Remove(_current, value);

                    _on = System.Threading.Interlocked.CompareExchange<Action>(ref unDropCasseteHandlers, _new, _current);
                }
                while (_on != _current);
            }
        }


        /// <summary>
        /// Backing field shared by the _OnChangeStatusEvent accessors and the OnChangeStatusEvent
        /// property.
        /// </summary>
        private 
        EventHandler
        changeStatusHandlers;

        public event EventHandler
        _OnChangeStatusEvent
        {
            add
            {
                EventHandler _on = changeStatusHandlers;
                EventHandler _current;

                do
                {
                    _current = _on;
                    EventHandler _new = (EventHandler)Delegate.Combine(_current, value);

                    _on =
                    System.Threading.Interlocked.CompareExchange<EventHandler>
                    (
                        ref changeStatusHandlers,
                        _new,
                        _current
                    );
                }
                while (_on != _current);
            }

            remove
            {
                EventHandler _on = changeStatusHandlers;
                EventHandler _current;

                do
                {
                    _current = _on;
                    EventHandler _new = (EventHandler)Delegate.Remove(_current, value);

                    _on = System.Threading.Interlocked.CompareExchange<EventHandler>(ref changeStatusHandlers, _new, _current);
                }
                while (_on != _current);
            }
        }


        /// <summary>
        /// Returns the denomination of the last document only when it is a bill whose currency code
        /// is the one paired with CurrentCountry; any other document or currency, or an exception,
        /// gives 0. Example: with CurrentCountry RUS, a bill reported as 100 RUR returns 100, while
        /// 100 KZT returns 0.
        /// </summary>
        private Double StackedSumm()
        {
            try
            {
                Logs.AddToProgrammerLog
                (
                    String.Format
                    (
                        "CashFlow.StackedSumm({0}{1})",
                        BillAcceptor.Bill.Value,
                        BillAcceptor.Bill.Country
                    )
                );

                if (BillAcceptor.DocType == DocumentType.Bill)
                    if (CurrentCountry == Country.KAZ && BillAcceptor.Bill.Country == "KZT" ||
                       (CurrentCountry == Country.RUS && BillAcceptor.Bill.Country == "RUR") ||
                       (CurrentCountry == Country.TUR && BillAcceptor.Bill.Country == "TMT"))
                        return BillAcceptor.Bill.Value;
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("CashFlow.StackedSumm()", ex);
            }

            return 0;
        }


        private void HandleConnectedEvent(Object sender, EventArgs e)
        {
            Logs.AddToProgrammerLog("CashFlow.HandleConnectedEvent(s)");

            // Setting the flag under Locker before PulseAll means the constructor's
            // check-then-Wait sees either the flag or the pulse, so a connection that completes
            // before the constructor takes the lock is not missed.
            lock (Locker)
            {
                isConnected = true;
                System.Threading.Monitor.PulseAll(Locker);
            }
        }

        private void HandleStackedEvent(Object sender, EventArgs e)
        {
            Logs.AddToProgrammerLog("CashFlow.HandleStackedEvent()");

            try
            {
                Double d = StackedSumm();
                Logs.AddToProgrammerLog("CashFlow.HandleStackedEvent() summ=" + d);

                // The cast drops any fraction, so 50.0 becomes 50; this value is only logged, and
                // the callback below does its own cast.
                UInt32 u = (UInt32)d;
                Logs.AddToProgrammerLog("CashFlow.HandleStackedEvent() uintSum=" + u);

                // Zero means an unmatched currency or a document that is not a bill, so nothing is
                // credited. If CallBackAddFunc is unset, invoking it throws and the catch below
                // logs the exception.
                if (d > 0)
                    CallBackAddFunc((UInt32)(d), false);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("CashFlow.HandleStackedEvent()", ex);
            }
        }

        private void HandleCashBoxAttachedEvent(Object sender, EventArgs e)
        {
            Logs.AddToProgrammerLog("CashFlow.HandleCashBoxAttachedEvent()");

            if (unDropCasseteHandlers != null)
                unDropCasseteHandlers();
        }

        private void HandleCashBoxRemovedEvent(Object sender, EventArgs e)
        {
            // Удален стакер - больше невозможно принимать купюры.
            Logs.AddToProgrammerLog("CashFlow.HandleCashBoxRemovedEvent()");

            // Stacker subscribers are notified before drop-cassette subscribers.
            if (stackerHandlers != null)
                stackerHandlers();

            if (dropCasseteHandlers != null)
                dropCasseteHandlers();
        }


        public CashFlow(string portName, Country country)
        : this(portName, country, null)
        { }

        public CashFlow(string portName, Country country, devices.HardBinding.PortSettings settings)
        {
            CurrentCountry = country;
            ComPortName = portName;
            BillAcceptor = new Acceptor();


            // Handlers are attached before Open, so an OnConnected raised during or right after
            // opening reaches HandleConnectedEvent.
            BillAcceptor.OnConnected += new ConnectedEventHandler(HandleConnectedEvent);
            BillAcceptor.OnStacked += new StackedEventHandler(HandleStackedEvent);
            BillAcceptor.OnCashBoxAttached += new CashBoxAttachedEventHandler(HandleCashBoxAttachedEvent);
            BillAcceptor.OnCashBoxRemoved += new CashBoxRemovedEventHandler(HandleCashBoxRemovedEvent);

            BillAcceptor.Open(ComPortName, PowerUpMode);

            lock (Locker)
            {
                // Checking isConnected first covers a connection that was signalled before the
                // lock was taken; otherwise Wait releases the lock for up to 3000 ms. The recheck
                // after Wait separates a real connection from a pulse meant for another waiter on
                // the shared Locker. On timeout the constructor still returns and does not touch
                // the acceptance flags.
                if (isConnected || System.Threading.Monitor.Wait(Locker, 3000))
                {
                    if (isConnected)
                    {
                        // Stops the device from taking bills until Activate or WorkCycle turns
                        // acceptance on.
                        BillAcceptor.AutoStack = BillAcceptor.EnableAcceptance = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only if the temporary Acceptor connects within three seconds. DeviceModel
        /// and AppVersion start as empty strings and are filled only on success, where each holds
        /// "?" if the device lacks the matching capability. Any exception from Open or the wait is
        /// swallowed and gives false, and the port is closed only if Open returned.
        /// </summary>
        public static bool ItsYour(string portName, out string DeviceModel, out string AppVersion)
        {
            Acceptor Bill = new Acceptor();
            bool openned = false;
            bool IsIt = false;

            DeviceModel = AppVersion = "";

            String device = "?";
            String app = "?";
            bool isConnected = false;

            // The handler writes the captured locals under Locker, and they are read after Wait
            // under the same lock, so the reader sees the values the handler stored.
            ConnectedEventHandler hand = new ConnectedEventHandler(

                   (Object obj, EventArgs args) =>
                   {
                       lock (Locker)
                       {
                           isConnected = true;

                           if (Bill.CapDeviceType)
                               device = Bill.DeviceType;

                           if (Bill.CapVariantPN)
                               app = Bill.VariantPN;

                           System.Threading.Monitor.PulseAll(Locker);
                       }
                   }
               );

            Bill.OnConnected += hand;

            try
            {
                Bill.Open(portName, PowerUpMode);
                openned = true;

                lock (Locker)
                {
                    if (isConnected || System.Threading.Monitor.Wait(Locker, 3000))
                    {
                        if (isConnected)
                        {
                            DeviceModel = device;
                            AppVersion = app;

                            IsIt = true;
                        }
                        else
                            IsIt = false;
                    }
                    else
                        IsIt = false;
                }
            }
            catch (Exception)
            { }

            finally
            {
                if (openned)
                    Bill.Close();
            }

            return IsIt;
        }

        /// <summary>
        /// Blocks the calling thread: turns acceptance and auto-stack on, then checks stop every
        /// 500 ms until MustStop is set. Acceptance is switched off on exit. If stop is already
        /// true on entry, acceptance is never turned on.
        /// </summary>
        public void WorkCycle()
        {
            Logs.AddToProgrammerLog("CashFlow.WorkCycle()");


            if (!stop)
            {
                Logs.AddToProgrammerLog("CashFlow.WorkCycle() Start");

                BillAcceptor.AutoStack = BillAcceptor.EnableAcceptance = true;

                while (!stop)
                {
                    if (stop)
                        break;

                    System.Threading.Thread.Sleep(500);

                }
            }

            BillAcceptor.AutoStack = BillAcceptor.EnableAcceptance = false;
            Logs.AddToProgrammerLog("CashFlow.WorkCycle() Stop");
        }

        public Boolean CasseteIsDrop
        {
            // True while the cash box is not attached.
            get { return (!BillAcceptor.CashBoxAttached); }
        }

        /// <summary>
        /// The setter replaces the whole handler list directly, without the compare-and-retry loop
        /// the event accessors use.
        /// </summary>
        public EventHandler OnChangeStatusEvent
        {
            get
            {
                return changeStatusHandlers;
            }

            set
            {
                changeStatusHandlers = value;
            }
        }

        /// <summary>
        /// Returns false only when setting the acceptor flags throws, after logging the exception.
        /// </summary>
        public bool Activate()
        {
            try
            {
                Logs.AddToProgrammerLog("CashFlow.Activate()");
                BillAcceptor.AutoStack = BillAcceptor.EnableAcceptance = true;

                return true;
            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog("CashFlow.Activate()", e);
            }

            return false;
        }

        public void DesActivate()
        {
            try
            {
                Logs.AddToProgrammerLog("CashFlow.DesActivate()");
                BillAcceptor.AutoStack = BillAcceptor.EnableAcceptance = false;
            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog("CashFlow.DesActivate()", e);
            }
        }


        public void Reset()
        {
            try
            {
                Logs.AddToProgrammerLog("CashFlow.Reset()");

                // A device that does not report reset capability is left as it is, with no log
                // entry.
                if (BillAcceptor.CapDeviceResets)
                    BillAcceptor.SoftReset();

            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog("CashFlow.Reset()", e);
            }
        }

        public void Return()
        {
            try
            {
                Logs.AddToProgrammerLog("CashFlow.Return()");
            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog("CashFlow.Return()", e);
            }
        }

        public WalletType WT
        {
            get { return WalletType.CashFlow; }
        }


        /// <summary>
        /// Reads take no lock; writes take Locker. WorkCycle sees a new value within one 500 ms
        /// poll.
        /// </summary>
        public bool MustStop
        {
            get
            {
                return stop;
            }
            set
            {
                lock (Locker)
                {
                    stop = value;
                }
            }
        }

        public AddToSumm CallBackAddFunc
        {
            get;
            set;
        }

        public SummForTest CallBackTestFunc
        {
            get;
            set;
        }

        public BillCanBeAccepted IfBillCanBeAccepted
        {
            get;
            set;
        }

        /// <summary>
        /// Always reports not busy.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return false;
            }
        }


        public byte[] Buffer
        {
            get;
            set;
        }
    }
}
