/*
 * Runs one exchange cycle with the payment web service. ExecuteInternal calls a fixed sequence of
 * steps: certificate install, clock sync, moving due queued and waiting payments to Process, ping,
 * payment sending, then refreshes of currency, payment states, balance, commissions, agent details
 * and banned providers. Every step catches and logs its own exceptions, so one failing step does
 * not stop the rest. Timed steps compare DateTime.Now with per-instance timestamps that start in
 * the past, so the first cycle runs each of them. One-time loads are guarded by flags that Update
 * can clear.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Periphery;
using pelranix;
using WinClient.DataLayer;
using WinClient.Helpers;
using WinClient.WebServices;
using CA;
using ClientServer;
using ClientSettings = WinClient.Helpers.ClientSettings;

namespace WinClient.Core.Workers
{
    public class ServiceSendWorker : AbstractWorker
    {
        /// <summary>
        /// Each timestamp starts far enough in the past that its step's interval has already
        /// passed, so the first cycle performs it. A timestamp is moved forward only when its step
        /// succeeds, except in SyncTime.
        /// </summary>
        private DateTime _lastDateTimeBalance = DateTime.Now.AddDays(-1);
        private DateTime _lastDateTimeSync = DateTime.Now.AddDays(-1);
        private DateTime _lastDateTimeCurrency = DateTime.Now.AddDays(-1);
        private DateTime _lastDateTimePing = DateTime.Now.AddMinutes(-5);
        private DateTime _lastDateUpdateBanProviders = DateTime.Now.AddDays(-1);

        /// <summary>
        /// Raised synchronously for each payment the server accepted, after its status and state
        /// are set but before the database update.
        /// </summary>
        public event Action<PaymentDto> onSendPayment;
        private bool CommissionIsLoaded { get; set; }
        private bool AgentDetailsIsLoaded { get; set; }
        private bool IsExecute { get; set; }
        protected bool CertificateIsExists { get; set; }

        protected override string ErrorMessage
        {
            get { return "Ошибка при обмене сообщениями с сервисом"; }
        }

        public virtual void Execute(object sender)
        {
            // sender is discarded; this only runs the base Execute.
            base.Execute();
        }

        protected override void ExecuteInternal()
        {
            // Only the test and set of IsExecute is locked, so a call that arrives while a cycle
            // is running returns at once instead of running the steps twice.
            lock (this)
            {
                if (!IsExecute)
                    IsExecute = true;
                else
                    return;
            }
            // Order matters: the certificate and clock come first, and due queued and waiting
            // payments are moved to Process before SendPayment runs. State polling runs only after
            // SendPayment's five second pause.
            try
            {
                GetCertificate();
                SyncTime();
                CheckQueuePayments();
                CheckWaitingPayments();
                MakeEasyPing();
                SendPayment();
                GetContactUsdCurrency();
                GetStatePayment();
                GetAgentBalance();
                GetCommissions();
                GetAgentDetails();
                GetBanProviders(); 
            }
            finally
            {
                // Cleared in finally so a cycle that throws still lets the next one run.
                IsExecute = false;
            }
        }

        protected virtual void SendPayment()
        {
            try
            {
                var db = PaymentBaseFactory.GetInstance();
                var payments = new PaymentCategorySelector(db.Payments).PaymentsForSend;
                if (payments == null || payments.Count == 0) return;

                var soap = new PaymentConverter().Convert(payments).ToList();
                Logs.AddMessageToLog(string.Format("Готовим к проведению {0} платежей", soap.Count));
                var webService = new WebServices.WebServiceWrapper();
                // The service returns the transaction numbers it accepted. Payments missing from
                // that list keep their status and are not updated. A null or empty answer updates
                // nothing and logs a refusal.
                var succeedPaymentsTransactions = webService.SendPayments(soap.ToArray());

                if (succeedPaymentsTransactions != null && succeedPaymentsTransactions.Length != 0)
                {
                    Logs.AddMessageToLog(string.Format("Сервер принял {0} платежей", succeedPaymentsTransactions.Length));
                    var succeedPaymentDtos = payments.Where(p => succeedPaymentsTransactions.Contains(p.TransactionNumber)).ToArray();

                    foreach (var paymentDto in succeedPaymentDtos)
                    {
                        // Accepted payments get the initial state with code 10 and result code 0
                        // until GetStatePayment replaces it with the server's state.
                        paymentDto.Status = PaymentStatus.Sended;
                        paymentDto.State = new PaymentState
                        {
                            Code = 10,
                            Name = "Не обработан",
                            ResultCode = "0",
                            ResultCodeName = "OK"
                        };
                        if (onSendPayment != null)
                            onSendPayment(paymentDto);
                    }
                    db.Update(succeedPaymentDtos.ToList());

                    // Если отправлен хотя бы один платеж, то вешаемся на 5 сек,
                    // чтобы не получить ошибку повторного проведения при сверке
                    // РАДИ БОГА, НЕ УБИРАТЬ!
                    Thread.Sleep(TimeSpan.FromSeconds(5));
                }
                else
                {
                    Logs.AddMessageToLog("Сервер отказал в регистрации платежей");
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("SendPayment()");
            }
        }

        protected virtual void GetStatePayment()
        {
            try
            {
                var db = PaymentBaseFactory.GetInstance();
                // States are requested in one call for all transaction numbers. A null answer
                // makes FirstOrDefault throw, which the catch turns into a log entry with no
                // update.
                var payments = new PaymentCategorySelector(db.Payments).PaymentsForState;
                if (payments == null || payments.Count == 0) return;

                List<long> tns = new List<long>();
                foreach (var p in payments)
                {
                    tns.Add(p.TransactionNumber);
                }

                WebServiceWrapper wrapper = new WebServiceWrapper();
                var states = wrapper.GetStates(tns.ToArray());

                foreach (var payment in payments)
                {
                    var state = states.FirstOrDefault(s => s.TransactionNumber == payment.TransactionNumber);
                    // A payment with no matching state keeps its previous state, but it is still
                    // passed to db.Update with the rest.
                    if (state != null)
                    {
                        payment.State = new PaymentState
                        {
                            Code = state.StateCode,
                            Name = state.StateName,
                            ResultCode = state.ResultCode,
                            ResultCodeName = state.ResultCodeName
                        };
                        // The server comment is copied only for this one service id and state
                        // code, and only when it is not empty.
                        if (state.StateCode == 1000 && payment.ServiceID == "6055" && !string.IsNullOrEmpty(state.Comment))
                        {
                            payment.Comment = state.Comment;
                        }
                    }
                }
                db.Update(payments);
            }
            catch (Exception)
            {
                Logs.AddToProgrammerLog("GetStatePayment()");
            }
        }

        protected virtual void GetContactUsdCurrency()
        {
            try
            {
                // Runs at most once an hour. The timestamp advances only for a positive rate, so a
                // failed or zero answer, or a disabled setting, is rechecked on the next cycle.
                if (DateTime.Now.Subtract(_lastDateTimeCurrency) > TimeSpan.FromHours(1))
                {
                    ClientSettings settings = new ClientSettings();
                    if (settings.IsUsdCurrencyDownload)
                    {
                        Logs.AddMessageToLog("Запрос курса USD в системе Contact...");
                        var wrapper = new WebServiceWrapper();
                        decimal contactUsdCure = wrapper.GetContactCurrency();
                        if (contactUsdCure > 0)
                        {
                            Logs.AddMessageToLog("Курс USD = " + contactUsdCure.ToString());
                            // The same rate is written to GlobalApp and ChecksAndText so that
                            // receipt text uses the latest value.
                            GlobalApp.UsdCourse = contactUsdCure;
                            ChecksAndText.UsdCourse = contactUsdCure;
                            _lastDateTimeCurrency = DateTime.Now;
                        }
                    }
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("GetContactUsdCurrency()");
            }
        }

        protected virtual void GetAgentBalance()
        {
            try
            {
                // The interval is fifteen minutes, or ninety seconds when SecretSettings exists.
                // Update(UpdateType.Balance) pushes the timestamp a day back to force a request on
                // the next cycle.
                TimeSpan delay = TimeSpan.FromMinutes(15);
                if (SecretSettings.IsExists)
                {
                    delay = TimeSpan.FromMinutes(1.5);
                }
                if (DateTime.Now.Subtract(_lastDateTimeBalance) > delay)
                {
                    var wrapper = new WebServiceWrapper();
                    //1. Для CreditPay используем вызов нового метода GetCreditPayAgentBalance
                    if (TerminalData.Data.IsCreditPayTerminal)
                    {
                        Logs.AddMessageToLog("Запрос баланса агента(CreditPay) в системе...");
                        // decimal.MinValue marks values the service did not fill. Globals and the
                        // timestamp change only when the call reports success.
                        decimal balance = decimal.MinValue;
                        decimal overdraft = decimal.MinValue;
                        var result = wrapper.GetCreditPayAgentBalance(out balance, out overdraft);
                        if (result == true)
                        {
                            GlobalApp.Overdraft = overdraft;
                            GlobalApp.Balance = balance;
                            _lastDateTimeBalance = DateTime.Now;
                        }
                        else
                        {
                            Logs.AddMessageToLog("Не удалось определить баланс/овердрафт агента");
                        }
                    }
                    else
                    {
                        //2. Для других точек - запрашиваем балансы так же как и раньше <кроме диллерского режима>
                        //-- для диллерского режима запрашиваем балансы + лимиты одним запросом <GetAgentBalanceAndDayLimits>
                        if (SecretSettings.ShowLimit || SecretSettings.NoWorkLimit)
                        {
                            Logs.AddMessageToLog("Запрос баланса агента и лимтов точки...");
                            var balanceDecimal = decimal.MinValue;
                            var limitDecimal = 0m;
                            if (wrapper.GetAgentBalanceAndDayLimits(out balanceDecimal, out limitDecimal))
                            {
                                GlobalApp.DayLimit = limitDecimal;
                                GlobalApp.Balance = balanceDecimal;
                                _lastDateTimeBalance = DateTime.Now;
                            }
                        }
                        else
                        {
                            Logs.AddMessageToLog("Запрос баланса агента в системе...");
                            string agentBalance = wrapper.GetAgentBalance();
                            // decimal.MinValue is the not-parsed marker; for example, the string
                            // 1234,56 becomes 1234.56 and parses in the invariant culture. A null
                            // string throws inside both tries and keeps the marker.
                            var balance = decimal.MinValue;


                            // The balance string is parsed first with a dot separator in the
                            // invariant culture, then with a dot in the current culture. If
                            // both fail, the marker stays and the balance is left unchanged.
                            try
                            {
                                balance = decimal.Parse(agentBalance.Replace(",", "."), CultureInfo.InvariantCulture);
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    balance = decimal.Parse(agentBalance.Replace(",", "."));
                                }
                                catch (Exception)
                                {
                                }
                            }

                            if (balance != decimal.MinValue)
                            {
                                GlobalApp.Balance = balance;
                                _lastDateTimeBalance = DateTime.Now;
                            }
                            else
                            {
                                Logs.AddMessageToLog("Не удалось определить баланс агента");
                            }
                        }
                    }
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("GetAgentBalance()");
            }
        }

        protected virtual void GetCommissions()
        {
            try
            {
                if (!CommissionIsLoaded)
                {
                    Logs.AddMessageToLog("Запрос комиссий...");
                    var wrapper = new WebServices.WebServiceWrapper();
                    var commissionsXml = wrapper.GetComissions();
                    // A null answer returns without setting CommissionIsLoaded, so the download is
                    // retried every cycle until it succeeds. After success it is not repeated
                    // until Update(UpdateType.Configuration).
                    if (commissionsXml == null) return;
                    // The downloaded XML is decompressed first; CommissionFactory receives only
                    // the decompressed text.
                    commissionsXml = CompressWrapper.DeCompress(commissionsXml);
                    CommissionFactory.CreateInstance(commissionsXml);
                    CommissionIsLoaded = true;
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("Загрузка комиссий", ex);
                Logs.AddToProgrammerLog("GetCommissions()");
            }
        }

        protected virtual void GetAgentDetails()
        {
            try
            {
                if (!AgentDetailsIsLoaded)
                {
                    Logs.AddMessageToLog("Запрос реквизитов агента...");
                    var wrapper = new WebServices.WebServiceWrapper();
                    var details = wrapper.GetAgentDetails();
                    // Null or empty details leave AgentDetailsIsLoaded false, so the request
                    // repeats on the next cycle.
                    if (details == null || details.Keys.Count == 0) return;
                    AgentDetailsHelper.CreateAgentDetailsDictionary(details);
                    AgentDetailsIsLoaded = true;
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("GetAgentDetails()");
            }
        }

        protected virtual void GetBanProviders()
        {
            try
            {
                ClientSettings settings = new ClientSettings();
                // Runs when SecretSettings exists or the LoadBanProviders setting is on, at most
                // every ten minutes. A null list makes ToList throw, so the timestamp is not
                // advanced.
                if (SecretSettings.IsExists || settings.LoadBanProviders)
                {
                    if (DateTime.Now.Subtract(_lastDateUpdateBanProviders) > TimeSpan.FromMinutes(10))
                    {
                        var wrapper = new WebServiceWrapper();
                        string[] banProviders = wrapper.GetBanProviders();
                        // The list is both saved through BanProvidersManager and pushed to the UI
                        // data layer, which updates its list of disabled providers.
                        BanProvidersManager.Save(banProviders.ToList());
                        UIDataLayerManagerFactory.GetInstance().UpdateDisableProviderList(banProviders);
                        _lastDateUpdateBanProviders = DateTime.Now;
                    }
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("GetBanProviders()");
            }
        }
        protected virtual void SyncTime()
        {
            try
            {
                // Every ninety minutes. The timestamp is set before SetTime, so a failing SetTime
                // waits a full interval, while a failing server call retries next cycle.
                if (DateTime.Now.Subtract(_lastDateTimeSync) > TimeSpan.FromMinutes(90))
                {
                    Logs.AddMessageToLog("Запрос серверного времени...");
                    var wrapper = new WebServices.WebServiceWrapper();
                    var time = wrapper.GetServerDateTime();
                    _lastDateTimeSync = DateTime.Now;
                    // The server time is converted to UTC before it is passed to SetTime.
                    pelranix.ServiceFunctions.SetTime(time.ToUniversalTime());
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("SyncTime()");
            }
        }

        protected virtual void GetCertificate()
        {
            try
            {
                if (!CertificateIsExists)
                {
                    var manager = new CA.CertificateManager(PersonData.Data.Terminal_id, PersonData.Data.Password, ClientServer.Country.Russia);
                    // An installed certificate only sets the flag. Otherwise one is requested with
                    // a fresh random key, decrypted with that key and loaded with a password
                    // derived from the returned pseudo password and the stored password.
                    if (!manager.IsExistsCertificate)
                    {
                        X509Certificate2 certChache = null;
                        int errCode;
                        string salt = PersonData.Data.Salt;
                        string encryptKey = Security.GetRandomBigPassword();
                        string pseudoPassword;
                        var wrapper = new WebServices.WebServiceWrapper();
                        var result = wrapper.GetX509(out errCode, PersonData.Data.Terminal_id, PersonData.Data.Login, PersonData.Data.Password, salt, encryptKey, out pseudoPassword);
                        if (result != null)
                        {
                            var str = Encryptor.DecryptString(System.Text.Encoding.Default.GetString(result), encryptKey);
                            var pkcs12Ready = System.Text.Encoding.Default.GetBytes(str);
                            certChache = new X509Certificate2(pkcs12Ready, Security.PasswordForPrivateKey(pseudoPassword, pelranix.PersonData.Data.Password),
                                X509KeyStorageFlags.PersistKeySet);
                            // CertificateIsExists is set only when installation reports success,
                            // so a null answer or failed install is retried next cycle.
                            if (manager.InstallCertificate(certChache))
                            {
                                // If the store still lacks the certificate after a successful
                                // install, it is kept in GlobalApp instead and the step is still
                                // marked done.
                                if(! manager.IsExistsCertificate)
                                {
                                    Logs.AddMessageToLog("Не удалось установить сертификат в хранилище. Устанавливаем в static");
                                    GlobalApp.SetFirstCert(certChache);
                                }
                                CertificateIsExists = true;
                            }

                        }
                    }
                    else
                    {
                        CertificateIsExists = true;
                    }
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("GetCertificate()");
            }
        }

        protected virtual void CheckQueuePayments()
        {
            try
            {
                var clientSettings = new ClientSettings();
                QueueSendingMode mode = (QueueSendingMode)clientSettings.QueueSendingMode;
                // Only in Later mode are InQueue payments moved to Process, once their age in
                // minutes reaches QueueSendingTimeout; for example, with a timeout of 30, a
                // payment received at 10:00 moves at 10:30.
                if (mode == QueueSendingMode.Later)
                {
                    var db = PaymentBaseFactory.GetInstance();
                    var payments = db.Payments.Where(p =>
                        p.Status == PaymentStatus.InQueue &&
                        ((DateTime.Now - p.ReceiptDateTime).TotalMinutes >= clientSettings.QueueSendingTimeout)).ToList();
                    if (payments.Count() != 0)
                    {
                        foreach (var payment in payments)
                        {
                            payment.Status = PaymentStatus.Process;
                        }
                        db.Update(payments.ToList());
                    }
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("CheckQueuePayments");
            }
        }

        protected virtual void CheckWaitingPayments()
        {
            try
            {
                var settings = new ClientSettings();
                var db = PaymentBaseFactory.GetInstance();
                // Unlike the queue check, this runs in every mode. Waiting payments move to
                // Process once their age reaches PaymentSendingTimeout minutes.
                var payments = db.Payments.Where(p =>
                    p.Status == PaymentStatus.Waiting &&
                    ((DateTime.Now - p.ReceiptDateTime).TotalMinutes >= settings.PaymentSendingTimeout)).ToList();
                if (payments.Count() != 0)
                {
                    foreach (var payment in payments)
                    {
                        payment.Status = PaymentStatus.Process;
                    }
                    db.Update(payments.ToList());
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("CheckWaitingPayments");
            }
        }

        protected virtual void MakeEasyPing()
        {
            try
            {
                if (TerminalData.Data.IsCreditPayTerminal)
                {
                    var curDateTime = DateTime.Now;
                    // Only CreditPay terminals ping, and only when more than five minutes have
                    // passed. The same captured time is used for the comparison and the new
                    // timestamp.
                    if (_lastDateTimePing.AddMinutes(5) < curDateTime)
                    {
                        var wrapper = new WebServiceWrapper();
                        wrapper.EasyPing();
                        _lastDateTimePing = curDateTime;
                    }
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("MakeEasyPing - error");
            }

        }
        /// <summary>
        /// Balance forces the next cycle to request the balance. Configuration makes commissions
        /// and agent details download again. Other update types change nothing.
        /// </summary>
        internal void Update(UpdateType updType)
        {
            switch (updType)
            {
                case UpdateType.Balance:
                    _lastDateTimeBalance = DateTime.Now.AddDays(-1);
                    break;
                case UpdateType.Configuration:
                    AgentDetailsIsLoaded = false;
                    CommissionIsLoaded = false;
                    break;
            }
        }
    }
}
