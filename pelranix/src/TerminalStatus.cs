using System;
using System.Collections.Generic;

namespace pelranix
{
    /// <summary>Текущие статусы терминала (коды, передаваемые серверу)</summary>
    public static class TerminalStatus
    {
        static readonly HashSet<long> statuses = new HashSet<long>();

        public static bool InStatus(long status) { lock (statuses) return statuses.Contains(status); }
        public static void AddStatus(long status) { lock (statuses) statuses.Add(status); }
        public static void ClearStatus(long status) { lock (statuses) statuses.Remove(status); }
    }

    /// <summary>Коды статусов устройств, как их выставляет интегратор (принтер 1x, купюроприёмник 2x)</summary>
    public static class TerminalStatuses
    {
        public const long paperLack = 11;
        public const long hardwareError = 12;
        public const long printerIsNotFound = 13;
        public const long printerIsNotAvaible = 14;
        public const long walletIsNotFound = 21;
        public const long walletEatMoney = 22;
    }

    /// <summary>Очередь заданий терминала (коды заданий сервера)</summary>
    public static class TerminalTask
    {
        static readonly HashSet<long> tasks = new HashSet<long>();

        public static void AddTask(Tasks task) { lock (tasks) tasks.Add((long)task); }
    }

    /// <summary>Счётчик неотправленных платежей</summary>
    public static class PaymentBase
    {
        static int paymentCount;

        public static event EventHandler OnPaymentCountChange;

        public static int PaymentCount
        {
            get { return paymentCount; }
            set
            {
                paymentCount = value;
                EventHandler h = OnPaymentCountChange;
                if (h != null) h(null, EventArgs.Empty);
            }
        }
    }
}
