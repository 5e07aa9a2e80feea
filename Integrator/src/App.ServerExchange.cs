using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using devices;
using pelranix;
using pelranix.Enums;
using System.IO;
using System.Threading;
using ClientServer;
using Comissions;
using windows;
using System.IO.Compression;
using Microsoft.Win32;


namespace Integrator
{
    public partial class App
    {
        public void ServerConnectForSending(object state)
        {
                lock (this)
                {
                    if (ServerConnectForSendingIsRuning)
                    {
                        return;
                    }
                    else
                    {
                        ServerConnectForSendingIsRuning = true;
                    }
                }
            try
            {
            
                if (!ConnectionWrapper.GetIsNetworkAvailable())
                {
                    Logs.AddMessageToLog("Связи с интернетом нет! Невозможно выполнить запросы на сервер!");
                    Logs.LogNotEnableFlag = true;
                    
                }
                SetLowPriorityForCurrentThread();
                LastAction = DateTime.Now;
                serverconnectcount++;
                TerminalTask.GetTasks();
                #region метод отправки платежей на сервер
                try
                {
                    if (PaymentBase.PaymentCount > 0)
                    {
                        Logs.AddMessageToLog("Подготавливается проведение " + PaymentBase.PaymentCount.ToString() + " платежей...");
                        int skipping = 0;
                        int count = 5;
                        List<long> confirmedPayments = new List<long>();
                        while (true)
                        {
                            List<SafePayment> currentPayments = PaymentBase.Payments.Skip(skipping * count).Take(count).ToList<SafePayment>();
                            if (currentPayments.Count == 0)
                            {
                                break;
                            }
                            Logs.AddMessageToLog("Отсылаем серверу на проведение " + currentPayments.Count.ToString() + " платежей");
                            bool mustCheckServer = false;
                            try
                            {
                                List<long> currentConfirmedPayments = WebService.ProcessPayment(currentPayments);
                                if (currentConfirmedPayments != null && currentConfirmedPayments.Count > 0)
                                {
                                    Logs.AddMessageToLog("Процессинговый центр успешно принял платежи в количестве " + currentConfirmedPayments.Count.ToString() + " штук");
                                    confirmedPayments.AddRange(currentConfirmedPayments);
                                }
                                else
                                {
                                    Logs.AddMessageToLog("Процессинговый центр не принял платежи!");
                                }
                            }
                            catch (NoSuccessCallException)
                            {
                                mustCheckServer = true;
                            }
                            catch (Exception exc)
                            {
                                Logs.AddToProgrammerLog("Проведение платежа. Small catch");
                                Logs.AddToExceptionLog(exc);
                                mustCheckServer = true;
                            }
                            if (mustCheckServer && WebService.IsSpecialErrorFlag)
                            {
                                try
                                {
                                    Logs.AddMessageToLog("Необходим дополнительный запрос на проверку принятия платежей ПЦ...");
                                    List<long> transactionNumbers = new List<long>();
                                    foreach (SafePayment safePayment in currentPayments)
                                    {
                                        transactionNumbers.Add(safePayment.TransactionNumber);
                                    }
                                    long[] currentConfirmedPayments = WebService.GetRegisteredPayment(PersonData.Data.Terminal_id, transactionNumbers.ToArray());
                                    if (currentConfirmedPayments != null && currentConfirmedPayments.Length > 0)
                                    {
                                        Logs.AddMessageToLog("Процессинговый подтвердил получение " + currentConfirmedPayments.Length.ToString() + " платежей");
                                        confirmedPayments.AddRange(currentConfirmedPayments);
                                    }
                                }
                                catch (NoSuccessCallException)
                                { }
                                catch (Exception exc)
                                {
                                    Logs.AddToProgrammerLog("Проведение платежа. CheckState. Small catch");
                                    Logs.AddToExceptionLog(exc);
                                }
                            }
                            skipping++;
                        }
                        if (confirmedPayments.Count > 0)
                        {
                            Logs.AddMessageToLog("Всего было отправлено " + confirmedPayments.Count.ToString() + " платежей");
                            PaymentBase.Delete_Payments(confirmedPayments.ToArray());
                        }
                        else
                        {
                            Logs.AddMessageToLog("Не удалось отправить платежи!");
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logs.AddToProgrammerLog("Проведение платежа.Big catch");
                    Logs.AddToExceptionLog(exc);
                }
                #endregion
                #region Пинг
                try
                {
                    if (DateTime.Now.Subtract(times.Last_ping_success) > TimeSpan.FromMinutes(4) + TimeSpan.FromSeconds(30) || serverconnectcount % 10 == 0)
                    {
                        times.Last_ping = DateTime.Now;
                        int currentEncashmentCount = 0;
                        int currentEncashmentSumm = 0;
                        int currentEncashmentCoinCount = 0;
                        int currentEncashmentCoinSumm = 0;
                        try
                        {
                            currentEncashmentCount = EncashmentDal.CurrentEncashment.TotalCount;
                            currentEncashmentSumm = (int)EncashmentDal.CurrentEncashment.TotalSumm;
                        }
                        catch (Exception exc)
                        {
                            Logs.AddToProgrammerLog("Купюрная инкассация развалилась. " + exc.Message);
                        }
                        try
                        {
                            currentEncashmentCoinCount = EncashmentCoinDal.CurrentEncashment.TotalCount;
                            currentEncashmentCoinSumm = (int)EncashmentCoinDal.CurrentEncashment.TotalSumm;
                        }
                        catch (Exception exc)
                        {
                            Logs.AddToProgrammerLog("Монетная инкассация развалилась. " + exc.Message);
                        }
                        long[] Tasks = null;
                        if (PingRepository.IsShortPing(currentEncashmentCount, currentEncashmentSumm, sim_balance, SignalQuality, CurrentInterface, currentEncashmentCoinCount, currentEncashmentCoinSumm))
                        {
                            Tasks = WebService.Ping_Short(TerminalStatus.GetStatuses());
                        }
                        else
                        {
                            Tasks = WebService.Ping(TerminalStatus.GetStatuses(), currentEncashmentCount, currentEncashmentSumm, sim_balance, SignalQuality, CurrentInterface, "Default", currentEncashmentCoinCount,currentEncashmentCoinSumm);
                            PingRepository.LongPing(currentEncashmentCount, currentEncashmentSumm, sim_balance, SignalQuality, CurrentInterface, currentEncashmentCoinCount, currentEncashmentCoinSumm);
                        }
                        times.Last_ping_success = times.Last_ping;
                        if (Tasks != null)
                        {
                            foreach (long ListTask in Tasks)
                            {
                                TerminalTask.AddTask(ListTask);
                            }
                            TerminalTask.GetTasks();
                        }
                    }
                }
                catch(NoSuccessCallException)
                {}
                catch
                {
                    Logs.AddToProgrammerLog("пинг");
                }
                #endregion
                #region Синхронизация времени
                if (TerminalTask.InTask(80) && !ItsEnterSummPage())
                {
                    try
                    {
                        DateTime serverDateTime = WebService.GetServerDateTime2();
                        TimeSpan difference = serverDateTime.Subtract(DateTime.Now);
                        clientsettings.ServerTimeDifference = difference;
                        DateTime NewTime = serverDateTime.ToUniversalTime();
                        ServiceFunctions.SetTime(NewTime);
                        Logs.AddMessageToLog("Время успешно синхронизировано!");
                        TerminalTask.ClearTask(80);
                        TimeSynchronizationResult = true;
                    }
                    catch(NoSuccessCallException)
                    {}
                    catch (Exception exc)
                    {
                        Logs.AddToProgrammerLog("Синхронизация времени");
                        Logs.AddToExceptionLog(exc);
                        Logs.AddMessageToLog("Ошибка синхронизации времени! Корректная работа клиента не гарантируется! Выполните ручную синхронизацию времени!");
                    }
                }
                #endregion
                #region Авторизация
                try
                {
                    if (TerminalTask.InTask(1003))
                    {
                        long transNum;
                        long TeminalReceiptNum;
                        bool flag = WebService.GetLastTransactionAndReceipt(PersonData.Data.Terminal_id, out transNum, out TeminalReceiptNum);
                        if (transNum != -1 && TeminalReceiptNum != -1)
                        {
                            if (TerminalData.Data.Last_transaction < transNum)
                                TerminalData.Data.SetLastTransaction(transNum + 1);
                            if (TerminalData.Data.Last_receipt < TeminalReceiptNum)
                                TerminalData.Data.SetLastReceipt(TeminalReceiptNum + 1);
                            if (flag)
                            {
                                TerminalTask.ClearTask(1003);
                                Logs.AddMessageToLog("Авторизация выполнена");
                            }
                            else
                            {
                                if (transNum == -2 && TeminalReceiptNum == -2)
                                {
                                    Logs.AddMessageToLog("Сервер не разрешил авторизацию: одноразовый пароль к персоне уже был использован!");
                                }
                                else if (transNum == -3 && TeminalReceiptNum == -3)
                                {
                                    Logs.AddMessageToLog("Сервер не разрешил авторизацию: одноразовый пароль к терминалу уже был использован!");
                                }
                                else
                                {
                                    Logs.AddMessageToLog("Сервер не разрешил авторизацию: неверно указаны логин и пароль к персоне!");
                                }
                            }
                        }
                        else
                        {
                            Logs.AddMessageToLog("Сервер не разрешил авторизацию");
                        }
                    }
                }
                catch (NoSuccessCallException)
                {
                    Logs.AddMessageToLog("Не удалось авторизоваться");
                }
                catch
                {
                    Logs.AddToProgrammerLog("получение номера транзакции/чека");
                }
                #endregion
                #region Посылка серверу демографических данных

                try
                {
                    if (TerminalTask.InTask(35))
                    {
                        int visualisationLevel = 1;
                        try
                        {
                            visualisationLevel = System.Windows.Media.RenderCapability.Tier >> 16;
                        }
                        catch (Exception exc)
                        {
                            Logs.AddToProgrammerLog("Определение уровня визуализации");
                            Logs.AddToExceptionLog(exc);
                        }
                        string ProcessorName = "uncknown";
                        long RAMSize = 0;
                        if (!clientsettings.NoDevice)
                        {
                            ProcessorName = WindowsTweaker.GetPCConf(out RAMSize);
                        }
                        try
                        {
                            if (pelranix.ValidatorEfficiency.ValidatorEfficiencyFacade.ExistsStatistic &&
                                !validator_name.Contains("%"))
                            {
                                double efficiency = pelranix.ValidatorEfficiency.ValidatorEfficiencyFacade.Efficiency;
                                validator_name = validator_name+"("+efficiency.ToString("f2")+"%)";
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            if (visualisationLevel == 2 && RAMSize > 256 &&WindowsTweaker.GetMainFlashPlayerVersion() >= 8)
                            {
                                clientsettings.ShowAnimation = true;
                            }
                            else
                            {
                                clientsettings.ShowAnimation = false;
                            }
                        }
                        catch
                        {
                            clientsettings.ShowAnimation = false;
                        }

                        if (WebService.TerminalDevices(PersonData.Data.Terminal_id, software_version, printer_name, validator_name, modem_name,
                            WindowsTweaker.GetOSInfo(), ProcessorName, visualisationLevel.ToString(), (long)CurrentProvider))
                        {
                            Logs.AddMessageToLog("Серверу отправлена информация об используемом оборудовании");
                            TerminalTask.ClearTask(35);
                        }
                        else
                        {
                            Logs.AddMessageToLog("Не удалось отправить информацию об оборудовании терминала");
                        }
                    }
                }
                catch (NoSuccessCallException)
                { }
                catch
                {
                    Logs.AddToProgrammerLog("оборудование терминала");
                }
                #endregion
                #region Получение комиссий
                try
                {
                    if (TerminalTask.InTask(25))
                    {
                        string commissionString = string.Empty;
                        string resultString = string.Empty;
                        int step = 0;
                        do
                        {
                            resultString = WebService.GetCommissions(PersonData.Data.Terminal_id, step, 100000);
                            if (string.IsNullOrEmpty(resultString))
                            {
                                Logs.AddMessageToLog("Неопознанная ошибка при получении комиссий");
                                break;
                            }
                            commissionString += CompressWrapper.DeCompress(resultString);
                            step++;
                        }
                        while (resultString.Length > 0);
                        if (string.IsNullOrEmpty(commissionString))
                        {
                            commissionString = "<commissions></commissions>";
                        }
                        commission = new Comissions.Commission(commissionString);
                        StreamWriter Writer = null;
                        try
                        {
                            Writer = File.CreateText("config\\commission.xml");
                            Writer.WriteLine(commissionString);
                        }
                        finally
                        {
                            if (Writer != null)
                            {
                                Writer.Close();
                                Writer.Dispose();
                            }
                        }
                        TerminalTask.ClearTask(25);
                        Logs.AddMessageToLog("Комиссии получены с сервера");
                    }
                }
                catch (NoSuccessCallException)
                { }
                catch
                {
                    Logs.AddToProgrammerLog("получение комиссий");
                }
                #endregion
                #region Регистрация инкассаций (купюр)
                try
                {
                    if (EncashmentDal != null && EncashmentDal.EncashmentsForRegistration.Count > 0)
                    {
                        List<windows.Encashments.EncashmentTerminal> UnRegisteredEncashment = EncashmentDal.EncashmentsForRegistration;
                        List<Encashments.Encashment> list_for_server_registration = new List<Encashments.Encashment>();
                        foreach (windows.Encashments.EncashmentTerminal CurrentEncEnt in UnRegisteredEncashment)
                        {
                            Encashments.Encashment ee = new Encashments.Encashment();
                            ee.Time = (DateTime)CurrentEncEnt.EncashmentDate;
                            ee.TerminalID = PersonData.Data.Terminal_id;
                            ee.Money = new Encashments.EncashmentInfo()
                            {
                                Money5 = (int)CurrentEncEnt.Nominal1,
                                Money10 = (int)CurrentEncEnt.Nominal2,
                                Money50 = (int)CurrentEncEnt.Nominal3,
                                Money100 = (int)CurrentEncEnt.Nominal4,
                                Money500 = (int)CurrentEncEnt.Nominal5,
                                Money1000 = (int)CurrentEncEnt.Nominal6,
                                Money5000 = (int)CurrentEncEnt.Nominal7,
                                Money200 = (int)CurrentEncEnt.Nominal8,
                                Money2000 = (int)CurrentEncEnt.Nominal9
                            };
                            list_for_server_registration.Add(ee);
                        }
                        Dictionary<DateTime, bool> GuidsOfRegisteredEncashments = WebService.RegisterEncashments(list_for_server_registration);
                        if (GuidsOfRegisteredEncashments != null)
                        {
                            foreach (DateTime date in GuidsOfRegisteredEncashments.Keys)
                            {
                                if (GuidsOfRegisteredEncashments[date] == true)
                                {
                                    EncashmentDal.MarkAsRegistered(date);
                                }
                            }
                            Logs.AddMessageToLog("Инкассации зарегистрированы на сервере");
                        }
                    }
                }
                catch(NoSuccessCallException)
                {}
                catch
                {
                    Logs.AddToProgrammerLog("регистрация инкассаций");
                }
                #endregion
                #region Регистрация инкассаций (монет)
                try
                {
                    if (EncashmentCoinDal != null && EncashmentCoinDal.EncashmentsForRegistration.Count > 0)
                    {
                        List<windows.EncashmentsCoin.EncashmentCoinTerminal> UnRegisteredEncashment = EncashmentCoinDal.EncashmentsForRegistration;
                        List<Encashments.EncashmentCoin> list_for_server_registration = new List<Encashments.EncashmentCoin>();
                        foreach (windows.EncashmentsCoin.EncashmentCoinTerminal CurrentEncEnt in UnRegisteredEncashment)
                        {
                            Encashments.EncashmentCoin ee2 = new Encashments.EncashmentCoin();
                            ee2.Time = (DateTime)CurrentEncEnt.EncashmentDate;
                            ee2.TerminalID = PersonData.Data.Terminal_id;
                            ee2.Money = new Encashments.EncashmentCoinInfo()
                            {
                                Money1 = (int)CurrentEncEnt.Nominal1,
                                Money2 = (int)CurrentEncEnt.Nominal2,
                                Money5 = (int)CurrentEncEnt.Nominal3,
                                Money10 = (int)CurrentEncEnt.Nominal4,
                            };
                            list_for_server_registration.Add(ee2);
                        }
                        Dictionary<DateTime, bool> GuidsOfRegisteredEncashments = WebService.RegisterEncashmentsCoin(list_for_server_registration);
                        if (GuidsOfRegisteredEncashments != null)
                        {
                            foreach (DateTime date in GuidsOfRegisteredEncashments.Keys)
                            {
                                if (GuidsOfRegisteredEncashments[date] == true)
                                {
                                    EncashmentCoinDal.MarkAsRegistered(date);
                                }
                            }
                            Logs.AddMessageToLog("Инкассации зарегистрированы на сервере");
                        }
                    }
                }
                catch(NoSuccessCallException)
                {}
                catch
                {
                    Logs.AddToProgrammerLog("регистрация инкассаций монетника");
                }
                #endregion
                #region Получение реквизитов платежного агента
                if (TerminalTask.InTask(1020))
                {
                    try
                    {
                        agentdetailsdictonary = new SerializableDictionary<string, string>(WebService.GetAgentDetails(PersonData.Data.Terminal_id));
                        if (agentdetailsdictonary != null)
                        {
                            saveAgentDetailsDictionary();
                            TerminalTask.ClearTask(1020);
                            Logs.AddMessageToLog("Реквизиты платежного агента успешно получены!");
                            try
                            {
                                if (agentdetailsdictonary.ContainsKey("Brunch"))
                                {
                                    string brunchString = agentdetailsdictonary["Brunch"];
                                    if (brunchString == "Artex")
                                    {
                                        clientsettings.IsArtexBrunch = true;
                                    }
                                    else
                                    {
                                        clientsettings.IsArtexBrunch = false;
                                    }
                                    if (brunchString == "KitCyberPlat")
                                    {
                                        if (!clientsettings.IsKitCyberPlatBrunch)
                                        {
                                            clientsettings.IsKitCyberPlatBrunch = true;
                                        }
                                    }
                                    else
                                    {
                                        ChecksAndText.IsArtex = false;
                                        if (clientsettings.IsKitCyberPlatBrunch)
                                        {
                                            clientsettings.IsKitCyberPlatBrunch = false;
                                        }
                                    }
                                }
                                else
                                {
                                    if (clientsettings.IsKitCyberPlatBrunch)
                                    {
                                        clientsettings.IsKitCyberPlatBrunch = false;
                                    }
                                    clientsettings.IsArtexBrunch = false;
                                }
                            }
                            catch
                            {
                                Logs.AddToProgrammerLog("Ошибка при определнии ветки агента");
                            }
                            try
                            {
                                if (agentdetailsdictonary.ContainsKey("Region"))
                                {
                                    string regionString = agentdetailsdictonary["Region"];
                                    long newRegion = long.Parse(regionString);
                                    clientsettings.Region = newRegion;
                                }
                            }
                            catch
                            {
                                Logs.AddToProgrammerLog("Ошибка при определнии региона агента");
                            }
                            try
                            {
                                if (agentdetailsdictonary.ContainsKey("MaxTerminalPayment"))
                                {
                                    int currentMaxSumm = 0;
                                    if (int.TryParse(agentdetailsdictonary["MaxTerminalPayment"],out currentMaxSumm))
                                    {
                                        clientsettings.MaxTerminalPaymentSumm = currentMaxSumm;
                                        if (currentMaxSumm == 0)
                                        {
                                            Logs.AddMessageToLog("Ограничение на сумму платежа не применяется");
                                        }
                                        else
                                        {
                                            Logs.AddMessageToLog("Выставлено ограничение на сумму платежа: " + currentMaxSumm.ToString() + "р.");
                                        }
                                    }
                                }
                                else
                                {
                                    Logs.AddMessageToLog("Ограничение на сумму платежа не применяется");
                                }
                            }
                            catch
                            {
                                Logs.AddToProgrammerLog("Ошибка при определнии максимальной суммы платежа для терминала");
                            }
                            try
                            {
                                if(agentdetailsdictonary.ContainsKey("BdpnOnlineEnable"))
                                {
                                    bool bdpnFlag = true;
                                    if (bool.TryParse(agentdetailsdictonary["BdpnOnlineEnable"], out bdpnFlag))
                                    {
                                        clientsettings.BdpnOnlineEnable = bdpnFlag;
                                        if (bdpnFlag)
                                        {
                                            Logs.AddMessageToLog("Запрос БДПН - онлайн выполняется на терминале");
                                        }
                                        else
                                        {
                                            Logs.AddMessageToLog("Запрос БДПН - онлайн не выполняется на терминале");
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                Logs.AddToProgrammerLog("Ошибка при определнии флага БДПН-онлайн");
                            }
                        }
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch
                    {
                    }
                    finally
                    {
                        ChecksAndText.IsArtex = clientsettings.IsArtexBrunch;
                    }
                }
                #endregion
                #region Разное
                #region Получение категорийных провайдеров
                if (TerminalTask.InTask(1030))
                {
                    try
                    {
                        IList<CustomProviderMF2> newProviders = WebService.GetCustomProvidersMF2(PersonData.Data.Terminal_id);
                        if (newProviders != null)
                        {
                            CustomProviderClientManager.SaveCustomProviders(newProviders);
                        }
                        TerminalTask.ClearTask(1030);
                        Logs.AddMessageToLog("Кастомные провайдеры в количестве " + newProviders.Count + " были загружены на клиент");
                    }
                    catch(NoSuccessCallException)
                    {}
                    catch
                    { }
                }
                #endregion
                #region Получаем запрошенные топ провайдеры
                if (TerminalTask.InTask(1010))
                {
                    try
                    {
                        TerminalTask.ClearTask(1010);
                        TerminalTask.AddTask(1280);
                    }
                    catch(NoSuccessCallException)
                    {}
                    catch
                    { }
                }
                if (TerminalTask.InTask(1280))
                {
                    try
                    {
                        long? newTop1;
                        long? newTop2;
                        long? newTop3;
                        long? newTop4;
                        long? newTop5;
                        WebService.GetTop5(PersonData.Data.Terminal_id, out newTop1, out newTop2, out newTop3, out newTop4, out newTop5);
                        List<long?> tops = new List<long?>() { newTop1, newTop2, newTop3, newTop4, newTop5 };
                        long[] addTops = WebService.GetAdditionalTop(PersonData.Data.Terminal_id);
                        for (int i = 0; i < addTops.Length; i++)
                        {
                            if (addTops[i] == 0)
                            {
                                tops.Add(null);
                            }
                            else
                            {
                                tops.Add(addTops[i]);
                            }
                        }
                        topProviderManager.SetCustomTop(tops.ToArray());
                        Logs.AddMessageToLog("Список топ провайдеров успешно получен!");
                        TerminalTask.ClearTask(1280);
                    }
                    catch(NoSuccessCallException)
                    {}
                    catch
                    { }
                }
                #endregion
                #region получение шестого провайдера
                if (TerminalTask.InTask(1270))
                {
                    try
                    {
                        string newProvider = "0";
                        WebService.GetGlobalSixthProvider(PersonData.Data.Terminal_id, out newProvider);
                        clientsettings.SixthProvider = newProvider;
                        TerminalTask.ClearTask(1270);
                        Logs.AddMessageToLog("Шестой провайдер успешно получен.");
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch
                    { }
                }
                #endregion
                #region Получение запроса на смену темы терминала
                if (TerminalTask.InTask(1015))
                {
                    try
                    {
                        int? newTheme = null;
                        newTheme = WebService.GetInterfaceTheme(PersonData.Data.Terminal_id);
                        if (software_version.Contains("SollaTro"))
                        {
                            newTheme = (int)Theme.SollaTro;
                        }

                        Logs.AddMessageToLog("Тема интерфейса была успешна получена!");
                        try
                        {
                            if (newTheme == (int)Theme.Loto)
                            {
                                List<string> currentBanProviders = WebService.GetBanProviders(PersonData.Data.Terminal_id).ToList();
                                if (currentBanProviders.Contains("1002"))
                                {
                                    newTheme = (int)Theme.Qiwi;
                                    Logs.AddMessageToLog("SlotLoto заблокирован на терминале. Невозможно установить Loto-тему.");
                                }
                            }
                        }
                        catch { }
                        if (newTheme != null && newTheme != clientsettings.CurrentInterfaceTheme)
                        {
                            int? lastTheme = clientsettings.CurrentInterfaceTheme;
                            clientsettings.CurrentInterfaceTheme = newTheme;

                            bool needReboot = true;

                            switch (newTheme.Value)
                            {
                                case (int)Theme.BlueTheme:
                                    Logs.AddMessageToLog("Необходимо применить тему №1 (Blue Theme)");
                                    break;
                                case (int)Theme.Qiwi:
                                    Logs.AddMessageToLog("Необходимо применить тему №2 (Qiwi)");
                                    break;
                                case (int)Theme.Plat:
                                    Logs.AddMessageToLog("Необходимо применить тему №3 (Plat)");
                                    break;
                                case (int)Theme.Regional:
                                    Logs.AddMessageToLog("Необходимо применить тему №4 (Regional)");
                                    break;

                                case (int)Theme.Tenge:
                                    Logs.AddMessageToLog("Необходимо применить тему №5 (Tenge)");
                                    break;
                                case (int)Theme.Loto:
                                    Logs.AddMessageToLog("Необходимо применить тему №6 (Loto Theme)");
                                    break;
                                case (int)Theme.Tour:
                                    Logs.AddMessageToLog("Необходимо применить тему №7 (Tour Theme)");
                                    break;
                                case (int)Theme.Bank:
                                    Logs.AddMessageToLog("Необходимо применить тему №8 (Bank Theme)");
                                    break;
                                case (int)Theme.Music:
                                    Logs.AddMessageToLog("Необходимо применить тему №10 (Music Theme)");
                                    break;
                                case (int)Theme.OBMENO:
                                    Logs.AddMessageToLog("Необходимо применить тему №15 (OBMENO Theme)");
                                    break;
                                case (int)Theme.Telefon:
                                    Logs.AddMessageToLog("Необходимо применить тему №16 (Telefon.ru Theme)");
                                    break;
                                case (int)Theme.GarmeBex:
                                    Logs.AddMessageToLog("Необходимо применить тему №17 (TM Sapar Theme)");
                                    break;
                                case (int)Theme.DeZahlKult:
                                    Logs.AddMessageToLog("Необходимо применить тему №18 (DE ZahlKult)");
                                    break;
                                case (int)Theme.SollaTro:
                                    Logs.AddMessageToLog("Необходимо применить тему №22 (SollaTro)");
                                    break;
                                default:
                                    Logs.AddMessageToLog("Получена нераспознанная тема. Оставляем все как есть");
                                    clientsettings.CurrentInterfaceTheme = lastTheme;
                                    needReboot = false;
                                    break;
                            }

                            if (needReboot)
                            {
                                Logs.AddMessageToLog("Необходимо выполнить перезагрузку системы, чтобы полученная тема применилась");
                                Logs.AddMessageToLog("Оставляем задание на перезагрузку");
                                TerminalTask.AddTask(72);
                            }
                        }
                        else
                        {
                            Logs.AddMessageToLog("Полученная тема уже установлена в данный момент. Смена темы не производится");
                        }
                        TerminalTask.ClearTask(1015);
                    }
                    catch(NoSuccessCallException)
                    {}
                    catch
                    {}
                }
                #endregion
                #region Получение запрещенных для терминала провайдеров
                if (TerminalTask.InTask(1025))
                {
                    try
                    {
                        banproviders = WebService.GetBanProviders(PersonData.Data.Terminal_id).ToList();
                        if (clientsettings.IsKitCyberPlatBrunch)
                        {
                            if (!banproviders.Contains("500"))
                            {
                                banproviders.Add("500");
                            }
                        }
                        if (banproviders.Contains("1002") != slotLotoIsBan)
                        {
                            TerminalTask.AddTask(72);
                            Logs.AddMessageToLog("Получено задание на перезапуск программы, в связи с изменением 3й кнопки.");
                        }

                        if (banproviders.Contains("5999"))
                        {
                            LorraRelIsBan = true;
                        }

                        try
                        {
                            if (banproviders != null)
                            {
                                saveBanProviders();
                                UIDataLayerManager.UpdateDisableProviderList(banproviders.ToArray());
                            }
                            TerminalTask.ClearTask(1025);
                            Logs.AddMessageToLog("Запрещенные провайдеры были загружены");
                        }
                        catch(Exception exc)
                        {
                            Logs.AddMessageToLog("Запрещенные провайдеры загружены не были");
                            Logs.AddToProgrammerLog("Попытка установить запрещенных провайдеров");
                            Logs.AddToExceptionLog(exc);
                        }
                    }
                    catch (NoSuccessCallException)
                    {
                    }
                    catch(Exception exc)
                    {
                        Logs.AddToProgrammerLog("Получение списка запрещенных провайдеров");
                        Logs.AddToExceptionLog(exc);
                    }
                }
                #endregion
                #region Получение списка провайдеров для он-лайн проверки
                if (TerminalTask.InTask(1080))
                {
                    try
                    {
                        IDictionary<long, bool> providersNumMode = WebService.GetOnLineCheck(PersonData.Data.Terminal_id);
                        if (providersNumMode != null)
                        {
                            List<OnlineCheckItem> providersMode = new List<OnlineCheckItem>();
                            foreach (long providerID in providersNumMode.Keys)
                            {
                                providersMode.Add(new OnlineCheckItem { ID = providerID, Value = providersNumMode[providerID] });
                                if (providerID == 1010)
                                {
                                    clientsettings.ObmenoOnlineCheckNumber = providersNumMode[providerID];
                                }
                            }
                            UIDataLayerManager.SetOnlineCheckMode(UIDataLayerManager.GetDefaultOnlineCheck());
                            UIDataLayerManager.SetOnlineCheckMode(providersMode);
                            OnlineCheckNumberModeManger.SaveInFile(providersNumMode);

                        }
                        TerminalTask.ClearTask(1080);
                        Logs.AddMessageToLog("Список провайдеров для он-лайн проверки получен");
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch
                    { }
                }
                #endregion
                #region Получени рекламных баннеров
                if (TerminalTask.InTask(1120) && bAdvertismentTaskFirstRun)
                {
                    try
                    {
                        TerminalTask.ClearTask(1120);
                        if (clientsettings.AdvertisingGUID != string.Empty)
                        {
                            string CurrentGuid;
                            Dictionary<int, string> banners = WebService.GetBanners(PersonData.Data.Terminal_id, (int)UIDataLayerManager.CurrentTheme, out CurrentGuid);
                            if (clientsettings.AdvertisingGUID == CurrentGuid)
                            {
                                Logs.AddMessageToLog("Рекламные баннеры в обновлении не нуждаются");
                            }
                            else
                            {
                                Logs.AddToProgrammerLog("Guid server: " + CurrentGuid);
                                Logs.AddToProgrammerLog("Guid client: " + clientsettings.AdvertisingGUID);
                                if (CurrentGuid == "8ed8a82d-6b80-4bfd-9091-5e606e7010f2")
                                {
                                    Logs.AddMessageToLog("Рекламные баннеры необходимо убрать");
                                    banners = new Dictionary<int, string>();
                                    Action<Dictionary<int, string>, Theme, string> SaveAdvDelegate = UpdateAdvMethod;
                                    SaveAdvDelegate.BeginInvoke(banners, UIDataLayerManager.CurrentTheme, CurrentGuid, null, null);
                                }
                                else
                                {
                                    Logs.AddMessageToLog("Рекламные баннеры нуждаются в обновлении");
                                    Action<Dictionary<int, string>, Theme, string> SaveAdvDelegate = UpdateAdvMethod;
                                    SaveAdvDelegate.BeginInvoke(banners, UIDataLayerManager.CurrentTheme, CurrentGuid, null, null);
                                }
                            }
                            Dictionary<long, long> banners_bind = WebService.GetBannersBinding(PersonData.Data.Terminal_id, (int)UIDataLayerManager.CurrentTheme);
                            AdvertisingBinding.SetBinding(banners_bind);
                            Logs.AddMessageToLog("Привязка рекламных баннеров установлена");
                        }
                        else
                        {
                            Logs.AddMessageToLog("Получение рекламных баннеров блокировано!");
                        }
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch
                    { }
                }
                if (TerminalTask.InTask(1240))
                {
                    try
                    {
                        string[] promos = WebService.GetPromotionBanner(PersonData.Data.Terminal_id);
                        TerminalTask.ClearTask(1240);
                        Logs.AddMessageToLog("Промо баннеры нуждаются в обновлении");
                        Action<string[]> Method = UpdatePromoMethod;
                        Method.BeginInvoke(promos, null, null);

                    }
                    catch (Exception e)
                    {
                        Logs.AddToProgrammerLog("UpdatePromoMethod Exception:" + e.Message);
                    }
                }
                #endregion
                #region Получение списка отображаемых баннеров бегущей строки

                if (TerminalTask.InTask(1130))
                {
                    try
                    {
                        string[] banners = WebService.GetWhiteList(PersonData.Data.Terminal_id);
                        GlobalWhiteList.SetWhiteList(banners);
                        TerminalTask.ClearTask(1130);
                        Logs.AddMessageToLog("Глобальный белый список успешно получен");
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch (Exception exc)
                    {
                        Logs.AddToProgrammerLog("Получение глобального белого списка");
                        Logs.AddToExceptionLog(exc);
                    }
                }

                #endregion
                #region Получение списка скрываемых баннеров бегущей строки
                if (TerminalTask.InTask(1131))
                {
                    try
                    {
                        string[] banners = WebService.GetBlackList(PersonData.Data.Terminal_id);
                        GlobalBlackList.SetBlackList(banners);
                        TerminalTask.ClearTask(1131);
                        Logs.AddMessageToLog("Глобальный черный список получен");
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch (Exception exc)
                    {
                        Logs.AddToProgrammerLog("Получение глобального черного списка");
                        Logs.AddToExceptionLog(exc);
                    }
                }
                #endregion
                #region Получение параметризированных тасков
                if (TerminalTask.InTask(1040))
                {
                    try
                    {
                        IList<ParamsTaskItem> newTasks = WebService.GetParamsTasks(PersonData.Data.Terminal_id);
                        if (newTasks != null)
                        {
                            foreach (ParamsTaskItem task in newTasks)
                            {
                                ParamsTaskTerminal.AddTask(task);
                            }
                        }
                        TerminalTask.ClearTask(1040);
                        Logs.AddMessageToLog("Параметризированные таски загружены");
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch
                    { }
                }
                #endregion
                #region Статус платежа из Банков
                if (serverconnectcount % 120 == 0)
                {
                    try
                    {
                        if (BankPaymentsRepository.Instance.DBase != null)
                        {
                            List<BankPaymentData> allUnChecked = BankPaymentsRepository.Instance.GetUnChecked();
                            if (allUnChecked.Count > 0)
                            {
                                foreach (BankPaymentData bank_pay in allUnChecked)
                                {
                                    int answer = 0;
                                    try
                                    {
                                        answer = WebService.GetBankPaymentResult(PersonData.Data.Terminal_id, bank_pay.TransactionNumber);
                                    }
                                    catch
                                    {
                                    }
                                    if (answer == 1)
                                    {
                                        bank_pay.IsChecked = true;
                                    }
                                    if (answer == -1)
                                    {
                                        BankPaymentsRepository.Instance.DBase.Remove(bank_pay);
                                    }
                                }
                                BankPaymentsRepository.Instance.SaveRepository();
                            }
                        }
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch
                    {
                        Logs.AddToProgrammerLog("определение статуса банковского платежа");
                    }
                }
                #endregion
                #region Акции на терминале
                try
                {
                    if (TerminalTask.InTask(1160))
                    {
                        string actionString = WebService.GetTerminalActions();
                        TerminalTask.ClearTask(1160);
                        if (string.IsNullOrEmpty(actionString))
                        {
                            clientsettings.BestTariffIsOn = false;
                            clientsettings.NPaymentAction = 0;
                            TerminalStatus.ClearStatus(300);
                            TerminalStatus.ClearStatus(301);
                        }
                        else
                        {
                            StringParser parser = new StringParser(actionString);
                            clientsettings.BestTariffIsOn = bool.Parse(parser.GetParamValue("BT"));
                            if (clientsettings.BestTariffIsOn)
                            {
                                TerminalStatus.AddStatus(301);
                            }
                            else
                            {
                                TerminalStatus.ClearStatus(301);
                            }
                            if (bool.Parse(parser.GetParamValue("NP")))
                            {
                                clientsettings.NPaymentAction = long.Parse(parser.GetParamValue("NPValue"));
                            }
                            else
                            {
                                clientsettings.NPaymentAction = 0;
                            }
                            if (clientsettings.NPaymentAction == 0)
                            {
                                TerminalStatus.ClearStatus(300);
                            }
                            else
                            {
                                TerminalStatus.AddStatus(300);
                            }
                        }
                    }
                }
                catch (NoSuccessCallException)
                { }
                catch
                {
                    Logs.AddToProgrammerLog("Акции на терминале");
                }
                #endregion
                #region Дополнительные параметры работы терминала
                try
                {
                    if (TerminalTask.InTask(1200))
                    {
                        string getParams = WebService.GetParamsWork();
                        TerminalTask.ClearTask(1200);
                        if (getParams != null)
                        {
                            if (getParams == string.Empty)
                            {
                                clientsettings.QiwiPredprocessing = false;
                            }
                            else
                            {
                                StringParser parser = new StringParser(getParams);
                                bool iQiwiPredprocessing = false;
                                try
                                {
                                    iQiwiPredprocessing = bool.Parse(parser.GetParamValue("qp"));
                                }
                                catch (Exception exc)
                                {
                                    Logs.AddToProgrammerLog("qp." + exc.Message);
                                }
                                clientsettings.QiwiPredprocessing = iQiwiPredprocessing;
                            }
                            SetQiwiPredprocessingVisibility(clientsettings.QiwiPredprocessing);
                        }
                    }
                }
                catch (NoSuccessCallException)
                { }
                catch
                {
                    Logs.AddToProgrammerLog("Дополнительные параметры работы терминала");
                }
                #endregion
                #region Задание юр.сопровождения
                try
                {
                    if (TerminalTask.InTask(1210))
                    {
                        string AnswerText = string.Empty;
                        int answerType = WebService.LegalSupportAdv(out AnswerText);
                        if (answerType != -1)
                        {
                            TerminalTask.ClearTask(1210);

                            if (answerType == 1)
                            {
                                try
                                {
                                    StringParser parser = new StringParser(AnswerText);
                                    clientsettings.LegalSupport = true;
                                    int workMode = int.Parse(parser.GetParamValue("wm"));
                                    clientsettings.AdressLS = parser.GetParamValue("adr");
                                    if (workMode == 0)
                                    {
                                        clientsettings.IntegratorWorkMode = IntegratorWorkMode103.Normal;
                                        VirtualEklz.Reload(0, 0, 0, 0, 0, 0);
                                        clientsettings.LegalSupport = false;
                                    }
                                    if (workMode == 1)
                                    {
                                        clientsettings.IntegratorWorkMode = IntegratorWorkMode103.FiscalServer;
                                        string answer = @"<Fiscalization><FiscalServer><Mode>1</Mode><SubMode>0</SubMode></FiscalServer></Fiscalization>";

                                        FiscalizationSettingsManager.Instance.ApplySettingsFromServer(answer);
                                    }
                                    if (workMode == 2)
                                    {
                                        clientsettings.IntegratorWorkMode = IntegratorWorkMode103.VirtualEklz;
                                        VirtualEklz.Reload(long.Parse(parser.GetParamValue("ve6")),
                                            long.Parse(parser.GetParamValue("ve4")),
                                            long.Parse(parser.GetParamValue("ve5")),
                                            long.Parse(parser.GetParamValue("ve3")),
                                            long.Parse(parser.GetParamValue("ve1")),
                                            long.Parse(parser.GetParamValue("ve2")));
                                    }
                                }
                                catch(Exception exc)
                                {
                                    Logs.AddToExceptionLog("LegalSupport",exc);
                                    Logs.AddMessageToLog("Ошибка при разборе ответа от сервера LS");
                                    TerminalTask.AddTask(1210);
                                }
                            }
                            else
                            {
                                clientsettings.LegalSupport = false;
                                clientsettings.IntegratorWorkMode = IntegratorWorkMode103.Normal;
                                VirtualEklz.Reload(0, 0, 0, 0, 0, 0);
                            }
                            TerminalTask.AddTask(70);
                            Thread.Sleep(TimeSpan.FromSeconds(5));
                        }
                        else 
                        {
                            Logs.AddMessageToLog("Неизвестная ошибка на сервисе LS");
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logs.AddToProgrammerLog(string.Format("Ошибка при запросе LegalSupport:\r\n{0}",exc.ToString()));
                }
                #endregion
                #region Временное задание применения режима работы Фискальный сервер без LS
                if(TerminalTask.InTask(1171))
                {
                    try
                    {
                        Logs.AddToProgrammerLog("Применяется режим работы Фискальный сервер (из мониторинга)");
                        clientsettings.IntegratorWorkMode = IntegratorWorkMode103.FiscalServer;
                        TerminalTask.ClearTask(1171);
                        TerminalTask.AddTask(70);
                        Thread.Sleep(TimeSpan.FromSeconds(5));
                    }
                    catch
                    {
                    }
                }
                #endregion
                #region Временное задание применения режима работы Вирт.ЭКЛЗ без LS
                if (TerminalTask.InTask(1172))
                {
                    try
                    {
                        Logs.AddToProgrammerLog("Применяется режим работы Вирт.ЭКЛЗ (из мониторинга)");
                        clientsettings.IntegratorWorkMode = IntegratorWorkMode103.VirtualEklz;
                        TerminalTask.ClearTask(1172);
                        TerminalTask.AddTask(70);
                        Thread.Sleep(TimeSpan.FromSeconds(5));
                    }
                    catch
                    {
                    }
                }
                #endregion
                #region Скасывание заианного с сервервера банера
                if (TerminalTask.InTask(1220))
                {
                    try
                    {
                        string steamPromoPath = Environment.CurrentDirectory + "\\Content" + "\\Banner" + "\\Promo" + "\\Promo4.html";
                        if (File.Exists(steamPromoPath))
                        {
                            string steamPromoString = string.Empty;
                            using (StreamReader steamReader = new StreamReader(steamPromoPath))
                            {
                                steamPromoString = steamReader.ReadToEnd();
                            }
                            if (steamPromoString.Contains("steam.swf"))
                            {
                                File.Delete(steamPromoPath);
                            }
                        }
                    }
                    catch
                    {

                    }
                    try
                    {
                        TerminalTask.ClearTask(1220);
                        string oldCity = clientsettings.City;
                        string city = WebService.GetTerminalCity();
                        if (city != oldCity)
                        {
                            clientsettings.City = city;
                            Logs.AddMessageToLog("Город терминала был изменен на " + city);
                        }
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch
                    { }
                }
                #endregion
                #region Обновление базы плательщиков
                #region получение базы плательщиков

                try
                {
                    if (TerminalTask.InTask(1260))
                    {
                        paymentBaseCounter++;
                        if (paymentBaseCounter >= 10)
                        {
                            TerminalTask.ClearTask(1260);
                        }
                            DateTime currentDate = ArchivalPaymentBase.LastPaymentDateTime;
                            if (DateTime.Now.Subtract(currentDate) > TimeSpan.FromDays(90))
                            {
                                currentDate = DateTime.Today.AddMonths(-3);
                            }
                            if (DateTime.Now.Subtract(currentDate) > TimeSpan.FromDays(3))
                            {
                                List<ArchivalPayment> newBase = WebService.GetPaymentBase(PersonData.Data.Terminal_id, currentDate);
                                if (newBase != null)
                                {
                                    Logs.AddMessageToLog(string.Format("Получена информация о {0} плательщиках с сервера", newBase.Count));
                                    if (newBase.Count > 0)
                                    {
                                        ArchivalPaymentBase.Push(newBase);
                                        if (newBase.Count < 500)
                                        {
                                            TerminalTask.ClearTask(1260);
                                        }
                                    }
                                    else
                                    {
                                        TerminalTask.ClearTask(1260);
                                    }
                                }
                                else
                                {
                                    Logs.AddToProgrammerLog("База плательщиков.Ошибка на сервере");
                                    TerminalTask.ClearTask(1260);
                                }
                            }
                            else
                            {
                                TerminalTask.ClearTask(1260);
                            }

                    }
                }
                catch (NoSuccessCallException)
                {
                }
                catch (Exception exc)
                {
                    Logs.AddToProgrammerLog("Ошибка при обновлении базы плательщиков");
                    Logs.AddToExceptionLog(exc);
                }
                #endregion
                #endregion

                #region Отображение/убирание ST-баннера
                if (TerminalTask.InTask(1300))
                {
                    try
                    {
                        bool answer = WebService.GetSTBannerVisibility();
                        clientsettings.STVisibility = answer;
                        if (clientsettings.STVisibility)
                        {
                            Logs.AddMessageToLog("Был включен баннер ST.");
                        }
                        else
                        {
                            Logs.AddMessageToLog("Был отключен баннер ST.");
                        }
                        TerminalTask.ClearTask(1300);
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch
                    {
                        Logs.AddToProgrammerLog("Флаг включения/отключения баннера ST не был загружен и установлен");
                    }
                    finally
                    {
                        TerminalTask.ClearTask(1300);
                    }
                }
                #endregion

                #region Отображение/убирание CHURCH-баннера
                if (TerminalTask.InTask(1340))
                {
                    try
                    {
                        bool answer = WebService.GetChurchBannerVisibility();
                        clientsettings.ChurchVisibility = answer;
                        if (clientsettings.ChurchVisibility)
                        {
                            Logs.AddMessageToLog("Был включен баннер.");
                        }
                        else
                        {
                            Logs.AddMessageToLog("Был отключен церковный баннер.");
                        }
                        TerminalTask.ClearTask(1340);
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch
                    {
                        Logs.AddToProgrammerLog("Флаг включения/отключения баннера ST не был загружен и установлен");
                    }
                    finally
                    {
                        TerminalTask.ClearTask(1340);
                    }
                }
                #endregion
                #region запуск обновления системы SVN
                if ((TerminalTask.InTask(55) || TerminalTask.InTask(56)))
                {
                    if (!TerminalStatus.InStatus(250))
                    {
                        UpdateSystem.UpdateType type = UpdateSystem.UpdateType.Commit;
                        if (TerminalTask.InTask(55))
                        {
                            type = UpdateSystem.UpdateType.Update;
                        }
                        Action<UpdateSystem.UpdateType> callback = new Action<UpdateSystem.UpdateType>(this.UpdateMethod);
                        callback.BeginInvoke(type, null, null);
                    }
                    else
                    {
                        Logs.AddMessageToLog("Нельзя запустить обновление во время прошивки купюроприемника!!!");
                    }
                }

                #endregion
                #region отправка SMS сообщений со страницы показа вернувшихся сдач

                try
                {
                    List<PinCode> items = PinCodeBase.GetItemsForSMS();
                    if (items != null && items.Count > 0 && ConnectionWrapper.TestConnection())
                    {
                        foreach (PinCode item in items)
                        {
                            Periphery.SMSCClient sms_session = new Periphery.SMSCClient();
                            sms_session.send_sms(item.PhoneNumber, "Ваш пин-код (на " + item.Summ.ToString() + " руб.): " + item.Code.ToString(), 0, "", 0, 0, "", "");
                            item.SMSIsSend = true;
                        }
                        PinCodeBase.Save();
                    }
                }
                catch
                { }
                #endregion
                #region анализ активного процесса
                try
                {
                    IntPtr p = ServiceFunctions.GetForegroundWindow();
                    int id_process;
                    ServiceFunctions.GetWindowThreadProcessId(p, out id_process);
                    using (var active_process = Process.GetProcessById(id_process))
                    {
                        using (var current_process = Process.GetCurrentProcess())
                        {
                            if (active_process.Id != current_process.Id)
                            {
                                TerminalStatus.AddStatus(180);
                                Logs.AddMessageToLog("Обнаружено перекрытие платежного интерфейса!!!");
                                Logs.AddMessageToLog("Перекрыт процессом " + active_process.ProcessName);
                                Logs.AddMessageToLog("Заголовок активного окна " + active_process.MainWindowTitle);
                                Logs.AddMessageToLog("Текущий процесс id=" + Process.GetCurrentProcess().Id.ToString() + "; перекрывающий процесс id=" + active_process.Id.ToString());
                                Logs.AddMessageToLog("Попытка выкинуть на 2 план перекрывающее окно...");
                                Dispatcher.BeginInvoke(new ThreadStart(() =>
                                {
                                    try
                                    {
                                        if (nWin.Topmost)
                                        {
                                            nWin.Topmost = false;
                                            nWin.Topmost = true;
                                        }
                                    }
                                    catch (Exception exUI)
                                    {
                                        Logs.AddToProgrammerLog("Ошибка при попытке выкинуть на второй план перекрывающее окно");
                                        Logs.AddToExceptionLog(exUI);
                                        if (exUI.InnerException != null)
                                        {
                                            Logs.AddToExceptionLog(exUI.InnerException);
                                        }
                                    }
                                }));
                            }
                            else
                            {
                                if (TerminalStatus.InStatus(180))
                                {
                                    Logs.AddMessageToLog("Снимаем статус перекрытия.");
                                    TerminalStatus.ClearStatus(180);
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logs.AddToExceptionLog(exc);
                }
                #endregion
                #region  Проверка запущенных процессов
                try
                {
                    Process[] SystemProcess = Process.GetProcesses();
                    if (SystemProcess.Count(x => x.ProcessName.ToLower().Contains("wd_service")) > 0)
                    {
                        Logs.AddMessageToLog("Обнаружено вредоносное ПО: wd_service");
                        TerminalStatus.AddStatus(87);
                    }
                    if (SystemProcess.Count(x => x.ProcessName.ToLower().Contains("aa_v")) > 0)
                    {
                        Logs.AddMessageToLog("Обнаружено вредоносное ПО: ammyy");
                        TerminalStatus.AddStatus(87);
                    }
                        
                }
                catch (Exception exc)
                {
                    Logs.AddToExceptionLog("Проверка на вредоносное ПО", exc);
                }
                #endregion
                #region Пинг купюроприемника
                try
                {
                    if (!TerminalStatus.InStatus(250) && ItIsMainPage() && !windows.MainWindow.isMainFormShow && Wallet!=null)
                    {
                        if (Wallet is CashCodeSM)
                        {
                            bool dropStatus = ((CashCodeSM)Wallet).CasseteIsDrop;
                            if (dropStatus)
                            {
                                if (!TerminalStatus.InStatus(25))
                                {
                                    TerminalStatus.AddStatus(25);
                                }
                            }
                            else
                            {
                                if (TerminalStatus.InStatus(25))
                                {
                                    TerminalStatus.ClearStatus(25);
                                }
                            }
                        }

                        if (Wallet is JCM)
                        {
                            bool dropStatus = ((JCM)Wallet).CasseteIsDrop;
                            if (dropStatus)
                            {
                                if (!TerminalStatus.InStatus(25))
                                {
                                    TerminalStatus.AddStatus(25);
                                }
                            }
                            else
                            {
                                if (TerminalStatus.InStatus(25))
                                {
                                    TerminalStatus.ClearStatus(25);
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logs.AddToProgrammerLog("Пинг купюроприемника");
                    Logs.AddToExceptionLog(exc);
                }
                #endregion
                #endregion
                #region Снимок состояния экрана терминала
                try
                {
                    if (TerminalTask.InTask(1100))
                    {
                        try
                        {
                            Logs.AddMessageToLog("Делаем скриншот экрана");
                            System.Drawing.Image result = ScreenShoter.TakeScreenShot(System.Windows.Forms.Screen.PrimaryScreen);
                            result.Save(Environment.CurrentDirectory + "/" + "Logs" + "/" + "screen.png");
                        }
                        catch
                        {
                        }
                        finally
                        {
                            TerminalTask.ClearTask(1100);
                        }
                    }
                }
                catch
                {

                }
                #endregion

                #region Перезагрузка
                if (!TerminalStatus.InStatus(250))
                {
                    if (TerminalTask.InTask(70))
                    {
                        if (ItIsMainPage())
                        {
                            Logs.AddMessageToLog("Перезагрузка терминала");
                            try
                            {
                                ServiceFunctions.Halt(true, true);
                            }
                            catch
                            { }
                            finally
                            {
                                TerminalTask.ClearTask(70);
                            }
                        }
                    }
                    if (TerminalTask.InTask(71))
                    {
                        Logs.AddMessageToLog("Жесткая перезагрузка терминала");
                        try
                        {
                            ServiceFunctions.Halt(true, true);
                        }
                        catch
                        { }
                        finally
                        {
                            TerminalTask.ClearTask(71);
                        }
                    }
                    if (TerminalTask.InTask(72))
                    {
                        Logs.AddMessageToLog("Перезапуск программы");
                        try
                        {
                            ReStartClient();
                        }
                        catch
                        { }
                        finally
                        {
                            TerminalTask.ClearTask(72);
                        }
                    }
                    if (TerminalTask.InTask(75))
                    {
                        if (ItIsMainPage())
                        {
                            Logs.AddMessageToLog("Выключение терминала");
                            try
                            {
                                ServiceFunctions.Halt(false, true);
                            }
                            catch
                            { }
                            finally
                            {
                                TerminalTask.ClearTask(75);
                            }
                        }
                    }
                    try
                    {
                        if (times.Ping > new TimeSpan(1, 0, 0))
                        {
                            if (DateTime.Now.Subtract(startTime) > new TimeSpan(0, 8, 0))
                            {
                                try
                                {
                                    if (ItIsMainPage() || times.Ping > new TimeSpan(1, 30, 0))
                                    {
                                        Logs.AddMessageToLog("Нет связи. Перезагрузка!");
                                        ServiceFunctions.Halt(true, true);
                                    }
                                }
                                catch
                                { }
                            }
                        }
                    }
                    catch
                    { }
                    #region Суточная перезагрузка
                    if (clientsettings.AutoResetComputer)
                    {
                        DateTime curDate = DateTime.Now;
                        if (curDate.Hour == 3)
                        {
                            if (DateTime.Now.Subtract(startTime) > TimeSpan.FromHours(23))
                            {
                                if (ItIsMainPage())
                                {
                                    Logs.AddMessageToLog("Плановая(суточная) перезагрузка терминала");
                                    try
                                    {
                                        ServiceFunctions.Halt(true, true);
                                    }
                                    catch
                                    { }
                                }
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                #region Обновление спутника
                if (TerminalTask.InTask(21))
                {
                    Logs.AddMessageToLog("Обновление спутника");
                    try
                    {
                        NoParamsDelegate del = new NoParamsDelegate(UpdateSattelite);
                        del.BeginInvoke(null, null);
                    }
                    catch
                    { }
                    finally
                    {
                        TerminalTask.ClearTask(21);
                    }
                }
                #endregion
                #region Отправить файлы логов на сервер
                if (TerminalTask.InTask(101))
                {
                    try
                    {
                        NoParamsDelegate del = new NoParamsDelegate(SendLogsToServer);
                        del.BeginInvoke(null, null);
                    }
                    catch
                    { }
                    finally
                    {
                        TerminalTask.ClearTask(101);
                    }
                }
                #endregion
                #region Отправить файлы с резервной копии
                if (TerminalTask.InTask(63))
                {
                    Logs.AddMessageToLog("Откат обновлений");

                    try
                    {
                        SendFromReservCommand();
                    }
                    catch
                    { }
                    finally
                    {
                        TerminalTask.ClearTask(63);
                    }
                }
                #endregion

                #region Работа терминала (по серверу через задания - либо остановить, либо возобновить)
                if (TerminalTask.InTask(90))
                {
                    TerminalStatus.AddStatus(101);
                    Logs.AddMessageToLog("Работа терминала приостановлена по сигналу сервера");
                    TerminalTask.ClearTask(90);
                }
                if (TerminalTask.InTask(95))
                {
                    TerminalStatus.ClearStatus(101);
                    Logs.AddMessageToLog("Работа терминала возобновлена по сигналу сервера");
                    TerminalTask.ClearTask(95);
                }
                #endregion

                if (serverconnectcount % 30 == 0)
                {
                    Logs.AddMessageToLog(string.Format("Баланс агента: {0}", BalanceForLog));
                }

                #region Перезагрузка купюроприемника
                if (!TerminalStatus.InStatus(250))
                {
                    if (TerminalTask.InTask(27) && ItIsMainPage())
                    {
                        TerminalTask.ClearTask(27);
                        try
                        {
                            if (Wallet != null)
                            {
                                if (Wallet is CashCodeSM)
                                {
                                    Wallet.Reset();
                                    Thread.Sleep(TimeSpan.FromSeconds(5));
                                    Wallet.Reset();
                                    Thread.Sleep(TimeSpan.FromSeconds(5));
                                    Wallet.Reset();
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                #endregion
                #region Сброс баннера на стандартный через 3 минуты (NoPutSForRerender)
                if (TerminalTask.InTask(1090))
                {
                    try
                    {
                        TerminalTask.ClearTask(1090);
                        AdvertWrapper.ChangeAdvert(Advert.Default);
                    }
                    catch
                    { }
                }
                #endregion
                #region Получение списка проблемных провайдеров при ошибках принтера
                if (TerminalTask.InTask(1140))
                {
                    try
                    {
                        string[] ProviderList = WebService.GetProviderTroublesList(PersonData.Data.Terminal_id);
                        ProviderTroublesManager.Instance.saveProviderTroublesList(ProviderList);
                        TerminalTask.ClearTask(1140);
                    }
                    catch (Exception exc)
                    {
                        Logs.AddMessageToLog("Провайдеры, блокируемые при ошибках принтера, загружены не были");
                        Logs.AddToProgrammerLog("Попытка загрузить провайдеры, блокируемые при ошибках принтера");
                        Logs.AddToExceptionLog(exc);
                    }
                }
                #endregion

                #region отправить логи по почте
                if (ParamsTaskTerminal.InTask(10))
                {
                    try
                    {
                        ParamsTaskItem task = ParamsTaskTerminal.GetTask(10);
                        SendLogsToServerForEmail(task.TaskParams["email"]);
                        ParamsTaskTerminal.ClearTask(10);
                    }
                    catch (Exception exc)
                    {
                        Logs.AddToProgrammerLog("Ошибка во время попытки отослать логи на email");
                        Logs.AddToExceptionLog(exc);
                    }
                }
                #endregion

                #region загрузить архивы
                if (ParamsTaskTerminal.InTask(11))
                {
                    try
                    {
                        ParamsTaskItem task = ParamsTaskTerminal.GetTask(11);
                        string directory = string.Empty;
                        List<string> fileNames = new List<string>();
                        foreach (string key in task.TaskParams.Keys)
                        {
                            if (key == "directory")
                            {
                                directory = task.TaskParams[key];
                            }
                            else
                            {
                                fileNames.Add(task.TaskParams[key]);
                            }
                        }
                        if (!string.IsNullOrEmpty(directory) && fileNames.Count > 0)
                        {
                            Action<string, List<string>> method = UpdateArchivesMethod;
                            method.BeginInvoke(directory, fileNames, null, null);
                        }
                        ParamsTaskTerminal.ClearTask(11);
                    }
                    catch (Exception exc)
                    {
                        Logs.AddToProgrammerLog("Ошибка во время загрузки архивов");
                        Logs.AddToExceptionLog(exc);
                    }
                }
                #endregion

                #region задание обновления прошивки купюроприемника.
                if (TerminalStatus.InStatus(250))
                {
                    ParamsTaskTerminal.ClearTask(12);
                }
                if (ParamsTaskTerminal.InTask(12) || (clientsettings.IsFirmwareDelayed && !TerminalTask.InTask(72)))
                {
                    if (ParamsTaskTerminal.InTask(12))
                    {
                        FirmwareDownloadError = false;
                        FirmwareDownloadCount = 1;
                        FirmwareFileName = "";
                        clientsettings.IsFirmwareDelayed = false;
                        clientsettings.FirmwareName = string.Empty;
                        Logs.AddMessageToLog("Получено задание обновления прошивки купюроприемника");
                    }
                    else if (clientsettings.IsFirmwareDelayed)
                    {
                        Logs.AddMessageToLog("Запуск отложенной попытки обновления прошивки купюроприемника. " + clientsettings.FirmwareName);
                    }
                    try
                    {
                        if (!string.IsNullOrEmpty(validator_name) && validator_name.Contains("SME-RU"))
                        {
                            string folderName = "Firmware";
                            string zipName = null;
                            
                            if (ParamsTaskTerminal.InTask(12))
                            {
                                ParamsTaskItem task = ParamsTaskTerminal.GetTask(12);
                                if (task.TaskParams.Count > 0)
                                {
                                    if (task.TaskParams["firmware"] != null)
                                    {
                                        zipName=task.TaskParams["firmware"] + ".zip";
                                    }
                                }
                            }
                            else if (clientsettings.IsFirmwareDelayed)
                            {
                                if (!string.IsNullOrEmpty(clientsettings.FirmwareName))
                                {
                                    zipName = FirmwareFileName;
                                }
                            }
                            if (!string.IsNullOrEmpty(zipName))
                            {
                                Action<string, List<string>> method = FirmwareDownload;
                                method.BeginInvoke(folderName, new List<string>() { zipName }, null, null);
                            }
                            ParamsTaskTerminal.ClearTask(12);
                        }
                        else
                        {
                            ParamsTaskTerminal.ClearTask(12);
                            Logs.AddMessageToLog("Внимание! Удаленная прошивка возможна только c текущей версией прошивки SME-RU");
                            Logs.AddToProgrammerLog("Внимание! Удаленная прошивка возможна только c текущей версией прошивки SME-RU");
                        }
                    }
                    catch (Exception exc)
                    {
                        Logs.AddToProgrammerLog("Ошибка во время загрузки файла прошивки валидатора с сервера");
                        Logs.AddToExceptionLog(exc);
                    }
                }
                #endregion

                #region выхлючить монитор в ночь
                if (clientsettings.DoTurnOff)
                {
                    try
                    {
                        DateTime currentDate = DateTime.Now;
                        TimeSpan currentTime = currentDate.TimeOfDay;

                        if (!clientsettings.TurnOffNextDay)
                        {
                            if ((currentTime >= clientsettings.TurnOffBegin) && (currentTime < clientsettings.TurnOffEnd))
                            {
                                Turn(pelranix.ServiceFunctions.DispalyMode.Off);
                            }
                            else
                            {
                                Turn(pelranix.ServiceFunctions.DispalyMode.On);
                            }
                        }
                        else
                        {
                            if (((currentTime >= clientsettings.TurnOffBegin) && (currentTime > clientsettings.TurnOffEnd))
                                ||
                                ((currentTime < clientsettings.TurnOffBegin) && (currentTime < clientsettings.TurnOffEnd)))
                            {
                                Turn(pelranix.ServiceFunctions.DispalyMode.Off);
                            }
                            else
                            {
                                Turn(pelranix.ServiceFunctions.DispalyMode.On);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Logs.AddMessageToLog("Ошибка включения-выключения монитора терминала");
                        Logs.AddToExceptionLog(exc);
                    }
                }
                #endregion  
                #region Снятие Z - отчета
                if (FiscalOnline54_PrinterForMainForm == null && (DoFiscalOperation))
                {
                    try
                    {
                        if (!TerminalStatus.InStatus(80))
                        {
                            TerminalStatus.AddStatus(80);
                        }
                        if (TerminalStatus.InStatus(85))
                        {
                            if (clientsettings.RealFiscalizationMode == PaymentFiscalizationMode.Cheque)
                            {
                                TerminalStatus.ClearStatus(85);
                            }
                        }
                        else
                        {
                            if (clientsettings.RealFiscalizationMode == PaymentFiscalizationMode.ZReport ||
                                clientsettings.RealFiscalizationMode == PaymentFiscalizationMode.Tag1008)
                            {
                                TerminalStatus.AddStatus(85);
                            }
                        }

                        DateTime currentDate = DateTime.Now;
                        bool withOutFlag = currentDate.Date > ZReportBase.ZReportInfo.LastReportDate.Date && clientsettings.ZReportSchedule && currentDate.Hour >= clientsettings.ZReportTime;
                        bool queue = ((currentDate.Date.AddDays(-1) > ZReportBase.ZReportInfo.LastReportDate.Date) && clientsettings.ZReportSchedule && TerminalStatus.InStatus(81));
                        bool success = false;

                        if (queue)
                        {
                            if (!(CurrentPageType is VELRELIN_EnterSumm) && !(CurrentPageType is Plat_EnterSumm) && !(CurrentPageType is NorteRia_EnterSumm) && !(CurrentPageType is Regional_EnterSumm))
                            {
                                try
                                {
                                    Logs.AddMessageToLog("Начало снятия пропущенного Z-отчета");
                                    success = FiscalPrinterForMainForm.ZReport();
                                    if (success)
                                    {
                                        TerminalStatus.ClearStatus(81);
                                        Logs.AddMessageToLog("Z-отчет снят успешно");
                                        if (clientsettings.FiscalBuffer)
                                        {
                                            ZReportBase.ZReportInfo.ReportsInBuffer++;
                                            Logs.AddMessageToLog(string.Format("В буфере ККМ находится {0} Z-отчетов", ZReportBase.ZReportInfo.ReportsInBuffer));
                                        }
                                        ZReportBase.Save();
                                    }
                                    else
                                    {
                                        Logs.AddMessageToLog("Ошибка снятния пропущенного Z-отчета");
                                    }
                                }
                                catch (Exception exc)
                                {
                                    Logs.AddToExceptionLog("Снятие пропущенного Z-отчета", exc);
                                }
                            }
                        }
                        else if (withOutFlag)
                        {
                            if (!(CurrentPageType is VELRELIN_EnterSumm) && !(CurrentPageType is Plat_EnterSumm) && !(CurrentPageType is NorteRia_EnterSumm) && !(CurrentPageType is Regional_EnterSumm))
                            {
                                try
                                {
                                    Logs.AddMessageToLog("Начало снятия Z-отчета по расписанию");
                                    success = FiscalPrinterForMainForm.ZReport();
                                    if (success)
                                    {
                                        if (TerminalStatus.InStatus(81))
                                        {
                                            TerminalStatus.ClearStatus(81);
                                        }
                                        Logs.AddMessageToLog("Z-отчет снят успешно");
                                        if (clientsettings.FiscalBuffer)
                                        {
                                            ZReportBase.ZReportInfo.ReportsInBuffer++;
                                            Logs.AddMessageToLog(string.Format("В буфере ККМ находится {0} Z-отчетов", ZReportBase.ZReportInfo.ReportsInBuffer));
                                        }
                                        ZReportBase.ZReportInfo.LastReportDate = currentDate;
                                        ZReportBase.Save();
                                    }
                                    else
                                    {
                                        Logs.AddMessageToLog("Ошибка снятния Z-отчета по расписанию");
                                    }
                                }
                                catch (Exception exc)
                                {
                                    Logs.AddToExceptionLog("Снятие Z-отчета по расписанию", exc);
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Logs.AddToProgrammerLog("Ошибка во время снятия Z-отчета");
                        Logs.AddToExceptionLog(exc);
                    }
                }
                else
                {
                    if (FiscalOnline54_PrinterForMainForm == null)
                    {
                        if (TerminalStatus.InStatus(80))
                        {
                            TerminalStatus.ClearStatus(80);
                        }
                        if (TerminalStatus.InStatus(81))
                        {
                            TerminalStatus.ClearStatus(81);
                        }
                        if (TerminalStatus.InStatus(82))
                        {
                            TerminalStatus.ClearStatus(82);
                        }
                    }
                }
                #endregion
                #region Прогноз погоды
                bool needRequestWeather = false;
                if (agentdetailsdictonary.ContainsKey("WeatherCityId"))
                {
                    needRequestWeather = !string.IsNullOrEmpty(agentdetailsdictonary["WeatherCityId"]);
                }
                if (clientsettings.ShowWeather)
                {
                    if (needRequestWeather && weatherUnSuccessCounter < 5)
                    {
                        try
                        {
                            DateTime currentWeatherTime = WeatherManager.Instance.GetActualWeatherTime();
                            if (currentWeatherTime.AddHours(6) < DateTime.Now)
                            {
                                if (DateTime.Now.Subtract(lastWeatherRequest) > TimeSpan.FromHours(1))
                                {
                                    lastWeatherRequest = DateTime.Now;
                                    string actualWeather = WebService.GetWeatherAsXml(PersonData.Data.Terminal_id);
                                    if (!string.IsNullOrEmpty(actualWeather))
                                    {
                                        WeatherManager.Instance.ReloadWeather(actualWeather);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            weatherUnSuccessCounter++;
                            Logs.AddToProgrammerLog("Ошибка во время попытки запроса погоды с сервера");
                        }
                    }
                }
                #endregion
                #region Статус комиссионных платежей
                if (UncomissionPayments > 2)
                {
                    TerminalStatus.AddStatus(170);
                }
                else
                {
                    TerminalStatus.ClearStatus(170);
                }
                #endregion
                #region Статус платежей с нулевой комиссией
                if (ZeroCountPayments > 4)
                {
                    TerminalStatus.AddStatus(160);
                }
                else
                {
                    TerminalStatus.ClearStatus(160);
                }
                #endregion
                #region Статус неотправленных платижей
                if (PaymentBase.PaymentCount > 3)
                {
                    TerminalStatus.AddStatus(1010);
                }
                else
                {
                    TerminalStatus.ClearStatus(1010);
                }
                #endregion
                #region Определение статуса принтера
                if (clientsettings.NoWorkPrinter)
                {
                    if (TerminalStatus.InStatus(11) || TerminalStatus.InStatus(12) || TerminalStatus.InStatus(13) || TerminalStatus.InStatus(14))
                    {
                        TerminalStatus.AddStatus(102);
                    }
                    else
                    {
                        TerminalStatus.ClearStatus(102);
                    }
                }
                else
                {
                    TerminalStatus.ClearStatus(102);
                }
                #endregion
                #region Определение статуса верного пинга с сервера
                try
                {
                    if (TerminalTask.InTask(81))
                    {
                        clientsettings.NoWorkPing = !WebService.GetNoWorkPing(PersonData.Data.Terminal_id);
                        TerminalTask.ClearTask(81);
                    }
                }
                catch (NoSuccessCallException)
                { }
                catch (Exception exc)
                {
                    Logs.AddToProgrammerLog("Ошибка при обновлении базы плательщиков");
                    Logs.AddToExceptionLog(exc);
                }
                if (clientsettings.NoWorkPing)
                {

                    if (DateTime.Now.Subtract(times.Last_ping_success) >= TimeSpan.FromMinutes(30))
                    {
                        TerminalStatus.AddStatus(103);
                    }
                    else
                    {
                        TerminalStatus.ClearStatus(103);
                    }
                }
                else
                {
                    TerminalStatus.ClearStatus(103);
                }
                #endregion
                #region Определение статуса об отсутствии зачислений за 6 часов
                if (clientsettings.NoWorkPayment)
                {
                    if (PaymentBase.PaymentCount >= 10)
                    {
                        TerminalStatus.AddStatus(104);
                    }
                    else
                    {
                        TerminalStatus.ClearStatus(104);
                    }
                }
                else
                {
                    TerminalStatus.ClearStatus(104);
                }
                #endregion
                #region Определение статуса фискального чека на счетчике чеков
                try
                {
                    bool dontCheck = true;
                    if (clientsettings.UseCheckCounter && CheckCounterBase.Info != null && CheckCounterBase.Info.Maximum > 0)
                    {
                        if (CheckCounterBase.Info.Percentage <= 0.05)
                        {
                            TerminalStatus.AddStatus(240);
                            dontCheck = false;
                        }
                        else if (CheckCounterBase.Info.Percentage <= 0.2)
                        {
                            TerminalStatus.AddStatus(230);
                            dontCheck = false;
                        }
                    }
                    if (!clientsettings.UseCheckCounter || dontCheck)
                    {
                        if (TerminalStatus.InStatus(230))
                        {
                            TerminalStatus.ClearStatus(230);
                        }
                        if (TerminalStatus.InStatus(240))
                        {
                            TerminalStatus.ClearStatus(240);
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logs.AddToExceptionLog("Ошибка во время определния статуса счетчика чеков", exc);
                }
                #endregion
                #region Получение настроек фискализации
                try
                {
                    if (TerminalTask.InTask(1170))
                    {
                        string answer = WebService.GetFiscalizationParams();
                        if (!string.IsNullOrEmpty(answer))
                        {
                            try
                            {
                                FiscalizationSettingsManager.Instance.ApplySettingsFromServer(answer);
                            }
                            catch(IOException)
                            {
                                Logs.AddToProgrammerLog("Не удалось сохранить параметры фискализации в локальном файле");
                            }
                            catch (Exception exc)
                            {
                                Logs.AddToExceptionLog("Параметры фискализации", exc);
                            }
                            
                            if (FiscalizationSettingsManager.Instance.Fiscalization != null)
                            {
                                if (FiscalizationSettingsManager.Instance.Fiscalization.VirtualEklz != null)
                                {
                                    VirtualEklzParams vEklz = FiscalizationSettingsManager.Instance.Fiscalization.VirtualEklz;
                                    pelranix.VirtualEklz.Reload(vEklz.CheckNumber, vEklz.DocumentNumber, vEklz.KPKNumber, vEklz.EKLZNumber, vEklz.SerialNumber, vEklz.TYN);
                                }
                                TerminalTask.ClearTask(1170);
                            }
                            else
                            {
                                Logs.AddMessageToLog("Ошибка применения параметров фискализации терминала");
                            }
                        }
                        else
                        {
                            Logs.AddMessageToLog("Параметры фискализации получены в некорректном формате");
                        }
                        
                    }
                }
                catch (Exception exc)
                {
                    Logs.AddMessageToLog("Ошибка получения параметров фискализации терминала");
                    Logs.AddToProgrammerLog(string.Format("Ошибка получения параметров фискализации терминала:\r\n{0}", exc.ToString()));
                }
                #endregion
                #region Uvagin (Проверка связи с фискальным сервером)
                if (TerminalStatus.InStatus(400))
                {
                    if (serverconnectcount%5 == 0)
                    {
                        try
                        {
                            CheckFiscalServerIsWork();
                        }
                        catch(Exception ex)
                        {
                            Logs.AddMessageToLog("Ошибка получения статуса фискального сервера");
                        }
                    }
                }
                #endregion
                #region Установка типа третьей кнопки
                if(TerminalTask.InTask(1016))//  1016 - задача для установки третьей кнопки на главном экране
                {
                    try
                    {
                        int answer = WebService.GetThirdButton();
                        if (answer != 0)
                        {//0 - задача не найдена
                            ThirdButtonType ThirdButtonType = (ThirdButtonType) answer;

                            if (ThirdButtonType == ThirdButtonType.Template)
                            {
                                try
                                {
                                    pelranix.ThirdButtonTemplate.ThirdButtonTemplate template = WebService.GetThirdButtonTemplate();
                                    if (!string.IsNullOrEmpty(template.Name) && template.Providers != null)
                                    {
                                        pelranix.ThirdButtonTemplate.ThirdButtonTemplateManager.Instance.SaveTemplate(template);
                                        IntegratorGlobalSettings.ButtonType = ThirdButtonType;
                                        IntegratorGlobalSettings.ThirdButtonIsChanged = true;
                                        clientsettings.ThirdButtonCurrent = answer;
                                        TerminalTask.ClearTask(1016);
                                    }
                                    else
                                    {
                                        Logs.AddMessageToLog("Параметры шаблона третьей кнопки получены в некорректном формате");
                                    }
                                }
                                catch(Exception exc)
                                {
                                    Logs.AddMessageToLog("Ошибка получения шаблона третьей кнопки");
                                }
                            }
                            else if (answer == (int)ThirdButtonType.SlotLotoStatus && banproviders.Contains("5999"))
                            {
                                TerminalTask.ClearTask(1016);
                            }
                            else
                            {
                                IntegratorGlobalSettings.ButtonType = ThirdButtonType;
                                IntegratorGlobalSettings.ThirdButtonIsChanged = true;
                                clientsettings.ThirdButtonCurrent = answer;
                                TerminalTask.ClearTask(1016);
                            }

                        }
                        else
                        {//если третья кнопка на сервере не установлена
                            IntegratorGlobalSettings.ButtonType = ThirdButtonType.ThirdDefault;
                            IntegratorGlobalSettings.ThirdButtonIsChanged = true;
                            clientsettings.ThirdButtonCurrent = answer;
                            TerminalTask.ClearTask(1016);
                        }
                    }
                    catch
                    {
                        Logs.AddMessageToLog("Ошибка получения значения для установки третьей кнопки");
                    }
                }
                #endregion
                #region Статус номерных емкостей
                try
                {
                    if (RecognizeTotalCountCall >= 10)
                    {
                        double iRecognizeSuccessCall = ((double)RecognizeSuccessCountCall) / ((double)RecognizeTotalCountCall);
                        if (iRecognizeSuccessCall < 0.7)
                        {
                            TerminalStatus.AddStatus(40);
                        }
                        else
                        {
                            if (TerminalStatus.InStatus(40))
                            {
                                TerminalStatus.ClearStatus(40);
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logs.AddToProgrammerLog("Статус номерных емкостей");
                    Logs.AddToExceptionLog(exc);
                }
                #endregion
                #region Обновление прошивки купюроприемника
                bool firmwareLoaded = false;
                if (!TerminalStatus.InStatus(250))
                {
                    lock (firmwareLocker)
                    {
                        firmwareLoaded = FirmwareIsLoaded;
                    }
                    if (firmwareLoaded)
                    {
                        if (!ItsEnterSummPage())
                        {
                            Logs.AddMessageToLog("Проверка возможности запустить прошивку валидатора - успешно!");
                            if (!string.IsNullOrEmpty(localFirmwarePath))
                            {
                                try
                                {
                                    if (Wallet is CashCodeSM)
                                    {
                                        ((CashCodeSM)Wallet).Reset();
                                        Thread.Sleep(1000);
                                        Action<string> del = CashCode_FirmwareUpdate;
                                        del.BeginInvoke(localFirmwarePath, null, null);

                                    }
                                }
                                catch (Exception exc)
                                {
                                    Logs.AddMessageToLog("Ошибка прошивки валидатора");
                                    Logs.AddToExceptionLog("Ошибка-3 прошивки валидатора", exc);
                                }
                            }
                            else
                            {
                                Logs.AddToProgrammerLog("Имя файла прошивки не определено");
                            }
                        }
                        else
                        {
                            Logs.AddMessageToLog("Проверка возможности запустить прошивку валидатора - НЕ успешно!");
                        }
                    }
                }
                #endregion
                #region QIWI Payment Check
                if (TerminalTask.InTask(1290))
                {
                    try
                    {
                        TerminalTask.ClearTask(1290);
                    }
                    catch(NoSuccessCallException)
                    { }
                    catch(Exception exc)
                    {
                        Logs.AddToProgrammerLog("Получение параметра использования предпроцессинга QIWI");
                        Logs.AddToExceptionLog(exc);
                    }
                }
                #endregion
                #region Временная разлочка сусанны для долины
                if (TerminalTask.InTask(1310))
                {
                    try
                    {
                        TerminalTask.ClearTask(1310);
                        if (WebService.GetCityGwAccess(PersonData.Data.Terminal_id))
                        {
                            string[] cityProviders =
                                new string[]
                              {
                                  "802", "803", "804", "805", "806", "807", "808", "809", "810", "811", "812", "813", "814", "815", "816", "817", "818", "819", "820", "821", "822", "823", "824", "825", "2137", "2138", "901e"
                              };
                            if (PersonData.Data.Terminal_id == 9190456)
                            {
                                foreach (string trimProvider in cityProviders)
                                {
                                    pelranix.MenuItem csProvider = UIDataLayerManager.GetProviderByServiceId(trimProvider);
                                    if (csProvider != null)
                                    {
                                        csProvider.ProviderType = PaymentClientTypeProvider.Normal;
                                    }
                                }
                            }
                        }
                    }
                    catch (NoSuccessCallException)
                    {}
                    catch (Exception exc)
                    {
                        Logs.AddToExceptionLog(exc);
                    }
                }
                #endregion

                #region Получение параметров автозагрузки терминала из мониторинга
                if (TerminalTask.InTask(1320))//autorun
                {
                    try
                    {
                        string answer = WebService.GetRegistrySetting(PersonData.Data.Terminal_id);
                        if (!string.IsNullOrEmpty(answer))
                        {
                            answer = answer.ToLower();
                            if (answer.Contains("integrator.exe"))
                            {
                                answer = Environment.CurrentDirectory + "\\Integrator.exe";
                                foreach (string arg in args)
                                {
                                    answer += " " + arg;
                                }
                            }
                            RegistryKey localMachine = null;
                            if (RegistryExtensions.IsOS64Bit())
                            {
                                localMachine = RegistryExtensions.OpenBaseKey(RegistryHive.LocalMachine, RegistryExtensions.RegistryHiveType.RegistryHive64);
                            }
                            else
                            {
                                localMachine = Registry.LocalMachine;
                            }
                            RegistryKey shellKey = localMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon", true);
                            if(shellKey!=null)
                            {
                                shellKey.SetValue("Shell", answer, RegistryValueKind.String);
                                shellKey.Flush();
                                shellKey.Close();
                            }
                            Logs.AddMessageToLog("Параметры автозагрузки успешно изменены в реестре");
                        }
                        TerminalTask.ClearTask(1320);
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch
                    { }
                }
                #endregion

                #region Получение параметров банкнотника из мониторинга
                if (TerminalTask.InTask(1330))//Banknotes
                {
                    try
                    {
                        Dictionary<int, bool> answer = WebService.GetBanknotesSetting(PersonData.Data.Terminal_id);
                        if (answer != null)
                        {
                            pelranix.Settings.ValidatorSettings newSettings = new pelranix.Settings.ValidatorSettings
                            {
                                Nominal1 = answer[10],
                                Nominal2 = answer[50],
                                Nominal3 = answer[100],
                                Nominal4 = answer[500],
                                Nominal5 = answer[1000],
                                Nominal6 = answer[5000],
                                Nominal8 = answer[200],
                                Nominal9 = answer[2000]
                            };
                            new pelranix.Settings.ValidatorSettingsManager().Serialize(newSettings);
                            clientsettings.ValidatorSettingsIsSet = true;
                        }
                        Logs.AddMessageToLog("Доступные для приема купюры успешно выставлены");
                        TerminalTask.ClearTask(1330);
                    }
                    catch (NoSuccessCallException)
                    { }
                    catch
                    { }
                }
                #endregion
            }
            catch (Exception exc)
            {
                Logs.AddToProgrammerLog("Ошибки в ServerConnectForSending."+exc.Message);
                Logs.AddToExceptionLog(exc);
            }
            finally
            {
                Logs.LogNotEnableFlag = false;
                lock (this)
                {
                    ServerConnectForSendingIsRuning = false;
                }
            }
        }

    }
}
