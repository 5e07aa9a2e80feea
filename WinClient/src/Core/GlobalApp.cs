using System;
using System.Security.Cryptography.X509Certificates;
using CA;
using devices;
using pelranix;
using pelranix.Fiscal;
using WinClient.Core.Printers;

namespace WinClient.Core
{
    /// <summary>
    /// Общее состояние программы: сертификаты канала с сервером, баланс и лимиты агента,
    /// курс доллара, фискальный регистратор и шаблоны фискального чека.
    /// </summary>
    public static class GlobalApp
    {
        private static readonly object sync = new object();
        private static X509Certificate2 firstCertificate;
        private static X509Certificate2 rootCertificate;
        private static IFiscalPrinter fr;
        private static Fiscalization fiscalization;
        private static decimal balance;

        /// <summary>Баланс изменился (приходит из фонового потока обмена)</summary>
        public static event EventHandler OnBalanceChange;

        /// <summary>
        /// Сертификат клиента: выданный при входе (SetFirstCert), иначе сертификат терминала
        /// из хранилища
        /// </summary>
        public static X509Certificate2 Certificate
        {
            get
            {
                if (firstCertificate != null)
                    return firstCertificate;
                if (PersonData.Data == null)
                    return null;
                return new CertificateManager(PersonData.Data.Terminal_id, PersonData.Data.Password, App.CurrentCountry).Certificate;
            }
        }

        /// <summary>Корневой сертификат сервера (config\root.cer)</summary>
        public static X509Certificate2 RootCertificate
        {
            get { return rootCertificate ?? (rootCertificate = CertificateManager.LoadRootCertificate()); }
        }

        /// <summary>
        /// Запоминает полученный сертификат клиента, когда его не удалось положить в хранилище
        /// </summary>
        public static void SetFirstCert(X509Certificate2 certificate)
        {
            firstCertificate = certificate;
        }

        public static decimal Balance
        {
            get { return balance; }
            set
            {
                balance = value;
                EventHandler handler = OnBalanceChange;
                if (handler != null)
                    handler(null, EventArgs.Empty);
            }
        }

        public static decimal DayLimit { get; set; }

        public static decimal Overdraft { get; set; }

        public static decimal UsdCourse { get; set; }

        /// <summary>
        /// Фискальный регистратор из настроек (тип и порт принтера при IsFiscal); null, если
        /// режим фискального регистратора не выбран или драйвер не создан
        /// </summary>
        public static IFiscalPrinter FR
        {
            get
            {
                lock (sync)
                {
                    if (fr == null)
                    {
                        try
                        {
                            Helpers.ClientSettings settings = new Helpers.ClientSettings();
                            if (settings.IsFiscal)
                            {
                                fr = PrinterFactory.GetPrinter((devices.Printers)settings.DefaultThermoPrinter, settings.DefaultThermoPrinterPort) as IFiscalPrinter;
                                if (fr != null)
                                    fr.Init(true);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logs.AddToExceptionLog("GlobalApp.FR", ex);
                            ResetFR();
                        }
                    }
                    return fr;
                }
            }
        }

        /// <summary>
        /// Освобождает порт регистратора; следующее обращение к FR создаст его заново по настройкам
        /// </summary>
        public static void ResetFR()
        {
            lock (sync)
            {
                IDisposable device = fr as IDisposable;
                fr = null;
                if (device != null)
                {
                    try
                    {
                        device.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToExceptionLog("GlobalApp.ResetFR()", ex);
                    }
                }
            }
        }

        /// <summary>Шаблоны фискального чека (config\FiscalTemplate.xml)</summary>
        public static Fiscalization Fiscalization
        {
            get
            {
                lock (sync)
                {
                    if (fiscalization == null)
                    {
                        try
                        {
                            fiscalization = new FiscalTemplateLoader().LoadTemplate();
                        }
                        catch (Exception ex)
                        {
                            Logs.AddToExceptionLog("GlobalApp.Fiscalization", ex);
                        }
                    }
                    return fiscalization;
                }
            }
        }
    }
}
