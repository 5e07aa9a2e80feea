/*
 * Runs the login screen, where the Button_Click handler or the Enter key in a text box calls
 * Authorize. Authorize first needs both config files to exist and both PersonData and TerminalData
 * to load; if not, it opens AuthorizationWindow instead. It then checks the typed login and
 * password against the stored person data. It installs the root certificate if absent, and
 * requests, decrypts and installs a personal certificate if absent. Errors go to errorLabel and
 * keep this window open, while success opens MainWindow and closes this one.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WinClient.Core;
using WinClient.Core.Exceptions;
using WinClient.WebServices;
using pelranix;
using ClientServer;
using CA;

namespace WinClient.UI
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Authorize();
        }

        private void Authorize()
        {
            string path = System.Environment.CurrentDirectory;
            // Short-circuit order checks both files exist before either LoadData call runs; any
            // failure sends the user to AuthorizationWindow.
            if (!File.Exists(path + "\\config\\person.dat") || !File.Exists(path + "\\config\\terminal.dat") || !PersonData.LoadData() || !TerminalData.LoadData())
            {
                new AuthorizationWindow().Show();
                Close();
                return;
            }
            // Cleared first so the label shows only the outcome of the current attempt.
            errorLabel.Text = string.Empty;
            if (string.IsNullOrEmpty(LoginText.Text))
            {
                errorLabel.Text = "Введите логин персоны";
                return;
            }
            if (string.IsNullOrEmpty(PasswordText.Password))
            {
                errorLabel.Text = "Введите пароль к персоне";
                return;
            }

            // Both values must equal the stored ones exactly; string comparison here is ordinal
            // and case-sensitive.
            if (PersonData.Data.Login != LoginText.Text || PersonData.Data.Password != PasswordText.Password)
            {
                errorLabel.Text = "Введены неправильный логин, пароль персоны";
                return;
            }

            try
            {
                CertificateManager cm = new CertificateManager(PersonData.Data.Terminal_id, PersonData.Data.Password, ClientServer.Country.Russia);
                if (!cm.IsExistsRootCertificate)
                {
                    cm.InstallRoot();
                }
                // Entered only when no personal certificate is installed; otherwise the method
                // goes straight on to MainWindow.
                if (!cm.IsExistsCertificate)
                {
                    int errNum;
                    // Two random passwords go with the request, and privateKeyPassword is later
                    // used to decrypt the response.
                    string openKey = ClientServer.Security.GetRandomBigPassword();
                    string privateKeyPassword = ClientServer.Security.GetRandomBigPassword();

                    WebServiceWrapper ws = new WebServiceWrapper();
                    string pin;
                    byte[] certB = ws.GetX509(out errNum, PersonData.Data.Terminal_id, PersonData.Data.Login,
                        PersonData.Data.Password, openKey, privateKeyPassword, out pin);
                    // A null result means the service returned no certificate; the thrown
                    // exception is caught below and its message, with errNum, is shown in the
                    // label.
                    if (certB == null)
                    {
                        throw new AuthorizationException("Сертификат не получен. Ошибка №" + errNum);
                    }

                    // The bytes become text with Encoding.Default, are decrypted, and go back
                    // through the same encoding to give the PKCS#12 bytes; both steps must use one
                    // encoding.
                    string str32 = Periphery.Encryptor.DecryptString(Encoding.Default.GetString(certB), privateKeyPassword);
                    byte[] pkcs12 = Encoding.Default.GetBytes(str32);

                    // The PKCS#12 password comes from the returned pin and the person password;
                    // PersistKeySet keeps the private key stored after this object is released.
                    X509Certificate2 certificate =
                        new X509Certificate2(
                            pkcs12,
                            ClientServer.Security.PasswordForPrivateKey(pin, PersonData.Data.Password),
                             X509KeyStorageFlags.PersistKeySet);

                    string errorMessage;
                    // An install failure is only logged, so the certificate is still registered
                    // below and login continues.
                    if (!cm.TryInstallCertificate(certificate, out errorMessage))
                    {
                        Logs.AddToProgrammerLog("Не удалось установить сертификат: " + errorMessage);
                    }
                    GlobalApp.SetFirstCert(certificate);
                }
            }
            catch (AuthorizationException cae)
            {
                errorLabel.Text = cae.Message;
                return;
            }
            catch (Exception ex)
            {
                errorLabel.Text = "Неизвестная ошибка. " + ex.Message;
                return;
            }

            var window = new MainWindow();
            window.Show();
            Close();
        }

        private void textBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Authorize();
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
