/*
 * Wraps the client's calls to the remote payment service. Most methods go through ExecuteSafe,
 * which opens a certificate-secured WinService2Client for one call, logs any exception and returns
 * the type's default value on failure. Methods with out parameters instead use
 * WinServiceClientDisposable directly, so their exceptions reach the caller. Authenticated calls
 * each get freshly built AuthData with a new random salt and signature. GetServerDateTime and
 * GetX509 use OpenServiceClient without certificates or AuthData.
 */
namespace WinClient.WebServices
{
    using ClientServer;
    using Helpers;
    using pelranix;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using WinClient.Core;
    using WinClient.OpenServices;
    using System.Xml.Serialization;
    using WinService;

    public class WebServiceWrapper
    {
        /// <summary>
        /// Signs with the stored login and password of the current person. A new salt is drawn on
        /// every call, so every request carries its own salt and matching Sign.
        /// </summary>
        private AuthData GetAuthData()
        {
            string salt = Security.GetRandomBigPassword();
            
            AuthData authData = new AuthData
            {
                TerminalID = (PersonData.Data.Terminal_id),
                Login = (PersonData.Data.Login),
                Salt = (salt),
                Sign = (Security.GetAuthDataSign(PersonData.Data.Login, PersonData.Data.Password, salt))
            };

            return authData;
        }

        /// <summary>
        /// Same signing as GetAuthData but with explicit credentials, for calls such as
        /// IsCreditPayTerminal that check a terminal other than the stored one.
        /// </summary>
        private AuthData GetAuthData2(long terminalId, string login, string password)
        {
            string salt = Security.GetRandomBigPassword();

            AuthData authData = new AuthData
            {
                TerminalID = terminalId,
                Login = login,
                Salt = salt,
                Sign = Security.GetAuthDataSign(login, password, salt)
            };

            return authData;
        }

        /// <summary>
        /// Like every ExecuteSafe method, a failed call returns default(T): null here, false for
        /// the bool methods and 0 for GetContactCurrency. So a failure cannot be told apart from a
        /// genuine false or empty answer.
        /// </summary>
        public long[] SendPayments(SafePayment[] payments)
        {
            return ExecuteSafe(proxy => proxy.SendPayments(payments, GetAuthData()));
        }

        public IList<WinService.PaymentState> GetStates(long[] transactions)
        {
            return ExecuteSafe(proxy => proxy.GetStates(transactions, GetAuthData()));
        }

        public IDictionary<string, string> GetAgentDetails()
        {
            return ExecuteSafe(proxy => proxy.GetAgentDetails(GetAuthData()));
        }

        public bool CheckNumber(string serviceID, string accountNumber)
        {
            return ExecuteSafe(proxy => proxy.CheckNumber(serviceID, accountNumber, GetAuthData()));
        }

        public string GetComissions()
        {
            return ExecuteSafe(proxy => proxy.GetComissions(GetAuthData()));
        }

        public string GetAgentBalance()
        {
            return ExecuteSafe(proxy => proxy.GetAgentBalance(GetAuthData()));
        }

        /// <summary>
        /// Not wrapped in ExecuteSafe, so connection or service exceptions propagate to the caller;
        /// the using block closes the client or aborts it through Dispose.
        /// </summary>
        public bool GetAgentBalanceAndDayLimits(out decimal balance, out decimal dayLimit)
        {
            using (WinServiceClientDisposable client = new WinServiceClientDisposable())
            {
                client.ChannelFactory.Credentials.ServiceCertificate.DefaultCertificate = GlobalApp.RootCertificate;
                client.ChannelFactory.Credentials.ClientCertificate.Certificate = GlobalApp.Certificate;

                return client.GetAgentBalanceAndDayLimit(out balance, out dayLimit, GetAuthData());
            }
        }

        /// <summary>
        /// Uses the open service endpoint with no certificates or AuthData.
        /// </summary>
        public DateTime GetServerDateTime()
        {
            using (OpenServiceClient client = new OpenServiceClient())
            {
                return client.GetServerDateTime();
            }
        }

        public byte[] GetX509(out int result_code, long terminal_id, string login, string password, string salt, string key, out string sign)
        {
            using (OpenServiceClient client = new OpenServiceClient())
            {
                // The signature is computed from the plain login before the login is encrypted
                // with key, and only the encrypted login is sent with the request.
                sign = Security.GetDigitalSign(terminal_id, login, salt);
                login = Periphery.Encryptor.EncryptString(login, key);
                return client.GetClientCertificate(out result_code, terminal_id, sign, salt, key, login);
            }
        }

        public IList<CustomProviderMF> GetCustomProviders()
        {
            return ExecuteSafe(proxy => proxy.GetCustomProvider(GetAuthData()));
        }

        public FiscalContextResult GetFiscalPayment(long terminal_id, long transaction, decimal sum)
        {
            return ExecuteSafe(proxy => proxy.GetFiscalPayment(terminal_id, transaction, sum, true, GetAuthData()));
        }

        public string[] GetBanProviders()
        {
            return ExecuteSafe(proxy => proxy.GetBanProviders(GetAuthData()));
        }

        public decimal GetContactCurrency()
        {
            return ExecuteSafe(proxy => proxy.GetContactCurrency(GetAuthData()));
        }


        public string[] FindUnistreamPayments(bool russiaResidence, string document, string phone)
        {
            return ExecuteSafe(proxy => proxy.FindUnistreamPayments(russiaResidence, document, phone, GetAuthData()));
        }

        public bool IsCreditPayTerminal(long terminal, string login, string password)
        {
            // Authenticates with the credentials passed in rather than the stored person data.
            return ExecuteSafe(proxy => proxy.GetIsCreditPayTerminal(GetAuthData2(terminal, login, password)));
        }

        public bool EasyPing()
        {
            return ExecuteSafe(proxy => proxy.EasyPing(GetAuthData()));
        }


        public bool OnlineCheckNumber(string service_id, string accountNumber, out string addInfo)
        {
            using (WinServiceClientDisposable client = new WinServiceClientDisposable())
            {
                client.ChannelFactory.Credentials.ServiceCertificate.DefaultCertificate = GlobalApp.RootCertificate;
                client.ChannelFactory.Credentials.ClientCertificate.Certificate = GlobalApp.Certificate;

                return client.OnlineCheckNumber(out addInfo, service_id, accountNumber, GetAuthData());
            }
        }

        public bool OnlineCheckNumberWithSum(string service_id, string accountNumber, decimal userSum, out string addInfo)
        {
            using (WinServiceClientDisposable client = new WinServiceClientDisposable())
            {
                client.ChannelFactory.Credentials.ServiceCertificate.DefaultCertificate = GlobalApp.RootCertificate;
                client.ChannelFactory.Credentials.ClientCertificate.Certificate = GlobalApp.Certificate;

                return client.OnlineCheckNumberWithSum(out addInfo, service_id, accountNumber, userSum, GetAuthData());
            }
        }

        public bool RegisterValnoRen(string phonenumber)
        {
            return ExecuteSafe(proxy => proxy.RegisterWallet(phonenumber, GetAuthData()));
        }

        public bool GetCreditPayAgentBalance(out decimal Balance, out decimal Overdraft)
        {
            using (WinServiceClientDisposable client = new WinServiceClientDisposable())
            {
                client.ChannelFactory.Credentials.ServiceCertificate.DefaultCertificate = GlobalApp.RootCertificate;
                client.ChannelFactory.Credentials.ClientCertificate.Certificate = GlobalApp.Certificate;

                return client.GetCreditPayAgentBalance(out Balance, out Overdraft, GetAuthData());
            }
        }

        public string[] GetServerTopProviders()
        {
            return ExecuteSafe(proxy => proxy.GetServerTopProviders(GetAuthData()));
        }

        /// <summary>
        /// serviceId starts empty, and no AuthData is sent with this request. Exceptions are not
        /// caught here; CheckBdpn in the mobile payment page catches and logs them.
        /// </summary>
        public bool GetBdpnInfo(string account, string userServiceId, out string serviceId)
        {
            serviceId = string.Empty;

            using (WinServiceClientDisposable client = new WinServiceClientDisposable())
            {
                client.ChannelFactory.Credentials.ServiceCertificate.DefaultCertificate = GlobalApp.RootCertificate;
                client.ChannelFactory.Credentials.ClientCertificate.Certificate = GlobalApp.Certificate;

                return client.GetBdpnInfo(out serviceId, account, userServiceId);
            }
        }

        /// <summary>
        /// Вызывает сервиечный метод обернутый в try/catch
        /// с перехватом всех необходимых исключений
        /// и логированием ошибок
        /// </summary>
        /// <typeparam name="T">Тип результата вызываемого сервисного метода</typeparam>
        /// <param name="serviceFunction">Сервисный метод обернутый в Func</param>
        /// <returns>Результат вызываемого сервисного метода</returns>
        private T ExecuteSafe<T>(Func<WinService2Client, T> serviceFunction)
        {
            // Starting from default(T) makes every caught exception end in that default value
            // being returned.
            T result = default(T);
            WinService2Client client = null;
            try
            {
                client = new WinService2Client();
                client.ChannelFactory.Credentials.ServiceCertificate.DefaultCertificate = GlobalApp.RootCertificate;
                client.ChannelFactory.Credentials.ClientCertificate.Certificate = GlobalApp.Certificate;

                // Certificates are set on the channel factory before Open, for both the service's
                // default certificate and the client certificate.
                client.Open();
                result = serviceFunction(client);
            }
            catch (FaultException ex)
            {
                Logs.AddToExceptionLog("WebServiceWrapper.ExecuteSafe()", ex);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("WebServiceWrapper.ExecuteSafe()", ex);
            }
            finally
            {
                try
                {
                    // A faulted client is left as is. For any other state Close is attempted, and
                    // if Close throws the client is aborted instead.
                    if (client != null && client.State != CommunicationState.Faulted)
                    {
                        client.Close();
                    }
                }
                catch (Exception)
                {
                    client.Abort();
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Makes the generated service client usable in using blocks: Dispose closes it unless it is
    /// faulted and falls back to Abort when Close throws.
    /// </summary>
    public class WinServiceClientDisposable : WinService2Client, IDisposable
    {
        public void Dispose()
        {
            try
            {
                if (State != CommunicationState.Faulted)
                {
                    Close();
                }
            }
            catch (Exception)
            {
                Abort();
            }
        }
    }
}
