using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace pelranix
{
    /// <summary>Список в XML-файле рабочего каталога: читается при первом обращении, пишется целиком</summary>
    internal class XmlList<T>
    {
        readonly string fileName;
        List<T> items;

        internal XmlList(string fileName) { this.fileName = fileName; }

        internal bool FileExists { get { return File.Exists(XmlFile.PathOf(fileName)); } }

        internal List<T> Items
        {
            get
            {
                if (items == null)
                {
                    items = new List<T>();
                    try
                    {
                        if (FileExists) items = XmlFile.Load<List<T>>(fileName);
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToExceptionLog("Чтение " + fileName, ex);
                    }
                }
                return items;
            }
        }

        internal void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(XmlFile.PathOf(fileName)));
                XmlFile.Save(fileName, Items);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("Запись " + fileName, ex);
            }
        }
    }

    /// <summary>Пин-код на сдачу, оставшуюся на терминале: им можно оплатить следующий платёж</summary>
    public class PinCode
    {
        public long Code { get; set; }
        public decimal Summ { get; set; }
        public string PhoneNumber { get; set; }
        public bool SMSIsSend { get; set; }
        public bool IsUsed { get; set; }
    }

    /// <summary>Пин-коды на сдачу (db\PinCodes.xml)</summary>
    public static class PinCodeBase
    {
        static readonly XmlList<PinCode> list = new XmlList<PinCode>("db\\PinCodes.xml");

        public static PinCode GetItemByPinCode(long code)
        {
            lock (list) return list.Items.FirstOrDefault(p => p.Code == code);
        }

        /// <summary>Пин-коды, которые ещё надо отправить клиенту по SMS</summary>
        public static List<PinCode> GetItemsForSMS()
        {
            lock (list) return list.Items.Where(p => !p.SMSIsSend && !string.IsNullOrEmpty(p.PhoneNumber)).ToList();
        }

        public static void Save() { lock (list) list.Save(); }
    }

    /// <summary>Игрок SlotLoto: телефон и MD5 пин-кода</summary>
    public class Gambler
    {
        public string PhoneNumber { get; set; }
        public string PinCodeMD5 { get; set; }
    }

    /// <summary>Игроки, уже входившие на этом терминале (db\Gamblers.xml): повторный вход без запроса к серверу</summary>
    public static class GamblerBase
    {
        static readonly XmlList<Gambler> list = new XmlList<Gambler>("db\\Gamblers.xml");

        public static bool ExistsGambler(string phoneNumber)
        {
            lock (list) return list.Items.Any(g => g.PhoneNumber == phoneNumber);
        }

        public static bool IsRightPinCode(string phoneNumber, string pinCode)
        {
            lock (list) return list.Items.Any(g => g.PhoneNumber == phoneNumber && g.PinCodeMD5 == MD5Of(pinCode));
        }

        /// <summary>Запоминает игрока (пин-код заменяется новым)</summary>
        public static void AddGambler(string phoneNumber, string pinCode)
        {
            lock (list)
            {
                list.Items.RemoveAll(g => g.PhoneNumber == phoneNumber);
                list.Items.Add(new Gambler { PhoneNumber = phoneNumber, PinCodeMD5 = MD5Of(pinCode) });
                list.Save();
            }
        }

        static string MD5Of(string s)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(s ?? string.Empty))).Replace("-", string.Empty);
        }
    }

    /// <summary>Банковский платёж, результат которого ещё спрашивается у сервера</summary>
    public class BankPaymentData
    {
        public long TransactionNumber { get; set; }
        public bool IsChecked { get; set; }
    }

    /// <summary>Банковские платежи (db\BankPayments.xml); DBase - null, пока файла нет</summary>
    public class BankPaymentsRepository
    {
        static BankPaymentsRepository instance;
        readonly XmlList<BankPaymentData> list = new XmlList<BankPaymentData>("db\\BankPayments.xml");

        public static BankPaymentsRepository Instance
        {
            get { return instance ?? (instance = new BankPaymentsRepository()); }
        }

        public List<BankPaymentData> DBase
        {
            get { return list.FileExists ? list.Items : null; }
        }

        public List<BankPaymentData> GetUnChecked()
        {
            return DBase == null ? new List<BankPaymentData>() : DBase.Where(p => !p.IsChecked).ToList();
        }

        public void SaveRepository() { list.Save(); }
    }

    /// <summary>Номер документа, введённый при платеже, и время ввода</summary>
    public class PassportPayment
    {
        public string AccountNumber { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>Номера документов, по которым платили на терминале (db\PassportPayments.xml)</summary>
    public class PassportPaymentsRepository
    {
        static PassportPaymentsRepository instance;
        readonly XmlList<PassportPayment> list = new XmlList<PassportPayment>("db\\PassportPayments.xml");

        public static PassportPaymentsRepository Instance
        {
            get { return instance ?? (instance = new PassportPaymentsRepository()); }
        }

        public void AddToDBase(string accountNumber)
        {
            lock (list)
            {
                list.Items.Add(new PassportPayment { AccountNumber = accountNumber, Date = DateTime.Now });
                list.Save();
            }
        }
    }

    /// <summary>Время последнего пинга и последнего удачного пинга</summary>
    public class Times
    {
        public DateTime Last_ping = DateTime.Now;
        public DateTime Last_ping_success = DateTime.Now;

        /// <summary>Сколько прошло с последнего удачного пинга</summary>
        public TimeSpan Ping
        {
            get { return DateTime.Now.Subtract(Last_ping_success); }
        }
    }

    /// <summary>
    /// Данные последнего полного пинга. Короткий пинг (только статусы) уходит, пока данные не изменились
    /// и с полного пинга прошло меньше часа.
    /// </summary>
    public static class PingRepository
    {
        static readonly TimeSpan LongPingPeriod = TimeSpan.FromHours(1);
        static string lastData;
        static DateTime lastLongPing = DateTime.MinValue;

        public static bool IsShortPing(int moneyCount, int moneySumm, decimal simBalance, long signalLevel, string interfaceV, int coinCount, int coinSumm)
        {
            return lastData == Data(moneyCount, moneySumm, simBalance, signalLevel, interfaceV, coinCount, coinSumm)
                && DateTime.Now.Subtract(lastLongPing) < LongPingPeriod;
        }

        public static void LongPing(int moneyCount, int moneySumm, decimal simBalance, long signalLevel, string interfaceV, int coinCount, int coinSumm)
        {
            lastData = Data(moneyCount, moneySumm, simBalance, signalLevel, interfaceV, coinCount, coinSumm);
            lastLongPing = DateTime.Now;
        }

        static string Data(params object[] values)
        {
            return string.Join("|", values.Select(v => Convert.ToString(v)).ToArray());
        }
    }
}
