using System;
using System.Collections.Generic;
using System.Linq;
using ClientServer;

namespace pelranix
{
    /// <summary>
    /// Текущие статусы терминала (коды, передаваемые серверу при каждом пинге).
    /// Статус ставится один раз: повторное добавление ничего не меняет.
    /// </summary>
    public static class TerminalStatus
    {
        /// <summary>Статусы принтера чеков/ФР, которые проверяет печать фискального чека</summary>
        public enum iTerminalStatuses : long
        {
            Закончилась_бумага_в_ФР = TerminalStatuses.paperLack,
            Устройство_печати_не_исправно = TerminalStatuses.hardwareError,
            Критическое_состояние_ФР = 81
        }

        /// <summary>Статусы, при которых терминал не может принять деньги: платёж не начинается</summary>
        static readonly long[] fatal = { TerminalStatuses.walletIsNotFound, TerminalStatuses.walletEatMoney, (long)StatusSetDiscIndex.CashboxRemoved };

        static readonly List<long> statuses = new List<long>();

        public static bool InStatus(long status) { lock (statuses) return statuses.Contains(status); }

        public static void AddStatus(long status)
        {
            lock (statuses)
                if (!statuses.Contains(status)) statuses.Add(status);
        }

        public static void ClearStatus(long status) { lock (statuses) statuses.Remove(status); }

        public static bool IsFatal()
        {
            lock (statuses) return statuses.Any(s => fatal.Contains(s));
        }

        /// <summary>Статусы в порядке появления - для пинга</summary>
        public static long[] GetStatuses() { lock (statuses) return statuses.ToArray(); }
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
        /// <summary>Клиент ушёл со страницы оплаты, не внеся денег</summary>
        public const long ZeroSumma = 23;
    }

    /// <summary>Статусы страниц оплаты</summary>
    public static class Params
    {
        /// <summary>Клиент не внёс денег (сбрасывается при первой принятой купюре)</summary>
        public const long SadKit = 24;
    }

    public enum SystemStatuses : long
    {
        NoMoney = 28
    }

    public enum TerminalStatusParametrs : long
    {
        TemporaryJam = 27
    }

    public enum TerminalStatusList : long
    {
        RejectedBanknotes_Lock = 30,
        RejectedCoin_Validator1_Lock = 31,
        CashBox_CoinAcceptor_Lock = 32
    }

    /// <summary>Статусы, по которым уходят SMS о неисправности</summary>
    public enum StatusSetDiscIndex : long
    {
        NoPaperInPrinter = TerminalStatuses.paperLack,
        NoConData = TerminalStatuses.printerIsNotFound,
        WarningPaper = 15,
        CashboxRemoved = 25,
        StackerFull = 26
    }

    public enum StatusNetSmsIndex : long
    {
        ModemNoCommOrNoCloudComm = 50
    }

    public enum TerminalStatusEnum : long
    {
        UpdateIsRun = 250,
        WalletFirmwareUpdate = 251,
        FiscalOnlineKKTInitialization = 420,
        FiscalOnlineKKTError = 421,
        FiscalOnlineKKTOffline = 422,
        FiscalOnlineKKTNeedToInit = 423,
        FiscalOnlineKKTShiftWorking = 424,
        FiscalKKTOnlineDataTransfer = 425,
        FiscalOnlineKKTFNError = 426,
        FiscalOnlineKKTShiftExpired = 427
    }

    public enum TerminalTaskEnum : long
    {
        /// <summary>Обновление программы</summary>
        UpdateRun = 55,
        /// <summary>Фиксация обновления</summary>
        UpdateStop = 56
    }

    /// <summary>Очередь заданий терминала (коды заданий сервера): задание стоит, пока его не сняли</summary>
    public static class TerminalTask
    {
        static readonly List<long> tasks = new List<long>();

        public static void AddTask(Tasks task) { AddTask((long)task); }

        public static void AddTask(long task)
        {
            lock (tasks)
                if (!tasks.Contains(task)) tasks.Add(task);
        }

        public static bool InTask(long task) { lock (tasks) return tasks.Contains(task); }

        public static void ClearTask(long task) { lock (tasks) tasks.Remove(task); }

        /// <summary>Задания в порядке поступления; список пишется в журнал программиста</summary>
        public static long[] GetTasks()
        {
            long[] current;
            lock (tasks) current = tasks.ToArray();
            if (current.Length > 0)
                Logs.AddToProgrammerLog("Задания терминала: " + string.Join(", ", current.Select(t => t.ToString()).ToArray()));
            return current;
        }
    }

    /// <summary>Задания сервера с параметрами (по одному на код задания: новое заменяет старое)</summary>
    public static class ParamsTaskTerminal
    {
        static readonly Dictionary<long, ParamsTaskItem> tasks = new Dictionary<long, ParamsTaskItem>();

        public static void AddTask(ParamsTaskItem task) { lock (tasks) tasks[task.TaskID] = task; }

        public static bool InTask(long taskId) { lock (tasks) return tasks.ContainsKey(taskId); }

        public static ParamsTaskItem GetTask(long taskId)
        {
            lock (tasks)
            {
                ParamsTaskItem task;
                return tasks.TryGetValue(taskId, out task) ? task : null;
            }
        }

        public static void ClearTask(long taskId) { lock (tasks) tasks.Remove(taskId); }
    }
}
