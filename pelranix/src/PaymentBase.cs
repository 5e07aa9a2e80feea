using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using ClientServer;

[assembly: InternalsVisibleTo("Tests")]

namespace pelranix
{
    /// <summary>
    /// Платёжная база терминала (db\PDbase.dat): принятые, но ещё не подтверждённые сервером платежи.
    /// Каждое изменение сразу пишется в файл, поэтому платежи переживают перезапуск программы.
    /// </summary>
    public static class PaymentBase
    {
        static readonly object sync = new object();
        static List<SafePayment> payments;

        public static event EventHandler OnPaymentCountChange;

        public static int PaymentCount
        {
            get { lock (sync) return Loaded.Count; }
        }

        /// <summary>Копия списка неотправленных платежей в порядке приёма</summary>
        public static List<SafePayment> Payments
        {
            get { lock (sync) return new List<SafePayment>(Loaded); }
        }

        /// <summary>
        /// Добавляет платёж; false - платёж с таким номером транзакции уже есть или базу не удалось записать
        /// </summary>
        public static bool Add_Payment(SafePayment payment)
        {
            lock (sync)
            {
                if (payment == null || Loaded.Any(p => p.TransactionNumber == payment.TransactionNumber))
                    return false;
                Loaded.Add(payment);
                if (!Save())
                {
                    Loaded.Remove(payment);
                    return false;
                }
            }
            RaiseCountChange();
            return true;
        }

        /// <summary>Убирает платежи, принятые сервером (по номерам транзакций)</summary>
        public static void Delete_Payments(long[] transactionNumbers)
        {
            lock (sync)
            {
                Loaded.RemoveAll(p => transactionNumbers.Contains(p.TransactionNumber));
                Save();
            }
            RaiseCountChange();
        }

        static List<SafePayment> Loaded
        {
            get
            {
                if (payments == null) Load();
                return payments;
            }
        }

        static string FilePath { get { return XmlFile.PathOf("db\\PDbase.dat"); } }

        /// <summary>Читает базу с диска (при первом обращении)</summary>
        internal static void Load()
        {
            lock (sync)
            {
                payments = new List<SafePayment>();
                if (!File.Exists(FilePath)) return;
                try
                {
                    using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                        payments = (List<SafePayment>)new BinaryFormatter().Deserialize(fs);
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog("PaymentBase.Load()", ex);
                }
            }
        }

        static bool Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                using (FileStream fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write))
                    new BinaryFormatter().Serialize(fs, payments);
                return true;
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("PaymentBase.Save()", ex);
                return false;
            }
        }

        static void RaiseCountChange()
        {
            EventHandler h = OnPaymentCountChange;
            if (h != null) h(null, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Архив платежей терминала с сервера (db\ArchivalPayments.dat): кто и сколько платил на какой номер,
    /// нужен правилам фискализации по числу платежей на номер.
    /// </summary>
    public static class ArchivalPaymentBase
    {
        static readonly object sync = new object();
        static List<ArchivalPayment> payments;

        static string FilePath { get { return XmlFile.PathOf("db\\ArchivalPayments.dat"); } }

        public static List<ArchivalPayment> Payments
        {
            get
            {
                lock (sync)
                {
                    if (payments == null)
                    {
                        payments = new List<ArchivalPayment>();
                        try
                        {
                            if (File.Exists(FilePath))
                                using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                                    payments = (List<ArchivalPayment>)new BinaryFormatter().Deserialize(fs);
                        }
                        catch (Exception ex)
                        {
                            Logs.AddToExceptionLog("ArchivalPaymentBase.Load()", ex);
                        }
                    }
                    return payments;
                }
            }
        }

        /// <summary>Дата последнего платежа в архиве; DateTime.MinValue - архив пуст</summary>
        public static DateTime LastPaymentDateTime
        {
            get
            {
                lock (sync) return Payments.Count == 0 ? DateTime.MinValue : Payments.Max(p => p.PaymentDate);
            }
        }

        /// <summary>Добавляет полученные с сервера платежи и сохраняет архив</summary>
        public static void Push(List<ArchivalPayment> newPayments)
        {
            lock (sync)
            {
                Payments.AddRange(newPayments);
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    using (FileStream fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write))
                        new BinaryFormatter().Serialize(fs, payments);
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog("ArchivalPaymentBase.Push()", ex);
                }
            }
        }
    }
}
