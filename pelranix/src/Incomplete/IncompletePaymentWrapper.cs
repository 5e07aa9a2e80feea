using System;
using System.IO;
using System.Xml.Serialization;

namespace pelranix.Incomplete
{
    /// <summary>Платёж, в который уже вносятся деньги, но который ещё не проведён</summary>
    public class IncompletePayment
    {
        public string ServiceId { get; set; }
        public string AccountNumber { get; set; }
        public decimal Summ { get; set; }
    }

    /// <summary>
    /// Незавершённый платёж (db\IncompletePayment.xml). Файл пишется при каждом изменении, поэтому
    /// после сбоя или перезапуска программа находит платёж и проводит внесённые деньги.
    /// </summary>
    public static class IncompletePaymentWrapper
    {
        static readonly object sync = new object();
        static bool loaded;
        static IncompletePayment payment;

        /// <summary>Номер счёта, введённый клиентом (без скобок и дефисов); заменяет номер при создании платежа</summary>
        public static string activeAccountNumber;

        static string FilePath { get { return XmlFile.PathOf("db\\IncompletePayment.xml"); } }

        public static IncompletePayment activePayment
        {
            get
            {
                lock (sync)
                {
                    if (!loaded) Load();
                    return payment;
                }
            }
        }

        public static bool ActivePaymentIsExists
        {
            get { return activePayment != null; }
        }

        /// <summary>Начало внесения денег: платёж с нулевой суммой</summary>
        public static void CreateActivePayment(string serviceId, string accountNumber)
        {
            lock (sync)
            {
                loaded = true;
                payment = new IncompletePayment
                {
                    ServiceId = serviceId,
                    AccountNumber = string.IsNullOrEmpty(activeAccountNumber) ? accountNumber : activeAccountNumber,
                    Summ = 0
                };
                Save();
            }
        }

        /// <summary>Принята купюра или монета</summary>
        public static void AddSummToActivePayment(uint value)
        {
            lock (sync)
            {
                if (activePayment == null) return;
                payment.Summ += value;
                Save();
            }
        }

        /// <summary>Платёж проведён (или отменён до внесения денег)</summary>
        public static void ClearActivePayment()
        {
            lock (sync)
            {
                loaded = true;
                payment = null;
                activeAccountNumber = null;
                try
                {
                    if (File.Exists(FilePath)) File.Delete(FilePath);
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog("IncompletePaymentWrapper.ClearActivePayment()", ex);
                }
            }
        }

        /// <summary>Читает незавершённый платёж с диска (при первом обращении)</summary>
        internal static void Load()
        {
            lock (sync)
            {
                loaded = true;
                payment = null;
                try
                {
                    if (File.Exists(FilePath))
                        using (StreamReader sr = new StreamReader(FilePath))
                            payment = (IncompletePayment)new XmlSerializer(typeof(IncompletePayment)).Deserialize(sr);
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog("IncompletePaymentWrapper.Load()", ex);
                }
            }
        }

        static void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                using (StreamWriter sw = new StreamWriter(FilePath))
                    new XmlSerializer(typeof(IncompletePayment)).Serialize(sw, payment);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("IncompletePaymentWrapper.Save()", ex);
            }
        }
    }
}
