/*
 * Decides at startup which first window to open and records every unhandled exception. The
 * constructor first sets the working directory to the executable's folder, because every later
 * path is built from it. If an update manifest is waiting, it hands control to the update
 * satellite. Otherwise it reads the stored person and terminal data and the client settings, then
 * opens the authorization window, the login window or, once a certificate exists, the main window.
 * Two handlers append exception details to Logs\Error.txt; only the dispatcher one marks the
 * exception as handled.
 */
using System;
using System.Reflection;
using System.Windows;
using pelranix;
using System.IO;
using System.Windows.Threading;
using WinClient.UI;
using System.Diagnostics;
using CA;
using WinClient.Helpers;
using WinClient.UI.Controls;
using WinClient.Core.Workers;
using WinClient.Core.Update;
using ClientServer;
using Microsoft.Win32;
using ClientSettings = WinClient.Helpers.ClientSettings;

namespace WinClient
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Passed to Updater and CertificateManager here, and read by CheckUpdatePage through
        /// App.CurrentCountry, so one value selects the country for updates and certificates.
        /// </summary>
        public const Country CurrentCountry=Country.Belarus;
       
        /// <summary>
        /// Stays null if the ClientSettings constructor throws; the startup code then treats null
        /// the same as LoginWindowShow being true.
        /// </summary>
        ClientSettings clientSettings;
        /// <summary>
        /// Set when either data file is missing or either LoadData call returns false, and checked
        /// before any other window choice.
        /// </summary>
        bool authReq;
        public App()
        {
            #region handlers

            // Registered first so that exceptions thrown later in this constructor are logged too.
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            #endregion

            // устанавливаем рабочую директорию
            try
            {
                // Cuts the entry assembly path at its last backslash to get its folder, e.g.
                // "X:\dir\app.exe" becomes "X:\dir". If this fails, the error is ignored and the
                // launch directory stays current.
                Environment.CurrentDirectory = Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf("\\"));
            }
            catch
            { }

            Checker.Check_Directories();

            // если есть обновленные файлы в папке update - запускаем спутник
            if (File.Exists(Environment.CurrentDirectory + "\\Update\\update.xml"))
            {
                Updater updater = new Updater(CurrentCountry);
                // When the satellite starts, the application shuts down and the constructor
                // returns before any window is created; otherwise normal startup goes on.
                if (updater.StartSattelite())
                {
                    Application.Current.Shutdown();
                    return;
                }
            }



            // проверяем наличие локально сохраненного сертификата

            if (!File.Exists(Environment.CurrentDirectory + "\\config\\person.dat") || !File.Exists(Environment.CurrentDirectory + "\\config\\terminal.dat"))
            {
                authReq = true;
            }
            else
            {
                // Both loads run even if the first one fails, and a false result from either one
                // forces authorization.
                bool perRes = PersonData.LoadData();
                bool terRes = TerminalData.LoadData();

                if (!perRes || !terRes)
                {
                    authReq = true;
                }

            }

         



            // A settings load error is logged and not rethrown, so startup continues with
            // clientSettings null.
            try
            {
                clientSettings = new ClientSettings();
            }
            catch (Exception ex)
            {
                Logs.AddMessageToLog("Ошибка при загрузке clientSettings");
                Logs.AddToExceptionLog(ex);
            }

            

            // Missing data leads to authorization, then login settings are checked, then the
            // certificate. Each branch shows exactly one window and returns.
            if (authReq)
            {
                AuthorizationWindow window = new AuthorizationWindow();
                window.Show();
                return;
            }

            if (clientSettings == null || clientSettings.LoginWindowShow)
            {
                LoginWindow loginWindow = new LoginWindow();
                loginWindow.Show();
                return;
            }

            //основная загрузка
            CertificateManager manager = new CertificateManager(PersonData.Data.Terminal_id, PersonData.Data.Password, CurrentCountry);
            // A missing certificate leads to the same authorization window as missing data files.
            if (!manager.IsExistsCertificate)
            {
                AuthorizationWindow window = new AuthorizationWindow();
                window.Show();
                return;
            }

            // The ban-providers worker runs only for credit-pay terminals, and it runs before the
            // main window is created.
            if (TerminalData.Data.IsCreditPayTerminal)
            {
                BanProvidersWorker banProviderWorker = new BanProvidersWorker();
                banProviderWorker.Execute();
            }

            // Reached only when both data files loaded, settings loaded with LoginWindowShow
            // false, and a certificate exists.
            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();
        }

        #region error handling

        /// <summary>
        /// Sets e.Handled to true after the try block, so the exception is suppressed even if
        /// writing the log fails, and the UI thread keeps running.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                if (!Directory.Exists(Environment.CurrentDirectory + "\\Logs"))
                {
                    Directory.CreateDirectory(Environment.CurrentDirectory + "\\Logs");
                }

                FileInfo info = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + @"\Logs\Error.txt");
                TextWriter writer;
                string traceInfo = $"Exception: StackTrace: {e.Exception.StackTrace}";
                string info1 = $"TargetSite: {e.Exception.TargetSite}";
                string info2 = $"Message: {e.Exception.Message}";
                string info3 = $"InnerException: {e.Exception.InnerException}";
                string info4 = $"DateTime: {DateTime.Now.ToString()}";

                // Appends to an existing Error.txt or creates it. Each record is a header line,
                // five detail lines and a blank separator.
                if (info.Exists)
                {
                    writer = info.AppendText();

                }
                else
                {
                    writer = info.CreateText();

                }
                writer.WriteLine("Не фатальное исключение");
                writer.WriteLine(traceInfo);
                writer.WriteLine(info1);
                writer.WriteLine(info2);
                writer.WriteLine(info3);
                writer.WriteLine(info4);
                writer.WriteLine(Environment.NewLine);
                writer.Close();

            }
            catch (Exception)
            {
                //ничего не делаем
            }

            e.Handled = true;
        }

        /// <summary>
        /// Only writes the log entry, because these event args offer no way to mark the exception
        /// as handled.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            try
            {
                if (!Directory.Exists(Environment.CurrentDirectory + "\\Logs"))
                {
                    Directory.CreateDirectory(Environment.CurrentDirectory + "\\Logs");
                }


                FileInfo info = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + @"\Logs\Error.txt");
                TextWriter writer;
                string traceInfo = $"Exception: StackTrace: {ex.StackTrace}";
                string info1 = $"TargetSite: {ex.TargetSite}";
                string info2 = $"Message: {ex.Message}";
                string info3 = $"InnerException: {ex.InnerException}";
                string info4 = $"DateTime: {DateTime.Now.ToString()}";

                if (info.Exists)
                {
                    writer = info.AppendText();

                }
                else
                {
                    writer = info.CreateText();
                }

                // This header tells fatal records apart from the dispatcher handler's non-fatal
                // ones in the same file.
                writer.WriteLine("Фатальное исключение! Crash программы!");

                writer.WriteLine(traceInfo);
                writer.WriteLine(info1);
                writer.WriteLine(info2);
                writer.WriteLine(info3);
                writer.WriteLine(info4);
                writer.WriteLine(Environment.NewLine);
                writer.Close();

  

            }
            catch (Exception)
            {
                
                //ничего не делаем
            }
        }

       

        #endregion

    }
}
