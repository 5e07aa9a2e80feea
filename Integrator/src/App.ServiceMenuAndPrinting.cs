/*
 * Handles the part of the application object that runs outside payments: startup loading of data
 * stores and config files, the service menu opened from the placeholder screen, startup checks
 * that queue terminal tasks and statuses, background timers, and asynchronous receipt printing.
 * Inicilize_Objects fills shared App fields such as EncashmentDal, EncashmentCoinDal,
 * MoneyDispenseDAL, commission, WebService and UIDataLayerManager, and ShowMenuEventHandler later
 * passes many of them into the MainWindow constructor, so initialization has to run first.
 * BlockForm and ShowMenuEventHandler coordinate through the notWorkWindow field and the Topmost
 * flag of nWin. Large payments are split into several checks by PrintBigPayment and printed on
 * thread-pool threads through delegate BeginInvoke, so callers never wait for the printer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Management;
using Microsoft.Win32;

using devices;
using windows;
using windows.Encashments;
using windows.EncashmentsCoin;
using pelranix;
using pelranix.Enums;
using UpdateSystem;
using File = System.IO.File;
using ClientServer;
using UISlotControl;
using RouterService;
using MusicTerminal;














namespace Integrator
{
    public partial class App : Application, IDisposable
    {
        #region методы Integrator.App

        /// <summary>
        /// Этот метод активируется после нажатия кнопки "закрыть" 
        /// на экран заглушке.
        /// </summary>
        public void ShowMenuEventHandler()
        {
            string termId = PersonData.Data.Terminal_id.ToString();
            // nWin stops being topmost so the service window built next is not hidden behind it.
            this.nWin.Topmost = false;
            
            // The window receives the DAL objects, device wrappers and settings prepared in
            // Inicilize_Objects; the static MainWindow flags checked below are read as soon as
            // this constructor returns, so they reflect whatever the window set by then.
            MainWindowHelper.mainWindow = new MainWindow(
                EncashmentDal,
                AgentDetailsDictionary,
                WalletForMainForm,
                PrinterForMainForm,
                DispenserForMainForm,
                SignalQuality,
                proxyBuilder.Adress,
                clientsettings,
                EncashmentCoinDal,
                this.MoneyDispenseDAL,
                WatchDogForMainForm,
                CoinSolve,
                Country.KZ,
                PortsDict
                );

            // The close button wins over every other flag: KillSattelite runs, the App is disposed
            // and the remaining checks are skipped.
            if (windows.MainWindow.isClosedButtonPressed)
            {
                KillSattelite();
                this.Dispose();
                return;
            }

            // Deleting config\person.dat is done only after an OK in the confirmation box; on
            // Cancel nothing changes. If the delete or ReStartClient throws, the exception is
            // swallowed and execution falls through to the next flag checks.
            if (windows.MainWindow.isDeleteRestartButtonPressed)
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(
                        "Вы действительно хотите удалить файл конфигурации и перезапустить программу?",
                        "Внимание",
                        System.Windows.Forms.MessageBoxButtons.OKCancel);
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        File.Delete(@"config\person.dat");
                        ReStartClient();
                        return;
                    }
                    catch
                    {
                    }
                }

            }

            // Same confirm, delete and restart sequence as above, applied to
            // config\InternetSettings.xml; failures are silently ignored in the same way.
            if (windows.MainWindow.isDeleteConnectionButtonPressed)
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(
                        "Вы действительно хотите удалить файл настроек интернета и перезапустить программу?",
                        "Внимание",
                        System.Windows.Forms.MessageBoxButtons.OKCancel);
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        File.Delete(@"config\InternetSettings.xml");
                        ReStartClient();
                        return;
                    }
                    catch
                    {
                    }
                }
            }

            // When the menu reports that person data was checked, fresh encashment records for
            // notes and coins are created and task 1020 is queued; any failure is only logged.
            if (windows.MainWindow.isPersonDataCheched)
            {
                try
                {
                    CreateNewIncassation();
                    CreateNewIncassationCoin();
                    TerminalTask.AddTask(1020);
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog(ex);
                    Logs.AddToProgrammerLog("Ошибка во время создания нового файла инкасации");
                }

                // The flag is cleared whether or not the records were created, so the same check
                // does not trigger a second creation on the next menu opening.
                windows.MainWindow.isPersonDataCheched = false;
            }
        }

        /// <summary>
        /// Shows (show = true) or removes (show = false) the NotWorkWindow placeholder. The work is
        /// posted to the UI dispatcher with BeginInvoke, so the method can be called from timer or
        /// worker threads and returns before the window actually changes. Repeated calls with the
        /// same argument do nothing because the notWorkWindow null check guards both branches.
        /// </summary>
        void BlockForm(bool show)
        {
            try
            {
                // The outer catch only covers posting to the dispatcher; errors from the window
                // code happen later on the UI thread and are handled by the inner catch.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate()
                {
                    try
                    {
                        if (show)
                        {
                            if (notWorkWindow == null)
                            {
                                // ShowMenuEventHandler is handed to the placeholder as its
                                // callback, which is how the service menu is reached from the
                                // placeholder screen.
                                ShowMenuDelegate ShowMenu = ShowMenuEventHandler;
                                notWorkWindow = new NotWorkWindow(ShowMenu);
                                // nWin gives up topmost so the placeholder can cover it.
                                nWin.Topmost = false;
                                notWorkWindow.Show();
                            }
                        }
                        else
                        {
                            if (notWorkWindow != null)
                            {
                                notWorkWindow.Close();
                                // nWin regains topmost only when the main service form is not
                                // open, so hiding the placeholder does not push the service form
                                // behind nWin.
                                if (!windows.MainWindow.isMainFormShow)
                                {
                                    nWin.Topmost = true;
                                }
                                // Resetting the field lets the next BlockForm(true) create a new
                                // window instead of reusing a closed one.
                                notWorkWindow = null;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logs.AddToExceptionLog(e);
                        Logs.AddToProgrammerLog("private void BlockForm(bool show)");
                    }
                }));
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
                Logs.AddToProgrammerLog("private void BlockForm(bool show) outer");
            }
        }

        /// <summary>
        /// Инициалиализирует существующие объекты.
        /// </summary>
        void Inicilize_Objects()
        {
            // Captured once and used later to build the phone base path.
            string path = Environment.CurrentDirectory;

            

            // The current payment state is reset before any other store is loaded.
            ClearCurrentPayment();    //Очистка параметров текущего платежа
            InitPromotion();



            //Если файла нет, то ошибка.
            #region Инициализация MoneyDispenseDAL
            try
            {
                // If construction fails the error is only logged and MoneyDispenseDAL keeps its
                // previous value, which is still passed to MainWindow later.
                MoneyDispenseDAL = new FillUpMoneyDAL(PersonData.Data.Terminal_id, Country.KZ);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
                Logs.AddToProgrammerLog("Ошибка при загрузке файла данных диспенсера");
            }
            #endregion

            #region Инициализация EncashmentDal

            // Migration of the note encashment base: when an old-format file exists it is loaded
            // with the salt and terminal id, a new EncashmentDAL is built from it and the old file
            // is deleted. If no old file exists or loading fails, a plain EncashmentDAL is created
            // from the terminal id alone. A failed delete is only logged, so the old file is found
            // and loaded again on the next start.
            try
            {
                //Загрузка единого файла инкассаций
                IncassationBaseSingleton _encBase = null;
                if (IncassationBaseSingleton.IsIncassationFileExist())
                {
                    try
                    {
                        _encBase = new IncassationBaseSingleton(PersonData.Data.Salt, PersonData.Data.Terminal_id, Country.KZ);
                    }
                    catch (Exception lex)
                    {
                        Logs.AddToProgrammerLog("Ошибка при загрузке файла инкассации устаревшего типа");
                        Logs.AddToExceptionLog(lex);
                    }
                }
                //Если устаревший тип файла инкассации был загружен, то нужно
                //перенести все данные и удалить файл устаревшего типа
                if (_encBase != null)
                {
                    EncashmentDal = new EncashmentDAL(_encBase, PersonData.Data.Terminal_id, Country.KZ);
                    try
                    {
                        _encBase.DeleteIncassation();
                    }
                    catch
                    {
                        Logs.AddToProgrammerLog("Не удалось удалить файл инкассации устаревшего типа");
                    }
                }
                else
                {
                    EncashmentDal = new EncashmentDAL(PersonData.Data.Terminal_id, Country.KZ);
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
                Logs.AddToProgrammerLog("Ошибка при загрузке базы инкассаций");
            }

            #endregion

            #region Инициализация EncashmentCoinDal

            // Same migration sequence as for the note base, applied to the coin acceptor
            // encashment base and EncashmentCoinDal.
            try
            {
                IncassationCoinBaseSingleton _encBase = null;
                if (IncassationCoinBaseSingleton.IsIncassationFileExist())
                {
                    try
                    {
                        _encBase = new IncassationCoinBaseSingleton(PersonData.Data.Salt, PersonData.Data.Terminal_id, Country.KZ);
                    }
                    catch (Exception lex)
                    {
                        Logs.AddToProgrammerLog("Ошибка при загрузке файла инкассации монетника устаревшего типа");
                        Logs.AddToExceptionLog(lex);
                    }
                }
                //Если устаревший тип файла инкассации был загружен, то нужно
                //перенести все данные и удалить файл устаревшего типа
                if (_encBase != null)
                {
                    EncashmentCoinDal = new EncashmentCoinDAL(_encBase, PersonData.Data.Terminal_id, Country.KZ);
                    try
                    {
                        _encBase.DeleteIncassation();
                    }
                    catch
                    {
                        Logs.AddToProgrammerLog("Не удалось удалить файл инкассации монетника устаревшего типа");
                    }
                }
                else
                {
                    EncashmentCoinDal = new EncashmentCoinDAL(PersonData.Data.Terminal_id, Country.KZ);
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
                Logs.AddToProgrammerLog("Ошибка при загрузке базы инкассаций монетника");
            }

            #endregion

            #region Инициализация customProvidersList
            // Custom providers are loaded only when config\customProviders.xml exists; otherwise
            // customProvidersList keeps its previous value, and the UI data layer block below
            // checks it for null. All errors here are ignored.
            try
            {
                if (File.Exists(Environment.CurrentDirectory + "\\config\\customProviders.xml"))
                {
                    customProvidersList = CustomProviderClientManager.LoadCustomProviders();
                }
            }
            catch
            {
            }
            #endregion

            #region Инициализация comission

            // The whole commission.xml text is handed to the Commission constructor. A missing
            // file throws ApplicationException on purpose so it reaches the same fallback as a
            // parse error: task 25 is queued and an empty "<commissions></commissions>" set is
            // used, so commission is always assigned after this block.
            try
            {
                if (File.Exists(Environment.CurrentDirectory + "\\config\\commission.xml"))
                {
                    StreamReader sw = null; 
                    try
                    {
                        sw = new StreamReader(Environment.CurrentDirectory + "\\config\\commission.xml");
                        String temp = sw.ReadToEnd();
                        commission = new Comissions.Commission(temp);
                    }
                    finally
                    {
                        sw.Close();
                    }
                }
                else
                {
                    throw new ApplicationException();
                }
            }
            catch (Exception)
            {
                TerminalTask.AddTask(25);

                commission = new Comissions.Commission("<commissions></commissions>");
            }

            #endregion

            #region Инициализация proxyBuilder

            // The web service wrapper built next uses these two objects. If construction fails,
            // the exception and up to three levels of inner exceptions are logged and the fields
            // keep whatever they held before.
            try
            {
                proxyBuilder = new ProxyBuilder();
                proxyDestroyer = new ProxyDestroyer();
            }
            catch (Exception e)
            {
                Logs.AddToProgrammerLog("Фатальная ошибка при создании ProxyBuilder()");
                Logs.AddToExceptionLog(e);
                if (e.InnerException != null)
                {
                    Logs.AddToExceptionLog(e.InnerException);
                    if (e.InnerException.InnerException != null)
                    {
                        Logs.AddToExceptionLog(e.InnerException.InnerException);
                        if (e.InnerException.InnerException.InnerException != null)
                        {
                            Logs.AddToExceptionLog(e.InnerException.InnerException.InnerException);
                        }
                    }
                }
            }

            #endregion

            #region WebService

            try
            {
                // The wrapper is created for the Services endpoint type, and its server-answer and
                // balance events are routed to the App handlers.
                WebService = new WebServiceWrapper(proxyBuilder, proxyDestroyer, software_version, EndPointsType.Services);
                WebService.onServerAnswerReturned += new Action<int>(WebService_onServerAnswerReturned);
                WebService.onServerGetBalance += new Action<decimal, decimal>(WebService_onServerGetBalance);
            }
            catch (Exception)
            {
                Logs.AddToProgrammerLog("Фатальная ошибка при создании WebServiceWrapper");
            }
            #endregion
            #region ConfigurationManager

            try
            {
                UpdateSystem.Configuration conf = new UpdateSystem.Configuration();
                SignatureConfiguration cfg = conf.GetConfiguration();

                // uConfig is replaced only when a configuration was actually read; a null result
                // keeps the previous value.
                if (cfg != null) uConfig = cfg;
            }
            catch (Exception)
            {
                Logs.AddToProgrammerLog("Фатальная ошибка  conf.GetConfiguration();");
            }

            #endregion

            #region UIDataLayerManger

            try
            {
                // The UI data layer is built for the "MyProfile" profile with the Orange theme,
                // gets the custom providers, the menu rating sort order and provider-list online
                // checking. Any exception in this block is swallowed, which can leave
                // UIDataLayerManager unset for the ban-list block below.
                UIDataLayerManagerBuilder _uiDataLayerBuilder = new UIDataLayerManagerBuilder("MyProfile", Theme.Orange);

                UIDataLayerManager = _uiDataLayerBuilder.Get_UIDataLayerManager(customProvidersList, Country.KZ, false);
                UIDataLayerManager.SetCustomSort(MenuRatingService.GetItems());

                UIDataLayerManager.SetOnlineCheckMode(OnlineCheckNumberModeManger.ProviderList);

                // Only custom providers with more than one field and a ServiceID the data layer
                // already knows are registered with MultiFormFactory; for example, a three-field
                // provider whose ServiceID returns null from GetProviderByServiceId is skipped.
                if (customProvidersList != null)
                {
                    ProviderItem dt = null;
                    foreach (var item in customProvidersList)
                    {
                        //добавляем в расширенный список только множественные поля
                        if (item.ListField.Count > 1)
                        {
                            dt = UIDataLayerManager.GetProviderByServiceId(item.ServiceID);
                            if (dt != null)
                            {
                                MultiFormFactory.AddCustomProviderMF(item);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            #endregion

            try
            {
                topProviderManager = new TopProvidersManager(Country.KZ);
            }
            catch (Exception)
            {
            }


            #region Добавление заданий в финальную очередь заданий

            try
            {
                // Compares the local UTC offset now with the offset one day earlier; they differ
                // only if a clock change happened within the last day. For example, an offset of
                // +6 hours now and +5 hours yesterday queues task 80.
                DateTime d1 = DateTime.Now;
                DateTime d2 = d1.AddDays(-1);

                if (d1.Subtract(d1.ToUniversalTime()) != d2.Subtract(d2.ToUniversalTime()))
                {
                    TerminalTask.AddTask(80);
                }
            }
            catch (Exception)
            {

            }

            try
            {
                // If the phone base at config\phones.xml cannot be loaded, task 55 is queued
                // instead.
                Phonenumbers = new PhoneBase(path + @"\config\phones.xml");
            }
            catch (Exception)
            {
                TerminalTask.AddTask(55);
            }

            

            try
            {
                // Removes week-old log files; a failure is logged and startup continues.
                ClearLogs();
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("чистка логов");
                Logs.AddToExceptionLog(ex);
            }

            #region Заполнение словаря с реквизитами

            try
            {
                // Task 1020 is queued only when the agent details loaded without an exception;
                // PrintBigPayment later reads keys such as Performer and Address from this
                // dictionary.
                loadAgentDetailsDictionary();
                TerminalTask.AddTask(1020);
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("реквизиты");
                Logs.AddToExceptionLog(ex);
            }

            #endregion

            #region Загрузка города терминала

            try
            {

                TerminalTask.AddTask(1220);

            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("город терминала");
                Logs.AddToExceptionLog(ex);
            }
            #endregion

            try
            {
                TerminalTask.AddTask(81);
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Связь терминала");
                Logs.AddToExceptionLog(ex);
            }

            #region Загрузка запрещенных провайдеров

            try
            {
                // Task 1025 is queued before the file check, so it is queued even when
                // banproviders.xml is missing.
                TerminalTask.AddTask(1025);

                if (File.Exists(Environment.CurrentDirectory + "\\config\\banproviders.xml"))
                {
                    // After loading, two flags are set from the presence of ids "1002" and "5999",
                    // and the whole list is passed to the UI data layer as disabled providers.
                    loadBanProviders();
                    slotLotoIsBan = banproviders.Contains("1002");
                    LorraRelIsBan = banproviders.Contains("5999");
                    UIDataLayerManager.UpdateDisableProviderList(banproviders.ToArray());
                    
                    Logs.AddMessageToLog("Запрещенные провайдеры были установлены");
                }
                else
                {
                    // A missing file is turned into an exception so it shares the silent catch
                    // below; the two ban flags then keep their previous values.
                    throw new ApplicationException();
                }
            }
            catch (Exception)
            {
                // Пропускается, поэтому, что неизвестно,
                // что будет после загрузки данных о провайдерах
            }

            #endregion

            #region Заполнение текстов третьей кнопки
            try
            {
                // Nothing happens when the saved third-button setting is None. For
                // ANNA_PravobrezhneOneProvider the global button type changes only if the template
                // exists and loads with a non-null provider list and a non-empty name; a missing
                // template queues task 1016, and an incomplete one leaves settings unchanged
                // without queuing a task. Any other type is applied directly.
                if (clientsettings.ThirdButtonCurrent != (int)ThirdButtonType.None)
                {
                    ThirdButtonType firstCurrent = (ThirdButtonType)clientsettings.ThirdButtonCurrent;

                    if (firstCurrent == ThirdButtonType.ANNA_PravobrezhneOneProvider)
                    {
                        if (pelranix.ThirdButtonTemplate.ThirdButtonTemplateManager.Instance.IsTemplateExists)
                        {
                            pelranix.ThirdButtonTemplate.ThirdButtonTemplateManager.Instance.LoadTemplate();
                            if (pelranix.ThirdButtonTemplate.ThirdButtonTemplateManager.Instance.Template.Providers != null &&
                                !String.IsNullOrEmpty(pelranix.ThirdButtonTemplate.ThirdButtonTemplateManager.Instance.Template.Name))
                            {
                                Logs.AddToProgrammerLog("Шаблон третьей кнопки успешно загружен");
                                IntegratorGlobalSettings.ButtonType = firstCurrent;
                                IntegratorGlobalSettings.ThirdButtonIsChanged = true;
                            }
                        }
                        else
                        {
                            TerminalTask.AddTask(1016);
                        }
                    }
                    else
                    {
                        IntegratorGlobalSettings.ButtonType = firstCurrent;
                        IntegratorGlobalSettings.ThirdButtonIsChanged = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Шаблон третьей кнопки загружен некорректно!");
                Logs.AddToExceptionLog(ex);
            }
            #endregion

            #region Заполнение списка проблемных провайдеров





            try
            {
                // The provider troubles list is loaded when its source file exists; otherwise task
                // 1140 is queued. Errors are ignored.
                if (ProviderTroublesManager.Instance.IsExistsSourceFile)
                {
                    ProviderTroublesManager.Instance.loadProviderTroublesList();

                }
                else
                {
                    TerminalTask.AddTask(1140);
                }





            }
            catch
            {
            }



            #endregion

            #region Заполнение списков Черный и Белых номеров
            try
            {
                BlackAndWhiteLists.Init();
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Загрузка черного и белого списка");
                Logs.AddToExceptionLog(ex);
            }
            #endregion

            #region Проверяем наличие необходимости копирования баннеров из Temp в Content
            // The flag is cleared before copying, so the copy is attempted only once. The banner
            // folder is emptied first and Temp is cleared only when CopyFiles reports success, so
            // a failed copy keeps its source files. This block has no try, so an exception here
            // leaves Inicilize_Objects and skips every later step.
            if (clientsettings.RequaredAdvCopy)
            {
                clientsettings.RequaredAdvCopy = false;

                FileManager.ClearDirectory(Environment.CurrentDirectory + "/Content/Banners/");
                if (FileManager.CopyFiles(Environment.CurrentDirectory + "/Temp/", Environment.CurrentDirectory + "/Content/Banners/"))
                {
                    FileManager.ClearDirectory(Environment.CurrentDirectory + "/Temp/");
                }
            }
            #endregion

            #region Инициализация AdvertisingBuilder

            // Created outside any try, so a failure here also ends initialization early.
            AdvertisingBuilder = new AdvertisingBuilder(); 

            #endregion

            #region Инициализация конфигурации СМС сообщений
            try
            {
                // A null result from SMSConfig.Load is not treated as an error; it is only logged
                // as not loaded.
                smsSettings = SMSConfig.Load();
                
                if (smsSettings != null)
                {
                    Logs.AddMessageToLog("Параметры смс настроек были загружены");
                }
                else
                {
                    Logs.AddMessageToLog("Параметры смс настроек НЕ были загружены");
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Не удалось инициализировать настойки смс оповещения.");
                Logs.AddToExceptionLog(ex);
            } 
            #endregion

            #region Проверяем наличие статистики кликов по рекламным банерам для отправки
            try
            {
                // When click statistics are waiting, task 1150 is queued to send them; errors are
                // ignored.
                if (pelranix.Advertising.AdvertisingStatistic.NeedToSend())
                {
                    TerminalTask.AddTask(1150);
                    Logs.AddMessageToLog("Дали задание на отправку статистики кликов по рекламным банерам");
                }
            }
            catch
            {
            } 
            #endregion

            #region Инициализация фискализации
            // Fiscal setup runs only when GetCurrentCountry is KZ.
            if (GetCurrentCountry == Country.KZ)
            {
                #region Инициализация фискализации - Виртуальной Эклз

                try
                {
                    // In VirtualeKLZ mode both the fiscalization settings and the virtual file
                    // must exist, and status 401 is added only when VirtualEklz.Context is
                    // non-null. A missing file is logged only when LegalSupport is off.
                    if (clientsettings.IntegratorWorkMode == IntegratorWorkMode103.VirtualeKLZ)
                    {
                        if (FiscalizationSettingsManager.Instance.IsVeklzExists && VirtualEklz.IsExistVeklz)
                        {
                            if (VirtualEklz.Context != null)
                            {
                                Logs.AddToProgrammerLog("Файл виртуальной эклз найден и успешно загружен");
                                TerminalStatus.AddStatus(401);
                            }
                        }
                        else
                        {
                            if (!clientsettings.LegalSupport)
                            {
                                Logs.AddToProgrammerLog("Файл виртуальной эклз не найден");
                            }
                        }
                    }
                    else if (clientsettings.IntegratorWorkMode == IntegratorWorkMode103.FiscalServer)
                    {
                        // In FiscalServer mode status 402 is added when the fiscal server settings
                        // exist; otherwise the absence is only logged.
                        if (FiscalizationSettingsManager.Instance.IsFiscalServerExists)
                        {
                            Logs.AddMessageToLog("Загружены параметры фискализации - фискальный сервер");
                            Logs.AddToProgrammerLog("Загружены параметры фискализации - фискальный сервер");
                            TerminalStatus.AddStatus(402);
                        }
                        else
                        {
                            Logs.AddMessageToLog("Параметры фискализации - фискальный сервер не загружены");
                            Logs.AddToProgrammerLog("Параметры фискализации - фискальный сервер не загружены");
                        }
                    }

                }
                catch (Exception ex)
                {
                    Logs.AddToProgrammerLog("Ошибка загрузки данных в виртуальной эклз");
                    Logs.AddToExceptionLog("Ошибка загрузки данных в виртуальной эклз", ex);
                }

                #endregion

                #region Инициализация фискализации - загрузка шаблона фискального чека

                try
                {
                    // The receipt template is loaded for either fiscal mode when its file exists;
                    // a null result from LoadTemplate is logged and leaves fiscalization null.
                    if (clientsettings.IntegratorWorkMode == IntegratorWorkMode103.VirtualeKLZ ||
                        clientsettings.IntegratorWorkMode == IntegratorWorkMode103.FiscalServer)
                    {
                        if (pelranix.Fiscal.FiscalTemplateLoader.IsTemplateExists)
                        {
                            pelranix.Fiscal.FiscalTemplateLoader FiscalLoader = new pelranix.Fiscal.FiscalTemplateLoader();
                            fiscalization = FiscalLoader.LoadTemplate();
                            if (fiscalization != null)
                            {
                                Logs.AddToProgrammerLog("Шаблон фискального чека успешно загружен");
                            }
                            else
                            {
                                Logs.AddToProgrammerLog("Шаблон фискального чека загружен некорректно!");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logs.AddToProgrammerLog("Ошибка загрузки шаблона фискального чека");
                    Logs.AddToExceptionLog("Ошибка загрузки шаблона фискального чека", ex);
                }

                #endregion
            }
            #endregion

            // Runs last, after all stores and settings above have been set up.
            CheckIncompletePayment();
            
            #endregion
        }

        /// <summary>
        /// Recovers a payment left unfinished by a previous run: when one is saved, its account and
        /// sum are logged, it is added to the payment base with the same sum as both amounts and
        /// the "Незавершенный платеж" label, and the saved record is cleared. If AddPaymentToDB
        /// throws, ClearActivePayment is not reached and the payment is found again on the next
        /// start.
        /// </summary>
        private void CheckIncompletePayment()
        {
            try
            {
                if (pelranix.Incomplete.IncompletePaymentWrapper.ActivePaymentIsExists)
                {
                    Logs.AddMessageToLog(String.Format("Внимание! Найден незавершенный платеж на номер {0}, сумма {1}",
                        pelranix.Incomplete.IncompletePaymentWrapper.activePayment.AccountNumber,
                        pelranix.Incomplete.IncompletePaymentWrapper.activePayment.Summ));

                    Logs.AddMessageToLog("Добавляем незавершенный платеж в платежную базу");

                    // TerminalData.Data.Increment is called once before and once after the payment
                    // is added.
                    TerminalData.Data.Increment();
                    AddPaymentToDB(
                        pelranix.Incomplete.IncompletePaymentWrapper.activePayment.ServiceId,
                        pelranix.Incomplete.IncompletePaymentWrapper.activePayment.AccountNumber,
                        pelranix.Incomplete.IncompletePaymentWrapper.activePayment.Summ,
                        pelranix.Incomplete.IncompletePaymentWrapper.activePayment.Summ,
                        "Незавершенный платеж");

                    TerminalData.Data.Increment();

                    // Clearing after the insert keeps the same payment from being added twice on
                    // later starts.
                    pelranix.Incomplete.IncompletePaymentWrapper.ClearActivePayment();

                    Logs.AddMessageToLog("Незавершенный платеж добавлен в платежную базу");
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("CheckIncompletePayment()");
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// Здесь добавляются необходимые задания и статусы
        /// по данным терминала и настройкам клиента.
        /// </summary>
        public void Analize()
        {
            try
            {
                // An unauthenticated terminal gets task 1003 and status 1000.
                if (!TerminalData.Data.Was_auth)
                {
                    Logs.AddMessageToLog("Терминал нуждается в аутентификации");
                    TerminalTask.AddTask(1003);
                    TerminalStatus.AddStatus(1000);

                }
                
                // During the 3 o'clock hour task 35 is queued on a thread-pool thread after a
                // random delay of 0 to 59 minutes (see AddTask35); at any other hour it is queued
                // immediately.
                if (DateTime.Now.Hour == 3)
                {
                    Action addTask35 = this.AddTask35;
                    addTask35.BeginInvoke(null, null);
                }
                else
                {
                    TerminalTask.AddTask(35);
                }
                // These tasks are queued on every call regardless of terminal state.
                TerminalTask.AddTask(80);
                TerminalTask.AddTask(1015);
                TerminalTask.AddTask(1200);
                TerminalTask.AddTask(1260);
                TerminalTask.AddTask(1310);

                // Balance status 100 is checked only when account or overdraft is non-zero.
                // Example: Account 1500 and Overdraft 600 give 900, which is below 1000, so status
                // 100 is added; with both at 0 the check is skipped.
                if (TerminalData.Data.Account != 0 || TerminalData.Data.Overdraft != 0)
                {
                    if ((TerminalData.Data.Account - TerminalData.Data.Overdraft) < 1000)
                    {
                        TerminalStatus.AddStatus(100);
                    }
                }
                #region Проверяем, подключено ли больше одного монитора

                try
                {
                    // Status 65 is added once when more than one screen is attached; the InStatus
                    // check prevents duplicates.
                    if (System.Windows.Forms.Screen.AllScreens != null && System.Windows.Forms.Screen.AllScreens.Length  > 1)
                    {
                        if (!TerminalStatus.InStatus(65))
                        {
                            TerminalStatus.AddStatus(65);
                        }
                    }

                }
                catch
                {
                }

                #endregion

                #region Проверяем активны ли внутренние акции и включен ли режим "Лучший тариф"
                try
                {
                    // Status 300 marks a non-zero payment action setting and status 301 marks best
                    // tariff mode; errors are ignored.
                    if (clientsettings.NPaymentAction != 0)
                    {
                        TerminalStatus.AddStatus(300);
                    }

                    if (clientsettings.BestTariffIsOn)
                    {
                        TerminalStatus.AddStatus(301);
                    }
                }
                catch
                {
                }
                #endregion

                #region Проверяем ФЗ РК
                // Status 410 is added when LegalSupport is on.
                if (clientsettings.LegalSupport)
                {
                    TerminalStatus.AddStatus(410);
                }
                #endregion

                ResetComputerCountAnalize();

                SetQiwiPredprocessingVisibility(clientsettings.QiwiPredprocessing);
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("public void Analize()");
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// Counts how many times the computer booted today. Boot time is now minus
        /// Environment.TickCount milliseconds, and LastReset stores the boot time of the previous
        /// counted start. An application restart without a reboot yields nearly the same boot time,
        /// so the two-minute check makes it return without counting.
        /// </summary>
        private void ResetComputerCountAnalize()
        {
            try
            {
                TimeSpan loadingSpan = TimeSpan.FromMilliseconds(Environment.TickCount);
                DateTime loadDateTime = DateTime.Now.Subtract(loadingSpan);
                DateTime lastReset = clientsettings.LastReset;

                TimeSpan deltaSpan = TimeSpan.Zero;

                // The absolute difference is taken, so a stored LastReset slightly later than the
                // computed boot time is also treated as the same boot.
                if (loadDateTime >= lastReset)
                {
                    deltaSpan = loadDateTime.Subtract(lastReset);
                }
                else
                {
                    deltaSpan = lastReset.Subtract(loadDateTime);
                }

                if (deltaSpan <= TimeSpan.FromMinutes(2))
                {
                    return; // не изменяем данные, потому что перезагрузка кратковременная и вызвана была, по всей видимости, ручным запуском
                    // также это поможет исключить перезаписывание даты последней перезагрузки
                }

                // A boot today increments the count when the previous counted boot was also today
                // and starts at 1 otherwise; a boot on an earlier day sets it to 0. Example: boots
                // at 08:00 and 12:00 give 1 and then 2, and a third boot at 15:00 gives 3 and adds
                // status 220.
                if (DateTime.Today.Year == loadDateTime.Year &&
                    DateTime.Today.Month == loadDateTime.Month &&
                    DateTime.Today.Day == loadDateTime.Day)
                {
                    if (DateTime.Today.Year == lastReset.Year &&
                        DateTime.Today.Month == lastReset.Month &&
                        DateTime.Today.Day == lastReset.Day)
                    {
                        clientsettings.ResetCountToday += 1;
                    }
                    else
                    {
                        clientsettings.ResetCountToday = 1;
                    }
                }
                else
                {
                    clientsettings.ResetCountToday = 0;
                }

                // Saving the boot time is what makes later application starts in the same boot
                // fall inside the two-minute window.
                clientsettings.LastReset = loadDateTime;

                // Status 220 is added once when the count reaches 3 or more.
                if (clientsettings.ResetCountToday >= 3 && !TerminalStatus.InStatus(220))
                {
                    TerminalStatus.AddStatus(220);
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("ResetComputerCountAnalize()");
                Logs.AddToExceptionLog(ex);

            }
        }

        /// <summary>
        /// Called through BeginInvoke from Analize, so it runs on a thread-pool thread. That thread
        /// is lowered to lowest priority and sleeps a random 0 to 59 minutes (Random.Next excludes
        /// the upper bound) before queuing task 35; errors are only logged.
        /// </summary>
        private void AddTask35()
        {
            try
            {
                Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Lowest;

                Random r = new Random();
                int rndNum = r.Next(0, 60);
                Thread.Sleep(TimeSpan.FromMinutes(rndNum));

                TerminalTask.AddTask(35);
            }
            catch
            {
                Logs.AddToProgrammerLog("AddTask35()");
            }
        }
        /// <summary>
        /// Здесь создаются фоновые потоки и запускается 
        /// потоково-безопасный таймер.
        /// </summary>
        void Create_Threads()
        {
            

            // Two System.Threading timers run their callbacks on thread-pool threads with null
            // state: the modem listener first fires after 10 seconds and the server-connect
            // callback after 300 seconds (5 minutes), and both repeat every 60 seconds. Keeping
            // them in fields keeps them referenced for the life of the App.
            TCBModem = new TimerCallback(ModemListenerMethod2);
            TCBConnectForSending = new TimerCallback(ServerConnectForSending);

            ModemListenTimer =
              new System.Threading.Timer(TCBModem, null, 10000, 60000);

            ServerConnectForSendingTimer =
              new System.Threading.Timer(TCBConnectForSending, null, 300000, 60000);

        }

        #region Asynk wrappers

        /// <summary>
        /// Lowers the calling thread's priority only when it is not already Lowest; failures are
        /// logged and otherwise ignored.
        /// </summary>
        private void SetLowPriorityForCurrentThread()
        {
            try
            {
                if (Thread.CurrentThread.Priority != System.Threading.ThreadPriority.Lowest)
                {
                    Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Lowest;
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("Ошибка при понижении приоритета текущего потока");
            }
        }

        /// <summary>
        /// Writes the message to the log on a thread-pool thread through delegate BeginInvoke so
        /// the caller is not blocked; errors are ignored.
        /// </summary>
        private void AsyncCall(string arg)
        {
            try
            {
                MyEventHandlerStringArg del = new MyEventHandlerStringArg(Logs.AddMessageToLog);
                del.BeginInvoke(arg, null, null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Prints only when PrinterForMainForm is a CustomVKP80_TM; any other printer type, or
        /// null, prints nothing and leaves the counter unchanged. The counter is incremented once
        /// printing is scheduled, before it finishes, so it also counts prints that later fail.
        /// </summary>
        internal void AsyncPrint_TM(string sHeader1, string sHeader2, string sFootter, Dictionary<string, string> details)
        {
            try
            {
                if (PrinterForMainForm != null)
                {
                    CustomVKP80_TM printer = PrinterForMainForm as CustomVKP80_TM;
                    if (printer != null)
                    {
                        Action<string, string, string, Dictionary<string, string>> del = printer.Print_TM;
                        del.BeginInvoke(sHeader1, sHeader2, sFootter, details, null, null);
                        CheckCounterBase.Increment();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the receipt on a thread-pool thread through MakeCashReceipt54FZ and increments
        /// the check counter once the call is scheduled; scheduling errors are logged.
        /// </summary>
        internal void AsyncFiscalOnline54Print(List<Common.Cashregisters.CalculationSubject> subjects, String text)
        {
            try
            {
                Action<List<Common.Cashregisters.CalculationSubject>, string> del = MakeCashReceipt54FZ;
                del.BeginInvoke(subjects, text, null, null);
                CheckCounterBase.Increment();
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
            }
        }

        #endregion

        /// <summary>
        /// Splits a payment into MaxPaymentSum-sized checks plus one for the remainder. All checks
        /// share the same transaction and receipt numbers and timestamp, and printing is scheduled
        /// on a thread-pool thread without waiting.
        /// </summary>
        internal void PrintBigPayment(long last_transaction, long last_receipt, decimal amount_from, decimal amount_to, string account_number, string service_name, bool IsFiscal)
        {
            DateTime payDatetime = DateTime.Now;

            // amount_from is truncated to int before integer division. Example: MaxPaymentSum
            // 15000 and amount_from 40000 give div = 2.
            int div = (int)amount_from / MaxPaymentSum; //получаем количество чеков

            // Continuing the example, remains = 40000 - 15000 * 2 = 10000.
            decimal remains = amount_from - MaxPaymentSum * div; //получаем остаток чека
            // Amount credited per full check: with amount_to 39000, msumm = (39000 - 10000) / 2 =
            // 14500, so each full check shows 15000 received and 14500 credited.
            decimal msumm = (amount_to - remains) / div;

            string txt1 = String.Empty;
            string txt2 = String.Empty;

            try
            {
                // Performer, Performer_TYN, Owner_Phone, Address and AddCheckText must be present
                // in AgentDetailsDictionary, while SupportPhone falls back to an empty string. If
                // building a text throws, both texts can stay empty and printing is still
                // scheduled.
                txt1 = pelranix.ChecksAndText.GetCheckText(last_transaction.ToString(), last_receipt.ToString(), payDatetime, MaxPaymentSum, msumm, account_number, PersonData.Data.Terminal_id.ToString(),
                    service_name,
                    AgentDetailsDictionary["Performer"],
                    AgentDetailsDictionary["Performer_TYN"],
                    AgentDetailsDictionary["Owner_Phone"],
                    AgentDetailsDictionary["Address"],
                    AgentDetailsDictionary["AddCheckText"], clientsettings.ShortCheck, clientsettings.LongCheck, Country.KZ, clientsettings.PrintEmptyLine, clientsettings.CurrentInterfaceTheme, 1, AgentDetailsDictionary.ContainsKey("SupportPhone") ? AgentDetailsDictionary["SupportPhone"] : String.Empty, null, "Default", "Default", false, String.Empty, false);
                // The remainder check shows remains as both the received and the credited amount,
                // and it is built only when a remainder exists.
                if (remains > 0)
                {

                    txt2 = pelranix.ChecksAndText.GetCheckText(last_transaction.ToString(), last_receipt.ToString(), payDatetime, remains, remains, account_number, PersonData.Data.Terminal_id.ToString(),
                        service_name,
                    AgentDetailsDictionary["Performer"],
                    AgentDetailsDictionary["Performer_TYN"],
                    AgentDetailsDictionary["Owner_Phone"],
                    AgentDetailsDictionary["Address"],
                    AgentDetailsDictionary["AddCheckText"], clientsettings.ShortCheck, clientsettings.LongCheck, Country.KZ, clientsettings.PrintEmptyLine, clientsettings.CurrentInterfaceTheme, 1, AgentDetailsDictionary.ContainsKey("SupportPhone") ? AgentDetailsDictionary["SupportPhone"] : String.Empty, null, "Default", "Default", false, String.Empty, false);
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("Ошибка печати чека > 15K", ex);
            }

            try
            {
                // Fiscal printing receives MaxPaymentSum and remains as amounts; plain printing
                // receives only the two texts.
                if (IsFiscal)
                {
                    PrintMultipleFiscalChecsDelegate d = PrintMultipleFiscalChecks;
                    IAsyncResult iftAR = d.BeginInvoke(div, txt1, txt2, MaxPaymentSum, remains, null, null);
                }
                else
                {
                    Action<int, string, string> print = PrintMultipleChecks;
                    print.BeginInvoke(div, txt1, txt2, null, null);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Prints txt1 count times with a 2-second pause after each, then txt2 once if it is not
        /// empty.
        /// </summary>
        private void PrintMultipleChecks(int count, string txt1, string txt2)
        {
            for (int i = 0; i < count; i++)
            {
                Printer.Print(txt1);
                System.Threading.Thread.Sleep(2000);
            }

            if (!String.IsNullOrEmpty(txt2))
            {
                Printer.Print(txt2);
            }
        }

        /// <summary>
        /// For each full check a check is opened on FiscalPrinterForMainForm and the payment is
        /// sent only if OpenCheck returned true; a check that fails to open is silently skipped,
        /// followed by a 1.5-second pause. The remainder check is printed only when amount2 is
        /// above zero.
        /// </summary>
        private void PrintMultipleFiscalChecks(int count, string txt1, string txt2, decimal amount1, decimal amount2)
        {
            PrintFiscalCheckParams print = null;
            Boolean isOpen = false;

            for (int i = 0; i < count; i++)
            {
                // amount1 is used for both amount parameters, so in the earlier example each
                // fiscal check carries 15000.
                print = new PrintFiscalCheckParams(amount1, amount1, "", txt1);

                isOpen = this.FiscalPrinterForMainForm.OpenCheck(false);
                if (isOpen)
                {
                    this.FiscalPrinterForMainForm.Payment(print);
                }
                System.Threading.Thread.Sleep(1500);
            }

            if (amount2 > 0)
            {
                print = new PrintFiscalCheckParams(amount2, amount2, "", txt2);

                isOpen = this.FiscalPrinterForMainForm.OpenCheck(false);
                if (isOpen)
                {
                    this.FiscalPrinterForMainForm.Payment(print);
                }
            }
        }

        /// <summary>
        /// Deletes files directly inside the Logs folder (subfolders are not touched) whose
        /// creation time is at least 7 whole days old; TimeSpan.Days truncates, so a file 6 days
        /// and 23 hours old is kept. Exceptions go to the caller, which logs them.
        /// </summary>
        private void ClearLogs()
        {
            if (Directory.Exists(Environment.CurrentDirectory + @"\Logs\"))
            {
                string[] files = Directory.GetFiles(Environment.CurrentDirectory + @"\Logs\");
                foreach (string fileName in files)
                {
                    if (DateTime.Now.Subtract(File.GetCreationTime(fileName)).Days >= 7)
                    {
                        File.Delete(fileName);
                    }
                }
            }
        }
        
        #endregion

    }

}
