/*
 * Base for pages where the customer types an account or phone number for the provider in
 * Application.LastItem. The constructor creates the page once, and Inicialize connects it to the
 * selected item, sets Application.CurrentServiceId and, where the page supports them, attaches a
 * multiform model, autocomplete, validation and client settings. Each entered number is compared
 * with the terminal's secret phone, which opens the authorization dialog and the service window.
 * The dialog also handles the restart, config-deletion and new-encashment requests raised from
 * that window. BeforeNavigateOnNextPage copies the typed number into
 * Application.CurrentAccountNumber for the following pages.
 */
using System.Windows.Controls;
using System.IO;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using pelranix;
using pelranix.Enums;
using pelranix.Incomplete;
using Pages;
using windows;
using System;
using ClientServer;
using MultiForm.Model;
using UI;

namespace Integrator
{
    public abstract class BaseEnterNumberPageType<T> : BasePageType<T>
        , IAutoRefresh
        where T : System.Windows.Controls.Page, IEnterNumberPage, new()
    {
        /// <summary>
        /// The auto-refresh timeout action; each subclass sends the terminal back to its own start
        /// page or sends an event to the state machine.
        /// </summary>
        public abstract void Handle();

        protected BaseEnterNumberPageType(App app)
            : base(app)
        {
            // The new() constraint lets each page type build its own page instance, and later
            // casts to IEnterNumberPage rely on the interface constraint on T.
            Page = new T();
        }
        public override void Inicialize()
        {
            IEnterNumberPage page = (IEnterNumberPage)Page;
            page.SetProvider(Application.LastItem);
            page.onNumberEntered += page_onNumberEntered;

            // A ProviderItem supplies its own service id; any other item, such as a group reached
            // through the mobile entry page, gets the fixed id "MobileGroup".
            if (Application.LastItem is ProviderItem)
            {
                Application.CurrentServiceId = ((ProviderItem)Application.LastItem).Service_Id;
            }
            else
            {
                Application.CurrentServiceId = "MobileGroup";
            }

            // The multiform and client-settings steps are optional: pages that do not implement
            // these interfaces skip them.
            var multiform_page = Page as IEnterNumberMultiFormPage;
            if (multiform_page != null)
            {
                // Validation uses plain assignment, so it replaces any earlier handler, while
                // autocomplete is added with +=.
                multiform_page.onNeedValidation = page_onNeedValidateMultiformField;
                // The form model is chosen by the VisualizationID of the selected item.
                var model = MultiFormFactory.GetModel(Application.LastItem.VisualizationID);
                multiform_page.SetModel(model);
                multiform_page.onNeedAutoComplete += page_onNeedAutoComplete;
            }

            var settings_page = Page as IEnterNumberClientSettingsPage;
            // Settings are passed only once Application.clientsettings has been loaded; before
            // that the page keeps its defaults.
            if (settings_page != null && Application.clientsettings != null)
            {
                settings_page.SetSettings(Application.clientsettings);
            }
        }

        /// <summary>
        /// Событие загрузки страницы ввода номера
        /// </summary>
        public override void DownloadComplete()
        {
            //Проверка доступности подключения фискального сервера
            if (Application.GetCurrentCountry ==  Country.Russia && //Только для РФ
                Application.clientsettings.IntegratorWorkMode == IntegratorWorkMode103.VELRELIN
                && FiscalizationSettingsManager.Instance.IsFiscalServerExists
                && FiscalizationSettingsManager.Instance.Fiscalization.FiscalServer.Mode == FiscalTerminalMode.Knights)
            {
                // The fiscal server check runs only when all four conditions hold: Russia, the
                // VELRELIN work mode, a configured fiscal server, and the Knights mode. The call is
                // asynchronous, so the page does not wait for it.
                Application.CheckFiscalServerIsWorkAsync();
            }
        }

        /// <summary>
        /// Returns true only when a number has been typed and BinVtb24.IsBanned accepts it for the
        /// current service. Application.LastItem must be a ProviderItem, or the cast throws
        /// InvalidCastException.
        /// </summary>
        protected virtual bool BanVtb24()
        {
            var currentServiceId = ((ProviderItem)Application.LastItem).Service_Id;
            var enterNumberPage = (IEnterNumberPage)Page;
            return enterNumberPage != null
                   && !string.IsNullOrEmpty(enterNumberPage.AccountNumber)
                   && BinVtb24.IsBanned(enterNumberPage.AccountNumber, currentServiceId);
        }

        protected virtual void SecretMenuEnter()
        {
            
            var enterNumberPage = (IEnterNumberPage)Page;
            if (enterNumberPage != null)
            {
                // Dashes and parentheses are removed from both sides, so "(999)000-00-00" typed on
                // the page equals a stored "999-000-00-00", since both become "9990000000".
                var number = enterNumberPage.AccountNumber.Replace("-", "").Replace("(", "").Replace(")", "");
                var secret = TerminalData.Data.Secret_phone.Replace("-", "").Replace("(", "").Replace(")", "");
                if (number == secret)
                {
                    // The kiosk window is taken off Topmost so the modal authorization dialog
                    // appears above it; it is put back once the dialog closes.
                    Application.nWin.Topmost = false;
                    AuthorizationWindow authorizationWindow = new AuthorizationWindow();
                    authorizationWindow.ShowDialog();
                    Application.nWin.Topmost = true;
                    if (AuthorizationWindow.AuthSuccess)
                    {
                        string Terminal_id = PersonData.Data.Terminal_id.ToString();

                        Application.nWin.Topmost = false;

                        // The service window gets the shared hardware, encashment and settings
                        // objects from Application; the static flags on MainWindow are read right
                        // after this constructor returns.
                        MainWindowHelper.mainWindow = new MainWindow(Application.EncashmentDal,
                            Application.AgentDetailsDictionary, Application.WalletForMainForm,
                            Application.PrinterForMainForm, Application.DispenserForMainForm,
                            Application.SignalQualityForMainForm, Application.CurrentServerForMainForm, Application.clientsettings,
                            Application.EncashmentCoinDal, Application.MoneyDispenseDAL,
                            Application.WatchDogForMainForm, Application.CoinSolveForMainForm, Application.GetCurrentCountry, Application.PortsDict);

                        // Closing the service window stops the satellite process and disposes the
                        // application, and nothing below runs.
                        if(MainWindow.isClosedButtonPressed)
                        {
                            // отключим спутник при закрытии спутника
                            Application.KillSattelite();
                            Application.Dispose();
                            return;
                        }


                        // Deleting the configuration requires an OK in a confirmation box; Cancel
                        // only clears the flag.
                        if (MainWindow.isDeleteRestartButtonPressed)
                        {
                            DialogResult cffirm = System.Windows.Forms.MessageBox.Show("Вы действительно хотите удалить файл конфигурации и перезапустить программу?",
                                    "Внимание", MessageBoxButtons.OKCancel);

                            if (cffirm == DialogResult.OK)
                            {
                                try
                                {
                                    //удалим файлы person.dat, terminal.dat
                                    bool sendRestart = Application.ReStartClient();

                                    // The files are deleted only after the restart request has
                                    // been sent; when it cannot be sent the configuration stays
                                    // and the failure is logged.
                                    if (sendRestart)
                                    {
                                        // The paths are relative, so they resolve against the
                                        // process working directory.
                                        File.Delete("config\\person.dat");
                                        File.Delete("config\\terminal.dat");

                                        // The modal information window is created with the value
                                        // 60 and keeps the flow here until it closes; the flag is
                                        // then cleared so the next service-menu visit starts
                                        // clean.
                                        var BigInfoWindow = new BigInfoWindow(60);
                                        BigInfoWindow.ShowDialog();
                                        MainWindow.isDeleteRestartButtonPressed = false;
                                        return;
                                    }
                                    else
                                    {
                                        MainWindow.isDeleteRestartButtonPressed = false;
                                        Logs.AddToProgrammerLog("Нет возможности отправить запрос спутнику на перезагрузку.");
                                    }
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                MainWindow.isDeleteRestartButtonPressed = false;
                            }

                        }

                        // Same flow as the configuration deletion above, but only
                        // InternetSettings.xml is removed.
                        if (MainWindow.isDeleteConnectionButtonPressed)
                        {
                            DialogResult cffirm = System.Windows.Forms.MessageBox.Show("Вы действительно хотите удалить файл настроек интернета и перезапустить программу?",
                                    "Внимание", MessageBoxButtons.OKCancel);

                            if (cffirm == DialogResult.OK)
                            {
                                //удалим файл internetsettings.xml
                                try
                                {
                                    bool sendRestart = Application.ReStartClient();
                                    if (sendRestart)
                                    {
                                        File.Delete("config\\InternetSettings.xml");

                                        var BigInfoWindow = new BigInfoWindow(60);
                                        BigInfoWindow.ShowDialog();
                                        MainWindow.isDeleteConnectionButtonPressed = false;
                                        return;
                                    }
                                    else
                                    {
                                        MainWindow.isDeleteConnectionButtonPressed = false;
                                        Logs.AddToProgrammerLog("Нет возможности отправить запрос спутнику на перезагрузку.");
                                    }
                                }
                                catch
                                {
                                }

                            }
                            else
                            {
                                MainWindow.isDeleteConnectionButtonPressed = false;
                            }
                        }

                        // After a person-data check, new encashment records for notes and coins
                        // are created and task 1020 is queued; any error is logged, and the flag
                        // is cleared either way.
                        if (MainWindow.isPersonDataCheched)
                        {
                            try
                            {
                                Application.CreateNewIncassation();
                                Application.CreateNewIncassationCoin();
                                TerminalTask.AddTask(1020L);
                            }
                            catch (Exception ex1)
                            {
                                Logs.AddToExceptionLog(ex1);
                                Logs.AddToProgrammerLog("Ошибка во время создания нового файла инкасации");
                            }

                            MainWindow.isPersonDataCheched = false;
                        }




                    }
                }
            }
        }
        
        /// <summary>
        /// Each entered number is sent to the secret-menu check; subclasses that override this must
        /// call it themselves to keep the service menu reachable.
        /// </summary>
        protected virtual void page_onNumberEntered()
        {
            SecretMenuEnter();
        }

        /// <summary>
        /// Fills AcD.Response with the bank account number that Application finds for the phone in
        /// AcD.Request and the service in AcD.ServiceId.
        /// </summary>
        protected virtual void page_onNeedAutoComplete(AutoCompleteFieldType AcFT, AutoCompleteData AcD)
        {
            AcD.Response = Application.GetBankAccountNumberByPhone(AcD.Request,AcD.ServiceId);
        }
        protected virtual bool page_onNeedValidateMultiformField(ValidationEventArgs args)
        {
            return Application.ValidateMultiformField(args);
        }
        /// <summary>
        /// The base step runs first, then the typed number is stored, so later pages read it from
        /// Application.CurrentAccountNumber.
        /// </summary>
        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            var enterNumberPage = (IEnterNumberPage)Page;
            
            Application.CurrentAccountNumber = enterNumberPage.AccountNumber;

            //для киви кошелка
            if (Application.CurrentInterface == "Plat")
            {

                // For the Plat interface, a number formatted like "(999)000-00-00" passes all
                // three checks: "(" at index 0, ")" at index 4 and length 14. It is stored as
                // "9990000000"; any other shape is stored as typed.
                if (enterNumberPage.AccountNumber.IndexOf("(") == 0
                    && enterNumberPage.AccountNumber.IndexOf(")") == 4
                    && enterNumberPage.AccountNumber.Length == 14)
                {
                    IncompletePaymentWrapper.activeAccountNumber = enterNumberPage.AccountNumber.Replace("(", string.Empty).Replace(")", string.Empty).Replace("-", string.Empty);
                }
                else
                {
                    IncompletePaymentWrapper.activeAccountNumber = enterNumberPage.AccountNumber;
                }
            }
            // When fiscal operations are enabled, leaving the page also checks whether a fiscal
            // receipt can be opened.
            if (Application.DoFiscalOperation)
            {
                Application.CanOpenFiscalCheck();
            }
        }

        /// <summary>
        /// 7 * 60 = 420, seven times the 60 used by the provider and tariff pages.
        /// </summary>
        public int TimeOnPage
        {
            get
            {
                return 7 * 60;
            }
        }



        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
