// Заменитель сервера кассы (stubs/WinServer): сервис контрактов WinService.IWinService2 и OpenServices.IOpenService,
// которые WinClient вызывает через WebServiceWrapper и AuthorizationWindow. Каждый вызов проверяет подпись
// AuthData кассира терминала (Security.GetAuthDataSign) и отвечает из данных сервера (ServerData); принятые
// платежи уменьшают баланс агента. Неверная подпись - отказ (FaultException).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Text;
using ClientServer;
using Periphery;
using WinClient.OpenServices;
using WinClient.WinService;

namespace WinServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WinServerService : IWinService2, IOpenService
    {
        private readonly ServerData data;

        public WinServerService(ServerData data)
        {
            this.data = data;
        }

        /// <summary>Кассир терминала по подписи запроса; пароль может быть подписан своим MD5 (GetIsCreditPayTerminal)</summary>
        private ServerData.Terminal Authorize(AuthData auth, bool md5Password = false)
        {
            ServerData.Terminal terminal = auth == null ? null : data.FindTerminal(auth.TerminalID);
            if (terminal == null || terminal.Login != auth.Login
                || auth.Sign != Security.GetAuthDataSign(terminal.Login, md5Password ? Security.Get_MD5(terminal.Password) : terminal.Password, auth.Salt))
                throw new FaultException("Неверные данные авторизации");
            return terminal;
        }

        private static PaymentState StateOf(SafePayment payment, bool valid)
        {
            return valid
                ? new PaymentState { TransactionNumber = payment.TransactionNumber, StateCode = 1000, StateName = "Проведен", ResultCode = "0", ResultCodeName = "OK" }
                : new PaymentState { TransactionNumber = payment.TransactionNumber, StateCode = 1010, StateName = "Не проведен", ResultCode = "4", ResultCodeName = "Неверный номер абонента" };
        }

        /// <summary>
        /// Принимает платежи своего терминала, пока их хватает баланс агента (с овердрафтом) и остаток дневного
        /// лимита (лимит за вычетом сегодняшних проведённых платежей, как его считает касса);
        /// повторно присланный платёж принимается без нового списания. Возвращает номера принятых транзакций.
        /// </summary>
        public long[] SendPayments(SafePayment[] payments, AuthData auth)
        {
            ServerData.Terminal terminal = Authorize(auth);
            List<long> accepted = new List<long>();
            lock (terminal)
            {
                foreach (SafePayment payment in payments ?? new SafePayment[0])
                {
                    if (payment.Terminal_ID != terminal.Id)
                        continue;
                    if (!terminal.Payments.ContainsKey(payment.TransactionNumber))
                    {
                        decimal today = terminal.Payments.Values.Where(p => p.ReceiptDateTime > DateTime.Today && data.IsValidNumber(p.ServiceID, p.AccountNumber)).Sum(p => p.AmountFrom);
                        if (payment.AmountTo > terminal.Balance + terminal.Overdraft || payment.AmountFrom > terminal.DayLimit - today)
                            continue;
                        terminal.Balance -= payment.AmountTo;
                        terminal.Payments[payment.TransactionNumber] = payment;
                        terminal.LastTransaction = Math.Max(terminal.LastTransaction, payment.TransactionNumber);
                        terminal.LastReceipt = Math.Max(terminal.LastReceipt, payment.ReceiptNumber);
                    }
                    accepted.Add(payment.TransactionNumber);
                }
            }
            return accepted.ToArray();
        }

        /// <summary>Состояния принятых платежей: проведён, если номер подходит под правило провайдера, иначе отказан</summary>
        public PaymentState[] GetStates(long[] transactions, AuthData auth)
        {
            ServerData.Terminal terminal = Authorize(auth);
            lock (terminal)
                return (transactions ?? new long[0]).Where(terminal.Payments.ContainsKey).Select(tn => terminal.Payments[tn])
                    .Select(p => StateOf(p, data.IsValidNumber(p.ServiceID, p.AccountNumber))).ToArray();
        }

        /// <summary>Переводы этот сервер не хранит: поиск ничего не находит</summary>
        public string[] FindUnistreamPayments(bool russianResident, string document, string phone, AuthData auth)
        {
            Authorize(auth);
            return new string[0];
        }

        public Dictionary<string, string> GetAgentDetails(AuthData auth)
        {
            Authorize(auth);
            return new Dictionary<string, string>(data.AgentDetails);
        }

        public bool CheckNumber(string service_id, string accountNumber, AuthData auth)
        {
            Authorize(auth);
            return data.IsValidNumber(service_id, accountNumber);
        }

        /// <summary>Комиссии агента: commissions.xml, сжатый так, как его разжимает касса</summary>
        public string GetComissions(AuthData auth)
        {
            Authorize(auth);
            return CompressWrapper.Compress(File.ReadAllText(data.CommissionsPath));
        }

        public string GetAgentBalance(AuthData auth)
        {
            ServerData.Terminal terminal = Authorize(auth);
            lock (terminal)
                return terminal.Balance.ToString(CultureInfo.InvariantCulture);
        }

        public bool IsQiwiPredprocessing(AuthData auth)
        {
            throw new FaultException("IsQiwiPredprocessing касса не вызывает");
        }

        public int GetLastTransactionAndReceiptNumber(out long transaction, out long receipt, AuthData auth)
        {
            throw new FaultException("GetLastTransactionAndReceiptNumber касса не вызывает");
        }

        /// <summary>
        /// Последние номера транзакции и чека терминала. 0 - ответ дан; 1 - неверные данные; 2 - терминал уже
        /// привязан к другому компьютеру (первый ключ машины запоминается).
        /// </summary>
        public int GetLastTransactionAndReceiptNumberWithUniqueKey(out long transaction, out long receipt, AuthDataAdvanced auth)
        {
            transaction = receipt = 0;
            ServerData.Terminal terminal;
            try
            {
                terminal = Authorize(auth);
            }
            catch (FaultException)
            {
                return 1;
            }
            lock (terminal)
            {
                if (terminal.UniqueKey != null && terminal.UniqueKey != auth.UniqueKey)
                    return 2;
                terminal.UniqueKey = auth.UniqueKey;
                transaction = terminal.LastTransaction;
                receipt = terminal.LastReceipt;
                return 0;
            }
        }

        public CustomProviderMF[] GetCustomProvider(AuthData auth)
        {
            Authorize(auth);
            return data.CustomProviders.ToArray();
        }

        /// <summary>Данные чека принятого платежа; платёж не найден или сумма другая - ошибка 1</summary>
        public FiscalContextResult GetFiscalPayment(long terminal_id, long transaction, decimal sum, bool NeedResult, AuthData auth)
        {
            ServerData.Terminal terminal = Authorize(auth);
            SafePayment payment;
            lock (terminal)
                terminal.Payments.TryGetValue(transaction, out payment);
            if (terminal_id != terminal.Id || payment == null || payment.AmountFrom != sum)
                return new FiscalContextResult { Error = 1, ErrorDescription = "Платёж не найден" };
            return new FiscalContextResult
            {
                CheckRequisites = new FiscalContext { SUM = sum, CHECK_NUMBER = payment.ReceiptNumber, DOC_NUMBER = payment.TransactionNumber, DOC_DATE = payment.ReceiptDateTime }
            };
        }

        public string[] GetBanProviders(AuthData auth)
        {
            Authorize(auth);
            return data.Providers.Where(p => p.Banned).Select(p => p.ServiceId).ToArray();
        }

        public decimal GetContactCurrency(AuthData auth)
        {
            Authorize(auth);
            return data.UsdRate;
        }

        public bool OnlineCheckNumber(out string addInfo, string service_id, string accountNumber, AuthData auth)
        {
            Authorize(auth);
            bool valid = data.IsValidNumber(service_id, accountNumber);
            addInfo = valid ? string.Empty : "Номер " + accountNumber + " не обслуживается";
            return valid;
        }

        public bool OnlineCheckNumberWithSum(out string addInfo, string service_id, string accountNumber, decimal userSum, AuthData auth)
        {
            ServerData.Terminal terminal = Authorize(auth);
            if (!OnlineCheckNumber(out addInfo, service_id, accountNumber, auth))
                return false;
            if (userSum <= 0 || userSum > terminal.Balance + terminal.Overdraft)
            {
                addInfo = "Сумма " + userSum + " не может быть принята";
                return false;
            }
            return true;
        }

        /// <summary>Регистрирует кошелёк на номер телефона (десять цифр) один раз</summary>
        public bool RegisterWallet(string phonenumber, AuthData auth)
        {
            Authorize(auth);
            lock (data.Wallets)
                return phonenumber != null && phonenumber.Length == 10 && phonenumber.All(char.IsDigit) && data.Wallets.Add(phonenumber);
        }

        public bool GetIsCreditPayTerminal(AuthData auth)
        {
            return Authorize(auth, true).CreditPay;
        }

        public bool EasyPing(AuthData auth)
        {
            ServerData.Terminal terminal = Authorize(auth);
            terminal.LastPing = DateTime.Now;
            Console.WriteLine("EasyPing " + terminal.Id);
            return true;
        }

        public bool GetCreditPayAgentBalance(out decimal Balance, out decimal Overdraft, AuthData auth)
        {
            ServerData.Terminal terminal = Authorize(auth);
            lock (terminal)
            {
                Balance = terminal.Balance;
                Overdraft = terminal.Overdraft;
            }
            return true;
        }

        public string[] GetServerTopProviders(AuthData auth)
        {
            Authorize(auth);
            return data.Providers.Where(p => p.Top > 0).OrderBy(p => p.Top).Select(p => p.ServiceId).ToArray();
        }

        public bool GetAgentBalanceAndDayLimit(out decimal balance, out decimal dayLimit, AuthData auth)
        {
            ServerData.Terminal terminal = Authorize(auth);
            lock (terminal)
            {
                balance = terminal.Balance;
                dayLimit = terminal.DayLimit;
            }
            return true;
        }

        /// <summary>Перенесённый номер: его новый оператор; не перенесён - false и услуга, выбранная кассиром</summary>
        public bool GetBdpnInfo(out string ServiceId, string accountNumber, string userServiceId)
        {
            if (accountNumber != null && data.Ported.TryGetValue(accountNumber, out ServiceId))
                return true;
            ServiceId = userServiceId;
            return false;
        }

        public DateTime GetServerDateTime()
        {
            Console.WriteLine("GetServerDateTime");
            return DateTime.Now;
        }

        /// <summary>
        /// Сертификат клиента терминала из папки данных. Логин приходит зашифрованным одноразовым ключом, подпись -
        /// Security.GetDigitalSign; сертификат отдаётся под паролем Security.PasswordForPrivateKey(подпись, пароль
        /// кассира), зашифрованный тем же ключом (так, как его расшифровывает касса). Коды: 0 - выдан; 1 - терминал
        /// неизвестен; 2 - неверный логин или подпись; 3 - сертификата для терминала нет.
        /// </summary>
        public byte[] GetClientCertificate(out int result_code, long terminal_id, string sign, string salt, string key, string login)
        {
            ServerData.Terminal terminal = data.FindTerminal(terminal_id);
            if (terminal == null)
            {
                result_code = 1;
                return null;
            }
            string plainLogin;
            try
            {
                plainLogin = Encryptor.DecryptString(login, key);
            }
            catch (Exception)
            {
                plainLogin = null;
            }
            if (plainLogin != terminal.Login || sign != Security.GetDigitalSign(terminal_id, plainLogin, salt))
            {
                result_code = 2;
                return null;
            }
            string path = terminal.Certificate == null ? null : Path.Combine(data.Folder, terminal.Certificate);
            if (path == null || !File.Exists(path))
            {
                result_code = 3;
                return null;
            }
            X509Certificate2 certificate = new X509Certificate2(File.ReadAllBytes(path), terminal.CertificatePassword, X509KeyStorageFlags.Exportable);
            byte[] pkcs12 = certificate.Export(X509ContentType.Pkcs12, Security.PasswordForPrivateKey(sign, terminal.Password));
            result_code = 0;
            return Encoding.Default.GetBytes(Encryptor.EncryptString(Encoding.Default.GetString(pkcs12), key));
        }
    }
}
