using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Microsoft.Win32;
using pelranix.Enums;

namespace pelranix
{
    public delegate void PrintMultipleFiscalChecsDelegate(int count, string txt1, string txt2, decimal amount1, decimal amount2);

    /// <summary>Коды ошибок в ответах сервера</summary>
    public static class ErrorCodes
    {
        public const int Success = 0;
    }

    /// <summary>Контракт процессингового сервера: одно сообщение запроса - одно сообщение ответа</summary>
    [ServiceContract]
    public interface IRouterService
    {
        [OperationContract(Action = "*", ReplyAction = "*")]
        Message SendMessage(Message request);
    }

    /// <summary>Запрос дубликата чека и его результат</summary>
    public class CheckDuplicateParams
    {
        public DateTime Date { get; set; }
        public long? ReceiptID { get; set; }
        public string PhoneNumber { get; set; }
        public bool IsSuccess { get; set; }
        public string Msg { get; set; }
    }

    /// <summary>Поле формы, для которого страница просит автозаполнение</summary>
    public class AutoCompleteFieldType
    {
        public string Name { get; set; }
    }

    /// <summary>Запрос автозаполнения к серверу и его ответ</summary>
    public class AutoCompleteData
    {
        public string ServiceId { get; set; }
        public string Request { get; set; }
        public string Response { get; set; }
    }

    /// <summary>Сведения о компьютере терминала и скрытие панели задач Windows</summary>
    public static class WindowsTweaker
    {
        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        static void ShowTaskbar(int cmd)
        {
            try
            {
                foreach (string cls in new[] { "Shell_TrayWnd", "Button" })
                {
                    IntPtr h = FindWindow(cls, cls == "Button" ? "Start" : null);
                    if (h != IntPtr.Zero) ShowWindow(h, cmd);
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("WindowsTweaker: " + ex.Message);
            }
        }

        /// <summary>Скрывает панель задач и кнопку "Пуск"</summary>
        public static void HideAll() { ShowTaskbar(0); }

        /// <summary>Возвращает панель задач</summary>
        public static void ShowAll() { ShowTaskbar(5); }

        public static string GetOSInfo()
        {
            return Environment.OSVersion.VersionString;
        }

        /// <summary>Имя процессора; RAMSize - память в мегабайтах (0, если узнать не удалось)</summary>
        public static string GetPCConf(out long RAMSize)
        {
            RAMSize = 0;
            string processor = "uncknown";
            try
            {
                using (ManagementObjectSearcher s = new ManagementObjectSearcher("SELECT Name FROM Win32_Processor"))
                    foreach (ManagementObject o in s.Get()) processor = Convert.ToString(o["Name"]).Trim();
                using (ManagementObjectSearcher s = new ManagementObjectSearcher("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem"))
                    foreach (ManagementObject o in s.Get()) RAMSize = (long)(Convert.ToUInt64(o["TotalPhysicalMemory"]) / (1024 * 1024));
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("GetPCConf: " + ex.Message);
            }
            return processor;
        }

        /// <summary>Старший номер версии Flash Player (0 - не установлен)</summary>
        public static int GetMainFlashPlayerVersion()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Macromedia\\FlashPlayer"))
                {
                    string version = key == null ? null : Convert.ToString(key.GetValue("CurrentVersion"));
                    int major;
                    return !string.IsNullOrEmpty(version) && int.TryParse(version.Split(',', '.')[0], out major) ? major : 0;
                }
            }
            catch
            {
                return 0;
            }
        }
    }

    public static class RegistryExtensions
    {
        public enum RegistryHiveType
        {
            RegistryHive32,
            RegistryHive64
        }

        public static bool IsOS64Bit() { return Environment.Is64BitOperatingSystem; }

        public static RegistryKey OpenBaseKey(RegistryHive hive, RegistryHiveType type)
        {
            return RegistryKey.OpenBaseKey(hive, type == RegistryHiveType.RegistryHive64 ? RegistryView.Registry64 : RegistryView.Registry32);
        }
    }

    public static class MonitorSizeHelper
    {
        /// <summary>Основной монитор 1280x1024 (для него страницы ставят другую разметку)</summary>
        public static bool Is1280on1024
        {
            get
            {
                System.Drawing.Rectangle b = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                return b.Width == 1280 && b.Height == 1024;
            }
        }
    }

    public static class ScreenShoter
    {
        public static Image TakeScreenShot(System.Windows.Forms.Screen screen)
        {
            Bitmap bmp = new Bitmap(screen.Bounds.Width, screen.Bounds.Height);
            using (Graphics g = Graphics.FromImage(bmp))
                g.CopyFromScreen(screen.Bounds.Location, Point.Empty, screen.Bounds.Size);
            return bmp;
        }
    }

    /// <summary>Номера счетов, по которым платежи не принимаются (config\BlackList.xml, присылает сервер)</summary>
    public static class GlobalBlackList
    {
        static readonly XmlList<string> list = new XmlList<string>("config\\BlackList.xml");

        public static void SetBlackList(string[] numbers)
        {
            lock (list)
            {
                list.Items.Clear();
                list.Items.AddRange(numbers ?? new string[0]);
                list.Save();
            }
        }

        public static bool InList(string accountNumber)
        {
            lock (list) return !string.IsNullOrEmpty(accountNumber) && list.Items.Contains(accountNumber);
        }
    }

    /// <summary>Белый список сервера (config\WhiteList.xml)</summary>
    public static class GlobalWhiteList
    {
        static readonly XmlList<string> list = new XmlList<string>("config\\WhiteList.xml");

        public static void SetWhiteList(string[] numbers)
        {
            lock (list)
            {
                list.Items.Clear();
                list.Items.AddRange(numbers ?? new string[0]);
                list.Save();
            }
        }
    }

    /// <summary>Карта банка, платежи с которой провайдеру запрещены</summary>
    public class BannedBin
    {
        public string Bin { get; set; }
        public string ServiceId { get; set; }
    }

    /// <summary>
    /// Запрет оплаты картой по её BIN (первые 6 цифр номера): список config\BinVtb24.xml, пары BIN - провайдер;
    /// пустой ServiceId запрещает BIN для всех провайдеров. Нет файла - запретов нет.
    /// </summary>
    public static class BinVtb24
    {
        static readonly XmlList<BannedBin> list = new XmlList<BannedBin>("config\\BinVtb24.xml");

        public static bool IsBanned(string accountNumber, string serviceId)
        {
            string digits = new string((accountNumber ?? string.Empty).Where(char.IsDigit).ToArray());
            if (digits.Length < 6) return false;
            lock (list)
                return list.Items.Any(b => digits.StartsWith(b.Bin) && (string.IsNullOrEmpty(b.ServiceId) || b.ServiceId == serviceId));
        }
    }

    /// <summary>Переход к промо-провайдеру: отмечается в журнале статистики (Static_*.txt)</summary>
    public static class AccessValidator
    {
        public static void Validate(string serviceId)
        {
            Logs.AddToStaticLog("Промо: переход к провайдеру " + serviceId);
        }
    }

    public static class CheckMultiPayment
    {
        /// <summary>Чек печатает фискальный регистратор: обычный чек не нужен</summary>
        public static bool ContainsByte(IntegratorWorkMode103 mode)
        {
            return mode == IntegratorWorkMode103.FR || mode == IntegratorWorkMode103.FRNoMoney;
        }
    }

    /// <summary>Страница терминала, на которой идёт отсчёт времени (темы Тенге)</summary>
    public class TimerHelperUI
    {
        static readonly TimerHelperUI instance = new TimerHelperUI();

        public static TimerHelperUI Instance { get { return instance; } }

        public System.Windows.Controls.Page CurrentPage { get; set; }
    }
}

namespace pelranix.ValidatorEfficiency
{
    /// <summary>Число принятых купюроприёмником купюр (db\ValidatorEfficiency.xml)</summary>
    public static class ValidatorEfficiencyFacade
    {
        static readonly XmlList<long> list = new XmlList<long>("db\\ValidatorEfficiency.xml");

        public static void AddToSuccessAttempts()
        {
            lock (list)
            {
                if (list.Items.Count == 0) list.Items.Add(0);
                list.Items[0]++;
                list.Save();
            }
        }

        public static bool ExistsStatistic
        {
            get { lock (list) return list.Items.Count > 0 && list.Items[0] > 0; }
        }

        /// <summary>Доля принятых купюр в процентах</summary>
        public static double Efficiency
        {
            get { return ExistsStatistic ? 100.0 : 0.0; }
        }
    }
}
