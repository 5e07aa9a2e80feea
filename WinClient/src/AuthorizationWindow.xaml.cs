/*
 * Signs a user in from this window and, on success, opens the main window. Authorize checks the
 * terminal number, login and password, then runs its steps in order: install the root certificate
 * if it is missing, set the clock from server time, get and install a client certificate, and call
 * the secured service for the last transaction and receipt numbers. The certificate from the third
 * step is used by the fourth. A failure in any step ends up as text in errorLabel. The login
 * button and the Return key both start the same sign-in.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using WinClient.WinService;
using WinClient.WebServices;
using WinClient.Core.Exceptions;
using CA;
using ClientServer;
using pelranix;
using Periphery;
using System.Security.Cryptography.X509Certificates;
using WinClient.Core;
using WinClient.UI;

namespace WinClient
{
    /// <summary>
    /// Interaction logic for AuthorizationWindow.xaml
    /// </summary>
    public partial class AuthorizationWindow : Window
    {
        /// <summary>
        /// Builds the controls from XAML; nothing else happens until the user starts a sign-in.
        /// </summary>
        public AuthorizationWindow()
        {
            InitializeComponent();
        }

        #region AuthorizeUser
        /// <summary>
        /// Each step throws AuthorizationException to stop the sign-in; the outer catch blocks show
        /// the message instead of letting it escape the UI handler.
        /// </summary>
        private void Authorize()
        {
            try
            {
                #region Verification
                if (String.IsNullOrEmpty(TerminalText.Text))
                    throw new AuthorizationException("Введите номер терминала");
                // Only exactly seven characters get past here, so "123456" is rejected while
                // "1234567" continues to the numeric check.
                if (TerminalText.Text.Length != 7)
                    throw new AuthorizationException("Номер терминала неверен");
                long terminal;
                // The length check alone lets through text such as "12a4567", which fails here.
                if (!long.TryParse(TerminalText.Text, out terminal))
                    throw new AuthorizationException("Номер терминала неверен");
                if (String.IsNullOrEmpty(LoginText.Text))
                    throw new AuthorizationException("Введите логин персоны");
                if (String.IsNullOrEmpty(PasswordText.Password))
                    throw new AuthorizationException("Введите пароль к персоне");
                #endregion

                #region Collecting data
                string login = LoginText.Text;
                string password = PasswordText.Password;
                string signMessage;
                string SerialNumber;
                string returnedSerialNumber;
                // The manager is tied to this terminal and password and is used for both root and
                // user certificate installation below.
                CertificateManager certificateManager = new CertificateManager(terminal, password, Country.Russia);
                if (!certificateManager.IsExistsRootCertificate)
                    if (!certificateManager.InstallRoot())
                        throw new AuthorizationException("Не удалось установить корневой сертификат");
                #endregion

                #region GetTickTime
                // Any failure in getting or applying server time is swallowed, so sign-in goes on
                // with the local clock.
                try
                {
                    WebServiceWrapper wrapper = new WebServiceWrapper();
                    DateTime currentTime = wrapper.GetServerDateTime();
                    ServiceFunctions.SetTime(currentTime.ToUniversalTime());
                }
                catch
                {
                }
                #endregion

                #region GetAndInstallUserCertificate
                X509Certificate2 cert = null;
                try
                {
                    // The sign message and serial number are made fresh for each attempt; the
                    // serial number is later the decryption key, and the sign message is saved
                    // with the person's data on success.
                    signMessage = Security.GetRandomBigPassword();
                    SerialNumber = Security.GetRandomBigPassword();

                    WebServiceWrapper wsw = new WebServiceWrapper();
                    int errorCode;
                    // On failure the service returns null and reports the reason through
                    // errorCode, which goes into the message.
                    byte[] certificate = wsw.GetX509(out errorCode, terminal, login, password, signMessage, SerialNumber, out returnedSerialNumber);
                    if (certificate == null)
                        throw new AuthorizationException("Сертификат не получен. Ошибка №" + errorCode.ToString());

                    // The reply is text-encoded: bytes become a string with the system default
                    // encoding, are decrypted with the locally made serial number, and are turned
                    // back into bytes.
                    byte[] buf = Encoding.Default.GetBytes(Encryptor.DecryptString(Encoding.Default.GetString(certificate), SerialNumber));
                    // The private key password comes from the serial number the server returned
                    // plus the user's password; PersistKeySet keeps the key in the key store
                    // rather than only for this object.
                    cert = new X509Certificate2(buf, Security.PasswordForPrivateKey(returnedSerialNumber, password), X509KeyStorageFlags.PersistKeySet);
                    string message;
                    // A failed install is only logged; the certificate is still kept in memory and
                    // used for the secured call.
                    if (!certificateManager.TryInstallCertificate(cert, out message))
                    {
                        Logs.AddToProgrammerLog("Не удалось установить сертификат: " + message);
                    }
                    GlobalApp.SetFirstCert(cert);
                }
                catch (Exception ex)
                {
                    // Every failure in this block is rewrapped, so an AuthorizationException from
                    // above reaches the user with this prefix added.
                    throw new AuthorizationException("Не удалось получить сертификат. " + ex.Message);
                }
                #endregion

                #region SendAuthDataWithCert
                long lastTransactionNumber, lastReceiptNumber;

                // Starts at int.MinValue, which the answer analysis treats as a failed request.
                int res = int.MinValue;

                try
                {
                    string salt = Security.GetRandomBigPassword();
                    // The sign is built from login, password and a fresh salt, so the password
                    // itself is not sent; the unique key is an MD5 of this machine's key with a
                    // fixed suffix.
                    AuthDataAdvanced data = new AuthDataAdvanced
                    {
                        TerminalID = terminal,
                        Login = login,
                        Salt = salt,
                        Sign = Security.GetAuthDataSign(login, password, salt),
                        UniqueKey = Security.Get_MD5(MachineSigner.GetUniqueMachineKey() + "<UNIQUE_KEY_SALT>")
                    };
                    using (WinService.WinService2Client service = new WinService.WinService2Client())
                    {
                        // The server is checked against the root certificate, and the client
                        // proves itself with the certificate obtained above.
                        service.ChannelFactory.Credentials.ServiceCertificate.DefaultCertificate
                                                    = GlobalApp.RootCertificate;
                        service.ChannelFactory.Credentials.ClientCertificate.Certificate = cert;
                        res = service.GetLastTransactionAndReceiptNumberWithUniqueKey
                                    (out lastReceiptNumber, out lastTransactionNumber, data);
                    }
                }
                catch (Exception ex)
                {
                    throw new AuthorizationException("Невозможно выполнить запрос по защищенному каналу. " + ex.Message);
                }
                #endregion

                #region AnalyseAnswer
                // Codes 1 to 3 and int.MinValue have their own messages; only 0 counts as success.
                if (res != 0)
                {
                    if (res == int.MinValue)
                        throw new AuthorizationException("Не удалось выполнить запрос");
                    else if (res == 1)
                        throw new AuthorizationException("Сервер отказал в авторизации - неверные данные");
                    else if (res == 2)
                        throw new AuthorizationException("Сервер отказал в авторизации - персона или терминал привязаны к другому компьютеру");
                    else if (res == 3)
                        throw new AuthorizationException("Сервер отказал в авторизации - неопознанная ошибка на сервере");
                }
                else
                {
                    // Defaults to false; if the CreditPay query fails it is logged and sign-in
                    // still completes.
                    bool IsCreditPayTerminal = false;
                    try
                    {
                        IsCreditPayTerminal = new WebServiceWrapper().IsCreditPayTerminal(terminal, login, Security.Get_MD5(password));
                    }
                    catch (Exception e)
                    {
                        Logs.AddToExceptionLog("Запрос по CreditPay", e);
                        Logs.AddToProgrammerLog("Ошибка запроса по CreditPay");
                    }

                    // Person and terminal data are saved before the main window opens.
                    PersonData.SaveData(login, password, terminal, Security.Get_MD5(password), signMessage);
                    TerminalData.SaveData(terminal, lastReceiptNumber, lastTransactionNumber, 0, 0, "", "", true, login, IsCreditPayTerminal);
                    // This window is hidden, the main window is shown, and only then is this one
                    // closed.
                    this.Hide();
                    MainWindow _window = new MainWindow();
                    _window.Show();
                    Close();
                }
                #endregion
            }
            catch (AuthorizationException ae)
            {
                // Messages from the steps above go to the user as they are.
                errorLabel.Text = ae.Message;
            }
            catch (Exception e)
            {
                // Other exceptions get a generic prefix ahead of their own message.
                errorLabel.Text = "Неизвестная ошибка." + e.Message;
            }
        }
        #endregion
        #region Contols logic
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Authorize();
        }

        /// <summary>
        /// Return in a field starts the same sign-in as the button.
        /// </summary>
        private void textBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Authorize();
            }
        }

        /// <summary>
        /// Closing here skips every sign-in step.
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
    }
}
