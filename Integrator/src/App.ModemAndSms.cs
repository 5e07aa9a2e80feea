/*
 * Runs the terminal's bill-acceptor polling thread, its modem and dial-up link, SMS status alerts,
 * and the device properties the main form reads. ModemListenerMethod2 does most of the work. The
 * connection-closed handler sets ResetModemTask and queues that method on a pool thread. The
 * method then decides whether the modem needs a reset, sends any pending SMS, runs the
 * reset-and-probe sequence, and dials up to three times. After a successful open,
 * ServerConnectForSending runs once a 10-second wait has passed. Fields keep state between runs:
 * ResetModemTask, SmsIsRequired, pendingSmsText, lastRequaredResetSetTime, and the flags
 * checkPort, modemidWas, wasProvider and apnWasSet, which skip a step once it has succeeded.
 */
using System;
using System.ServiceModel;
using System.Windows;
using System.Threading;
using ClientServer;
using pelranix;
using System.Runtime;
using devices;

namespace Integrator
{
    public partial class App : Application, IDisposable
    {
        /// <summary>
        /// Starts the wallet's StartCycle loop on a new background thread held in CCNETEmty. This
        /// happens only when the current page is one of the listed offer pages, or when the caller
        /// passes notWorkingForm = true. Only CashCodeSM and JCM wallets are handled; for any other
        /// wallet, or a null one, nothing starts. Errors are logged and not rethrown, so a caller
        /// cannot tell whether the thread actually started.
        /// </summary>
        internal void StartCCNETEmtyCycle(bool notWorkingForm = false)
        {
            try
            {
                // KillCCNETCycle repeats the same page-type test. If a page type is added to one
                // list and not the other, a cycle can be started on a page where that method will
                // not stop it.
                if ((this.CurrentPageType is VELRELIN_OfferPage) || (this.CurrentPageType is Plat_OfferPage) ||
                    (this.CurrentPageType is Regional_OfferPage) || (this.CurrentPageType is NorteRia_OfferPage) ||
                    (this.CurrentPageType is Tenge_OfferPage) || (this.CurrentPageType is PinPad_Offer) ||
                    (notWorkingForm))
                {
                    // Both wallet branches store their thread in the single CCNETEmty field, so at
                    // most one polling thread is tracked at a time.
                    if ((this.Wallet != null) && (this.Wallet is devices.CashCodeSM))
                    {
                        if (CCNETEmty != null && CCNETEmty.IsAlive)
                        {
                            // The running poll is aborted before the field is overwritten;
                            // otherwise its reference would be lost while it keeps talking to the
                            // device. The 30 ms pause gives the aborted thread a moment to unwind
                            // before the new one opens the device.
                            CCNETEmty.Abort();
                            Thread.Sleep(30);
                        }

                        try
                        {
                            ThreadStart threadStart = new ThreadStart(((CashCodeSM)Wallet).StartCycle);
                            CCNETEmty = new Thread(threadStart);
                            // As a background thread, the poll does not keep the process alive
                            // when the application exits.
                            CCNETEmty.IsBackground = true;
                            CCNETEmty.Start();
                        }
                        catch (Exception ex)
                        {
                            Logs.AddToProgrammerLog("Ошибка создания потока  StartCCNETEmtyCycle");
                            Logs.AddToExceptionLog(ex);
                        }
                    }

                    // Same abort-then-start steps for a JCM wallet, calling JCM.StartCycle.
                    if ((this.Wallet != null) && (this.Wallet is devices.JCM))
                    {
                        if (CCNETEmty != null && CCNETEmty.IsAlive)
                        {
                            CCNETEmty.Abort();
                            Thread.Sleep(30);
                        }

                        try
                        {
                            ThreadStart threadStart = new ThreadStart(((JCM)Wallet).StartCycle);
                            CCNETEmty = new Thread(threadStart);
                            CCNETEmty.IsBackground = true;
                            CCNETEmty.Start();
                        }
                        catch (Exception ex)
                        {
                            Logs.AddToProgrammerLog("Ошибка создания потока  StartCCNETEmtyCycle");
                            Logs.AddToExceptionLog(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Outer catch covers failures in the page-type and wallet checks. Only the method
                // name and the exception are logged.
                Logs.AddToProgrammerLog("internal void StartCCNETEmtyCycle()");
                Logs.AddToExceptionLog(ex);
            }
        }

        // Убиваем циклический опрос купюроприёмников
        internal void KillCCNETCycle(bool notWorkingForm = false)
        {
            try
            {
                // Stopping is cooperative. Unlike the start path, it does not abort CCNETEmty; it
                // only sets StopCycle on the wallet and waits 30 ms. When the loop actually ends
                // depends on how the wallet's cycle reacts to that flag. The thread reference in
                // CCNETEmty is left in place.
                if ((this.CurrentPageType is VELRELIN_OfferPage) || (this.CurrentPageType is Plat_OfferPage) ||
                    (this.CurrentPageType is Regional_OfferPage) || (this.CurrentPageType is NorteRia_OfferPage) ||
                    (this.CurrentPageType is Tenge_OfferPage) || (this.CurrentPageType is PinPad_Offer) ||
                    (notWorkingForm))
                {
                    // Exceptions while setting the flag are caught here and logged without their
                    // details; only failures outside these blocks reach the outer catch.
                    if ((this.Wallet != null) && (this.Wallet is devices.CashCodeSM))
                    {
                        try
                        {
                            ((CashCodeSM)Wallet).StopCycle = true;
                            Thread.Sleep(30);
                        }
                        catch (Exception) { Logs.AddToProgrammerLog("Ошибка остановке потока  StartCCNETEmtyCycle"); }
                    }
                    if ((this.Wallet != null) && (this.Wallet is devices.JCM))
                    {
                        try
                        {
                            ((JCM)Wallet).StopCycle = true;
                            Thread.Sleep(30);
                        }
                        catch (Exception) { Logs.AddToProgrammerLog("Ошибка остановке потока  StartCCNETEmtyCycle"); }
                    }
                }
            }
             catch (Exception ex)
             {
                 Logs.AddToExceptionLog(ex);
                 Logs.AddToProgrammerLog("internal void KillCCNETCycle()");
             }
        }

        /// <summary>
        /// Called when ConnectionWrapper reports the link as open. The work is pushed to a pool
        /// thread through delegate BeginInvoke, so whatever raises the event is not held up by the
        /// 10-second wait that follows.
        /// </summary>
        private void ConnectionWrapper_onConnectionOpen(object sender, EventArgs e)
        {
            Action a = ConnectionWrapper_onConnectionOpenM;
            // Открываем соединение
            a.BeginInvoke(null, null);
        }

        private void ConnectionWrapper_onConnectionOpenM()
        {
            // The server connection starts 10 seconds after the open event, with a null state
            // argument.
            Thread.Sleep(TimeSpan.FromSeconds(10));
            ServerConnectForSending(null);
        }


        /// <summary>
        /// Called when the internet link drops. ResetModemTask is set before the listener is
        /// queued, so the queued run sees the request. Whether a reset actually happens is still
        /// subject to the 3-minute throttle inside ModemListenerMethod2.
        /// </summary>
        private void ConnectionWrapper_onConnectionClosed(object sender, EventArgs e)
        {
            Logs.AddMessageToLog("Подключение к интернет оборвано");

            // This flag is also cleared by a later successful dial whose connection test passes,
            // so a recovered link withdraws the reset request.
            ResetModemTask = true;

            // Ставим заявку на переподключение
            Action<object> a = new Action<object>(ModemListenerMethod2);
            // If a listener run is already in progress, this queued run returns at once because of
            // the ModemListenerMethod_IsExecute check. The request survives only through
            // ResetModemTask.
            a.BeginInvoke(null, null, null);
        }

        // Alert text waiting to be delivered by SMS; kept until a send succeeds.
        private string pendingSmsText = string.Empty;

        /// <summary>
        /// One pass of modem supervision, run on a pool thread. A pass goes: local-network
        /// shortcut, lazy wrapper creation, decide whether a reset is needed, send a pending SMS,
        /// run the reset and probe sequence if required, then dial if the modem network is
        /// unavailable. Many steps sleep for 10 to 60 seconds, so a pass can take minutes. The
        /// ModemListenerMethod_IsExecute flag keeps runs from overlapping, and the finally of the
        /// main try clears it.
        /// </summary>
        private void ModemListenerMethod2(object state)
        {
            // The check and the set below are separate steps, so the guard relies on runs not
            // being started at exactly the same moment.
            if (ModemListenerMethod_IsExecute)
                return;

            ModemListenerMethod_IsExecute = true;
            SetLowPriorityForCurrentThread();

            // In local-network mode there is no modem work. The provider, signal value and modem
            // name are set to fixed values, the server connection is started asynchronously, and
            // the pass ends before the modem try block begins.
            if (mSettings.Is_local)
            {
                this.CurrentProvider = SimProvider.LocalNet;
                this.SignalQuality = 6;
                modem_name = "LOCAL NETWORK";
                Logs.AddMessageToLog("Установлено соединение по локальной сети");

                // Открываем соединение
                Action<object> a_local = new Action<object>(ServerConnectForSending);
                a_local.BeginInvoke(null, null, null);

                return;
            }

            try
            {
                // This local flag gathers three possible reasons for a reset: first creation of
                // the wrapper, long silence from the cloud, and a pending ResetModemTask.
                bool resetIsRequired = false;

                // Создать обёртку для модема
                if (mWrapper == null)
                {
                    // The wrapper is created only while mWrapper is null. Because the handlers are
                    // subscribed inside this block, they are attached once, not on every pass.
                    mWrapper = new ATModemWrapper(mSettings.ComPort);

                    ConnectionWrapper.onConnectionClosed += new EventHandler(ConnectionWrapper_onConnectionClosed);
                    ConnectionWrapper.onConnectionOpen += new EventHandler(ConnectionWrapper_onConnectionOpen);

                    // Первая инициализация (не перезагрузка)
                    resetIsRequired = true;
                    // Stamping the time here makes the 3-minute throttles below count from the
                    // first initialisation.
                    lastRequaredResetSetTime = DateTime.Now;

                    // Used only for the log line. It shows "автоопределение" (auto-detection) when
                    // no APN string is configured.
                    string attention_str = "автоопределение";
                    if (!string.IsNullOrEmpty(mSettings.APNString))
                    {
                        attention_str = mSettings.APNString;
                    }
                    Logs.AddMessageToLog("Парметры соединения с интернет: порт модема - " + mSettings.ComPort + ", название подключения - " + mSettings.CurrentConnectionName + ", строка инициализации - " + attention_str + ", номер дозвона: " + devices.ConnectionWrapper.GetNumberToDial(mSettings.CurrentConnectionName));
                }

                // Есть ситуации, в которых модем неожиданно встаёт
                if (
                    // Если от облака долго нет известий
                    ((times.Ping > new TimeSpan(0, 10, 0)) || TerminalStatus.InStatus((long)StatusNetSmsIndex.ModemNoCommOrNoCloudComm)) &&
                    // И прошло более 8 минут со времени запуска программы
                    (DateTime.Now.Subtract(startTime)) > new TimeSpan(0, 8, 0) &&
                    // И пора бы перевыполнить запрос, чтобы не забивать лог
                     DateTime.Now.Subtract(this.lastRequaredResetSetTime) > TimeSpan.FromMinutes(3)
                   )
                {
                    // A reset is requested when all three conditions hold: the cloud ping age
                    // exceeds 10 minutes or the no-communication status is set; the program has
                    // run for over 8 minutes; and the last reset stamp is over 3 minutes old.
                    // Example: ping age 12 min, uptime 20 min, last stamp 5 min ago gives a reset.
                    // With the last stamp 2 min ago, the pass skips the reset.
                    resetIsRequired = true;
                    lastRequaredResetSetTime = DateTime.Now;
                }

                // Если была отправлена заявка на перезапуск модема
                if (this.ResetModemTask)
                {
                    // The request is consumed even when the throttle blocks it. Example: a request
                    // arriving 1 minute after the last stamp is cleared with no reset. Only a new
                    // request, or the cloud-silence rule, can trigger one later.
                    this.ResetModemTask = false; // Сразу же обнуляем заявку

                    // Но делаем это не чаще, чем раз в 3 минуты, чтобы не забивать лог
                    if (
                        DateTime.Now.Subtract(this.lastRequaredResetSetTime) > TimeSpan.FromMinutes(3)
                       )
                    {
                        resetIsRequired = true;
                        lastRequaredResetSetTime = DateTime.Now;
                    }
                }

                // Отправка СМС
                string smstext = string.Empty;
                // New alert text is built only when no SMS is pending, smsSettings exists, and 30
                // minutes have passed since lastSmsSendingTime. The time is stamped even when the
                // text comes back empty, so device status is sampled for SMS at most once per 30
                // minutes.
                if (!SmsIsRequired && (DateTime.Now.Subtract(this.lastSmsSendingTime)) > new TimeSpan(0, 30, 0) && (smsSettings != null))
                {
                    smstext = GetSMSText(smsSettings);
                    if (!string.IsNullOrEmpty(smstext))
                    {
                        // The text is kept in the field because GetSMSText updates SMSStates as it
                        // builds text. Calling it again would not produce the same alert, so a
                        // retry has to reuse the stored text.
                        pendingSmsText = smstext;
                        this.SmsIsRequired = true;
                    }
                    lastSmsSendingTime = DateTime.Now;
                }

                #region Отправка СМС
                // SmsIsRequired stays set until SendSMS returns true, so a failed send is retried
                // on every later run. On a retry the text kept in pendingSmsText is sent again.
                if (SmsIsRequired)
                {
                    // Any active internet connection is closed before the modem is asked to send
                    // the SMS. Each close attempt is followed by a 10-second pause, and
                    // CloseActiveConnections2 is tried if the first method leaves connections
                    // open.
                    if (ConnectionWrapper.ActiveConnectionsExists)
                    {
                        Logs.AddMessageToLog("Найдены активные соединения с интернет. Разрыв соединений...");

                        if (ConnectionWrapper.CloseActiveConnections())
                        {
                            Logs.AddMessageToLog("Активные соединения с интернет закрыты.");
                            Thread.Sleep(10000);
                        }

                        if (ConnectionWrapper.ActiveConnectionsExists)
                        {
                            Logs.AddMessageToLog("Не удалось закрыть соединения. Повторная попытка...");
                            ConnectionWrapper.CloseActiveConnections2();
                            Thread.Sleep(10000);
                        }
                    }

                    // mWrapper is non-null here because it was created earlier in this pass. With
                    // smsSettings null the send is skipped and the request stays pending.
                    bool check = false;
                    if (smsSettings != null)
                        check = mWrapper.SendSMS(pendingSmsText, smsSettings.NumbersToDial);
                    if (check) // Если СМС отправлена
                        SmsIsRequired = false; // Снимаем заявку
                }
                #endregion

                // The reset sequence runs in this order: close connections; check the port once
                // per process; ping the modem; reset via the watchdog or in software; identify the
                // modem once; check network registration; read cell parameters; read signal level;
                // detect the provider once; query the SIM balance; apply the APN until it
                // succeeds. Failures in most steps are only logged and the sequence carries on.
                if (resetIsRequired)
                {
                    try
                    {
                        #region Перезагрузка модема
                        Logs.AddMessageToLog("Необходимо выполнить перезагрузку модема...");

                        #region Закрыть все соединения с Интернет (отключить модем)
                        // Если есть активные соединения с Интернетом, закрыть их.
                        if (ConnectionWrapper.ActiveConnectionsExists)
                        {
                            Logs.AddMessageToLog("Найдены активные соединения с интернет. Разрыв соединений...");

                            if (ConnectionWrapper.CloseActiveConnections())
                            {
                                Logs.AddMessageToLog("Активные соединения с интернет закрыты.");
                                Thread.Sleep(10000);
                            }

                            if (ConnectionWrapper.ActiveConnectionsExists)
                            {
                                Logs.AddMessageToLog("Не удалось закрыть соединения. Повторная попытка...");
                                ConnectionWrapper.CloseActiveConnections2();
                                Thread.Sleep(10000);
                            }
                        }
                        #endregion

                        #region Проверить порт модема
                        // checkPort is set before the check runs, so the port is probed only on
                        // the first reset of the process, whatever the result. A second try
                        // follows after 10 seconds; if both fail, the sequence still continues
                        // after a 5-second pause.
                        if (!checkPort)
                        {
                            checkPort = true;
                            Logs.AddMessageToLog("Проверяем порт модема...");

                            if (mWrapper.CheckPort(mSettings.ComPort))
                            {
                                Logs.AddMessageToLog("Доступ к порту есть");
                            }
                            else
                            {
                                Logs.AddMessageToLog("Порт недоступен!!!");
                                Thread.Sleep(TimeSpan.FromSeconds(10));
                                Logs.AddMessageToLog("Проверяем порт модема(повторная попытка)...");
                                if (mWrapper.CheckPort(mSettings.ComPort))
                                {
                                    Logs.AddMessageToLog("Доступ к порту есть");
                                }
                                else
                                {
                                    Logs.AddMessageToLog("Порт недоступен!!!");
                                    Thread.Sleep(TimeSpan.FromSeconds(5));
                                }
                            }
                        }
                        #endregion

                        #region Проверить связь с модемом
                        Logs.AddMessageToLog("Проверка связи с модемом...");
                        // If the modem does not answer, it is reset and given 30 seconds before a
                        // second ping. A second failure is only logged. The watchdog or software
                        // reset below can still run in the same pass.
                        if (mWrapper.PING())
                        {
                            Logs.AddMessageToLog("Связь с модемом есть");
                        }
                        else
                        {
                            mWrapper.Reset();
                            Thread.Sleep(TimeSpan.FromSeconds(30));
                            if (mWrapper.PING())
                            {
                                Logs.AddMessageToLog("Связь с модемом есть");
                            }
                            else
                            {
                                Logs.AddMessageToLog("Модем не отвечает!");
                            }
                        }
                        #endregion

                        #region Перезагрузка через сторожевой таймер
                        // wdResult records whether the watchdog accepted the modem restart. When
                        // it did, the software reset below is skipped. When the watchdog is
                        // disabled or absent, the software reset is the only restart in this
                        // block.
                        bool wdResult = false;

                        if (clientsettings.WatchDog && (WatchDog != null))
                        {
                            Logs.AddMessageToLog("Даем сторожевому таймеру задание на перезапуск модема");
                            wdResult = WatchDog.ClearGSM();
                            Thread.Sleep(TimeSpan.FromSeconds(30));
                        }
                        #endregion

                        #region Перезагрузка через программный сброс
                        // Reset's return value decides whether the log says the modem was
                        // restarted or that its state is unknown. Either way, 30 seconds are
                        // allowed for it to come back.
                        if (!wdResult)
                        {
                            Logs.AddMessageToLog("Выключение/включение модема...");
                            wdResult = mWrapper.Reset();
                            Thread.Sleep(TimeSpan.FromSeconds(30));
                            if (wdResult)
                            {
                                Logs.AddMessageToLog("Модем перезагружен");
                            }
                            else
                            {
                                Logs.AddMessageToLog("Состояние модема неизвестно...");
                            }
                        }
                        #endregion

                        #region Идентификация модема
                        // Identification is attempted on each reset until it first succeeds, then
                        // modemidWas stops further attempts. As an out argument, modem_name is
                        // overwritten by each ItsUour call, including a failed one.
                        if (!modemidWas)
                        {
                            Logs.AddMessageToLog("Пытаемся идентифицировать модем...");
                            bool res = mWrapper.ItsUour(out modem_name);
                            if (!res)
                            {
                                Thread.Sleep(TimeSpan.FromSeconds(10));
                                res = mWrapper.ItsUour(out modem_name);
                            }
                            if (res)
                            {
                                Logs.AddMessageToLog("Модем успешно идентифицирован");
                                modemidWas = true;
                            }
                            else
                            {
                                Logs.AddMessageToLog("Модем не отвечает!");
                                Logs.AddToProgrammerLog("MODEM: " + mWrapper.LastAnswer);
                            }
                        }
                        #endregion


                        #region Определяем регистрацию в сети
                        // The value is kept after the switch because the provider step checks it.
                        // The log texts give the meanings: 1 home network, 2 searching, 5 roaming,
                        // 6 no answer, 7 unrecognised answer.
                        int registrated;

                        Logs.AddMessageToLog("Проверяем регистрацию в сети...");
                        registrated = mWrapper.ItsRegistrated();
                        switch (registrated)
                        {
                            case 0: Logs.AddMessageToLog("Не зарегистрирован, поиск сети не ведется"); break;
                            case 1: Logs.AddMessageToLog("Зарегистрирован в своей домашней сети"); break;
                            case 2:
                                {
                                    // For "searching", the code waits 30 s and checks again.
                                    // Anything other than 1 on that check, roaming included,
                                    // triggers a modem reset, a 60 s wait and a final check.
                                    // Example: 2 then 5 counts as failure and leads to the reset.
                                    Logs.AddMessageToLog("Не зарегистрирован, идет поиск сети");
                                    Thread.Sleep(TimeSpan.FromSeconds(30));
                                    Logs.AddMessageToLog("Проверяем регистрацию в сети(повторно)...");
                                    registrated = mWrapper.ItsRegistrated();
                                    if (registrated == 1)
                                    {
                                        Logs.AddMessageToLog("Зарегистрирован в своей домашней сети");
                                    }
                                    else
                                    {
                                        Logs.AddMessageToLog("Неуспешно");
                                        Logs.AddToProgrammerLog("MODEM: " + mWrapper.LastAnswer);
                                        mWrapper.Reset();

                                        Logs.AddMessageToLog("Перезагрузка модема...");
                                        Thread.Sleep(TimeSpan.FromSeconds(60));

                                        Logs.AddMessageToLog("Проверяем регистрацию в сети...");
                                        registrated = mWrapper.ItsRegistrated();
                                        if (registrated == 1)
                                        {
                                            Logs.AddMessageToLog("Зарегистрирован в своей домашней сети");
                                        }
                                        else
                                        {
                                            Logs.AddMessageToLog("Неуспешно");
                                            Logs.AddMessageToLog("Модем не может зарегистрироваться в сети. Проверьте модем и сим-карту.");
                                            Logs.AddToProgrammerLog("Список сетей: " + mWrapper.GetNetworks());
                                        }
                                    }
                                } break;
                            case 3: Logs.AddMessageToLog("Регистрация отклонена"); break;
                            case 4: Logs.AddMessageToLog("Модуль сам не знает что происходит"); break;
                            case 5: Logs.AddMessageToLog("Зарегистрирован в роуминге"); break;
                            case 6:
                                {
                                    Logs.AddMessageToLog("Нет ответа от модема");
                                    Logs.AddToProgrammerLog("MODEM: " + mWrapper.LastAnswer);
                                } break;
                            case 7:
                                {
                                    // An unrecognised answer gets one retry after 2 seconds. Only
                                    // a second 7 is logged; any other value is accepted silently
                                    // and carried forward.
                                    Thread.Sleep(TimeSpan.FromSeconds(2));
                                    registrated = mWrapper.ItsRegistrated();
                                    if (registrated == 7)
                                    {
                                        Logs.AddMessageToLog("Ответ не распознан");
                                        Logs.AddToProgrammerLog("MODEM: " + mWrapper.LastAnswer);
                                    }
                                } break;
                        }
                        #endregion

                        #region Запрашиваем параметры сети
                        // The cell parameters are logged only when GetMONC returns true. mnc keeps
                        // whatever the call assigned and is used below as the provider fallback.
                        long cellID, channel, lac, mcc, mnc;
                        if (mWrapper.GetMONC(out cellID, out channel, out lac, out mcc, out mnc))
                        {
                            Logs.AddMessageToLog(System.String.Format("Параметры GSM передатчика: CellID {0}, Channel {1}, LAC {2}, MCC {3}, MNC {4}", cellID, channel, lac, mcc, mnc));
                            Thread.Sleep(1000);
                        }
                        #endregion

                        #region Определить уровень сигнала сети
                        Logs.AddMessageToLog("Проверяем уровень сигнала...");
                        double power = -1;
                        // SignalQuality is published on the App instance for the main form. The
                        // code treats a returned 7 as failure, and in that case the power value is
                        // not logged.
                        this.SignalQuality = mWrapper.SignalLevel(out power);
                        if (this.SignalQuality == 7)
                        {
                            Logs.AddMessageToLog("Не удалось определить уровень сигнала");
                            Logs.AddToProgrammerLog("MODEM: " + mWrapper.LastAnswer);
                        }
                        else
                        {
                            Logs.AddMessageToLog("Уровень сигнала: " + power.ToString() + "%");
                        }
                        #endregion

                        #region Определить провайдера сим-карты
                        // Provider detection repeats on each reset until wasProvider is set. If
                        // detection gives NoSim, wasProvider is still set when the modem reports a
                        // provider name and registration is home (1) or roaming (5). The provider
                        // is then guessed from the MNC: 1, 2, 99 and 20 map to the cases below,
                        // and any other code leaves NoSim.
                        if (!wasProvider)
                        {
                            Logs.AddMessageToLog("Определяем провайдера SIM-карты...");
                            this.CurrentProvider = mWrapper.GetProvider();

                            if (CurrentProvider == SimProvider.NoSim)
                            {
                                Logs.AddMessageToLog("Не удалось определить провайдера SIM-карты");
                                Logs.AddToProgrammerLog("MODEM: " + mWrapper.LastAnswer);

                                if (!string.IsNullOrEmpty(mWrapper.ProviderName) && ((registrated == 1) || (registrated == 5))) wasProvider = true;

                                if (mnc != 0)
                                {
                                    Logs.AddMessageToLog("Задаем провайдера по Mobile Network Code");
                                    switch (mnc)
                                    {
                                        case 1:
                                            {
                                                Logs.AddMessageToLog("Задан провайдер сим-карты: МТС");
                                                CurrentProvider = SimProvider.Mtc;
                                            }break;
                                        case 2:
                                            {
                                                Logs.AddMessageToLog("Задан провайдер сим-карты: Мегафон");
                                                CurrentProvider = SimProvider.Megafon;
                                            }break;
                                        case 99:
                                            {
                                                Logs.AddMessageToLog("Задан провайдер сим-карты: Билайн");
                                                CurrentProvider = SimProvider.Beeline;
                                            }break;
                                        case 20:
                                            {
                                                Logs.AddMessageToLog("Задан провайдер сим-карты: TEЛE2");
                                                CurrentProvider = SimProvider.Tele2;
                                            }break;
                                    }
                                }
                            }
                            else
                            {
                                wasProvider = true;
                                // Log label only. Providers without a line here, such as BeelineKG
                                // or MegafonKG, are logged as "uncknown".
                                string attention_str = "uncknown";
                                if (CurrentProvider == SimProvider.Beeline) attention_str = "Билайн";
                                if (CurrentProvider == SimProvider.Mtc) attention_str = "МТС";
                                if (CurrentProvider == SimProvider.Megafon) attention_str = "Мегафон";
                                if (CurrentProvider == SimProvider.BaikalWestCom) attention_str = "БайкалВестКом";
                                if (CurrentProvider == SimProvider.Tele2) attention_str = "ТЕЛЕ 2";
                                if (CurrentProvider == SimProvider.Nss) attention_str = "НСС";
                                if (CurrentProvider == SimProvider.KCell) attention_str = "KCELL";
                                if (CurrentProvider == SimProvider.Activ) attention_str = "Activ";
                                if (CurrentProvider == SimProvider.TM_Cell) attention_str = "TM CELL";
                                if (CurrentProvider == SimProvider.TM_OBMENO) attention_str = "TM OBMENO";
                                Logs.AddMessageToLog("Провайдер SIM-карты определен: " + attention_str);
                            }
                        }
                        #endregion

                        #region Определить баланс SIM-карты
                        // The balance is requested with a USSD code chosen by provider. The
                        // provider sets in these ifs do not overlap, so at most one request is
                        // sent. A provider with no code leaves answer empty, and the log then
                        // reports that the balance cannot be determined.
                        if (CurrentProvider != SimProvider.NoSim)
                        {
                            Logs.AddMessageToLog("Попытка определить баланс SIM-карты...");
                            string answer = string.Empty;

                            if (CurrentProvider == SimProvider.Beeline || CurrentProvider == SimProvider.BeelineKG)
                            {
                                Logs.AddMessageToLog("Посылка запроса на номер *102#...");
                                answer = mWrapper.GetCUSD("*102#");
                            }

                            if (CurrentProvider == SimProvider.MegafonKG)
                            {
                                Logs.AddMessageToLog("Посылка запроса на номер *123#...");
                                answer = mWrapper.GetCUSD("*123#");
                            }

                            if (CurrentProvider == SimProvider.Tele2)
                            {
                                Logs.AddMessageToLog("Посылка запроса на номер *105#...");
                                answer = mWrapper.GetCUSD("*105#");
                            }

                            if (CurrentProvider == SimProvider.Mtc || CurrentProvider == SimProvider.Megafon ||
                                CurrentProvider == SimProvider.Nss)
                            {
                                Logs.AddMessageToLog("Посылка запроса на номер *100#...");
                                answer = mWrapper.GetCUSD("*100#");
                            }

                            if (CurrentProvider == SimProvider.BaikalWestCom)
                            {
                                Logs.AddMessageToLog("Посылка запроса на номер *101#...");
                                answer = mWrapper.GetCUSD("*101#");
                            }

                            if (CurrentProvider == SimProvider.KCell)
                            {
                                Logs.AddMessageToLog("Посылка запроса на номер *100#...");
                                answer = mWrapper.GetCUSD("*100#");
                            }

                            if (CurrentProvider == SimProvider.Activ)
                            {
                                Logs.AddMessageToLog("Посылка запроса на номер *111#...");
                                answer = mWrapper.GetCUSD("*111#");
                            }

                            if (CurrentProvider == SimProvider.TM_Cell || CurrentProvider == SimProvider.TM_OBMENO)
                            {
                                Logs.AddMessageToLog("Посылка запроса на номер *0800#...");
                                answer = mWrapper.GetCUSD("*0800#");
                            }

                            if (!string.IsNullOrEmpty(answer))
                            {
                                BalanceParser bparser = new BalanceParser();
                                // The code treats -1000 as the parser's failure value; the raw
                                // USSD answer then goes to the programmer log for inspection.
                                sim_balance = bparser.GetBalance(CurrentProvider, answer, 0);

                                if (sim_balance == -1000)
                                {
                                    Logs.AddMessageToLog("Не удалось определить баланс SIM-карты");
                                    Logs.AddToProgrammerLog(answer);
                                }
                                else
                                {
                                    Logs.AddMessageToLog("Баланс SIM-карты: " + sim_balance.ToString());
                                }
                            }
                            else
                            {
                                Logs.AddMessageToLog("Невозможно определить баланс SIM-карты");
                            }
                        }
                        #endregion

                        // apnWasSet becomes true only on a successful SetAPN, so a failed attempt
                        // is retried on the next reset. A configured string containing "***" is
                        // not applied. Because the flag is not set in that case, that log line
                        // repeats on every reset.
                        if (!apnWasSet)
                        {
                            if (!string.IsNullOrEmpty(mSettings.APNString))
                            {
                                if (mSettings.APNString.Contains("***"))
                                {
                                    Logs.AddMessageToLog("Строка инициализации модема не задается");
                                }
                                else
                                {
                                    Logs.AddMessageToLog("Применение пользовательской строки инициализации модема: " + mSettings.APNString);
                                    APNProvider provider = new APNProvider();
                                    if (provider.SetAPN(mSettings.APNString, devices.ConnectionWrapper.GetDeviceName(mSettings.CurrentConnectionName)))
                                    {
                                        Logs.AddMessageToLog("Строка инициализации успешно задана");
                                        apnWasSet = true;
                                    }
                                    else
                                    {
                                        Logs.AddMessageToLog("Ошибка при задании строки инициализации!");
                                    }
                                }
                            }
                            else
                            {
                                if (CurrentProvider != SimProvider.NoSim)
                                {
                                    APNProvider provider = new APNProvider();
                                    // Without a configured string, the default APN for the
                                    // detected provider is used. With NoSim, nothing is applied.
                                    string apn = provider.GetAPNString(CurrentProvider, 0);

                                    Logs.AddMessageToLog("Применение стандартной строки инициализации модема: " + apn);
                                    if (provider.SetAPN(apn, devices.ConnectionWrapper.GetDeviceName(mSettings.CurrentConnectionName)))
                                    {
                                        Logs.AddMessageToLog("Строка инициализации успешно задана");
                                        apnWasSet = true;
                                    }
                                    else
                                    {
                                        Logs.AddMessageToLog("Ошибка при задании строки инициализации!");
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToExceptionLog(ex);
                        Logs.AddToProgrammerLog("Modem listener 2");
                    }
                    finally
                    {
                        resetIsRequired = false;
                    }
                    #endregion
                }

                #region Установить соединение
                // Dialing runs on every pass while the modem network is unavailable, whether or
                // not a reset ran. There are up to three attempts. A RasException is caught per
                // attempt and its code kept; other exceptions go to the outer catch.
                if (!ConnectionWrapper.ModemNetworkIsAvailable)
                {
                    #region Модем...
                    Logs.AddMessageToLog("Попытка установить соединение по модему...");

                    bool DialResult = false;
                    // This holds the code from the most recent attempt that threw. If a later
                    // attempt returns false without throwing, the earlier code stays; if none
                    // threw, it stays 0 and no code-specific action below applies.
                    int LastRasErrorCode = 0;

                    // Первая попытка
                    try
                    {
                        DialResult = ConnectionWrapper.Dial(mSettings.CurrentConnectionName);
                    }
                    catch (DotRas.RasException ex1)
                    {
                        Logs.AddMessageToLog("Соединение не установлено.");
                        Logs.AddMessageToLog("Ошибка №" + ex1.ErrorCode.ToString() + ". " + ex1.Message);
                        LastRasErrorCode = ex1.ErrorCode;
                    }

                    if (!DialResult)
                    {
                        try
                        {
                            // Вторая попытка
                            Logs.AddMessageToLog("Повторный дозвон...");
                            DialResult = ConnectionWrapper.Dial(mSettings.CurrentConnectionName);
                        }
                        catch (DotRas.RasException ex2)
                        {

                            Logs.AddMessageToLog("Соединение не установлено.");
                            Logs.AddMessageToLog("Ошибка №" + ex2.ErrorCode.ToString() + ". " + ex2.Message);
                            LastRasErrorCode = ex2.ErrorCode;
                        }
                    }

                    if (!DialResult)
                    {
                        try
                        {
                            Logs.AddMessageToLog("Повторный дозвон...");
                            DialResult = ConnectionWrapper.Dial(mSettings.CurrentConnectionName);
                        }
                        catch (DotRas.RasException ex3)
                        {
                            Logs.AddMessageToLog("Соединение не установлено.");
                            Logs.AddMessageToLog("Ошибка №" + ex3.ErrorCode.ToString() + ". " + ex3.Message);
                            LastRasErrorCode = ex3.ErrorCode;
                        }
                    }

                    if (DialResult)
                    {
                        Logs.AddMessageToLog("Соединение установлено. Проверка связи...");
                        // After the dial succeeds, the link is tested. A pending reset request is
                        // withdrawn only when the test passes. A failed test is logged but still
                        // counts as connected for this pass.
                        if (ConnectionWrapper.TestConnection())
                        {
                            Logs.AddMessageToLog("Связь проверена.");

                            if (this.ResetModemTask)
                            {
                                Logs.AddMessageToLog("Снимаем заявку на перезагрузку модема");
                                ResetModemTask = false;
                            }

                        }
                        else
                        {
                            Logs.AddMessageToLog("Не удалось проверить связь... Возможно соединение непригодно для работы");
                        }
                    }
                    else
                    {
                        #region Оставляем заявку на перезапуск модема
                        // For the listed codes ResetModemTask stays set, so a later pass may reset
                        // the modem, subject to the 3-minute throttle.
                        switch (LastRasErrorCode)
                        {
                            // Устройство (модем) не найдено.
                            case 619:
                            // Не найдена подходящая операция связи.
                            case 633:
                            // Попытка подключения завершилась неудачей. Модем (или другой связующий кадр) сообщил об ошибке.
                            case 692:
                            // Модем был отключен из-за слишком долгого бездействия.
                            case 797:
                            case 777:
                                Logs.AddMessageToLog("Оставляем задание на перезапуск модема");
                                ResetModemTask = true;
                                break;
                        }

                        if (LastRasErrorCode == 756)
                        {
                            // Если порт уже используется, рвём соединения, которые его используют
                            Logs.AddMessageToLog("Соединение уже используется! Разрываем его...");
                            ConnectionWrapper.CloseActiveConnections();
                        }

                        Logs.AddMessageToLog("Не удалось установить соединение.");
                        // Returning here still runs the finally, which clears
                        // ModemListenerMethod_IsExecute so the next pass can start.
                        return;

                        #endregion
                    }
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Catches failures outside the reset block's own try, such as wrapper creation or
                // the SMS step. The pass then ends and the finally releases the guard.
                Logs.AddToProgrammerLog("Фатальные ошибки в ModemListener2");
                Logs.AddToExceptionLog(ex);
            }
            finally
            {
                ModemListenerMethod_IsExecute = false;
            }
        }

        #region Dial-up

        /// <summary>
        /// Parses DecodedBalance into sim_balance, replacing '.' with ',' first. decimal.Parse uses
        /// the current culture here, so the result relies on comma being the decimal separator.
        /// Example: "12.50" becomes "12,50", which parses to 12.5 under such a culture. A parse
        /// failure, or a parsed value of exactly 2, leaves -1000.
        /// </summary>
        private void CalculateSimBalance()
        {
            try
            {
                if (mSettings.Is_local) sim_balance = -1000;

                DecodedBalance = DecodedBalance.Replace('.', ',');
                sim_balance = decimal.Parse(DecodedBalance);
                if (sim_balance == 2) sim_balance = -1000;
            }
            catch
            {
                sim_balance = -1000;
            }
        }

        #endregion

        #region СМС

        /// <summary>
        /// Builds alert text from state changes only. SMSStates remembers which devices were last
        /// reported as stopped, so each stop is reported once, and a recovery is reported only
        /// after a stop. Example: a full stacker gives "Validator Work Stopped" on the first call
        /// and nothing on later calls; once it clears, "Validator OK" is produced. EventsDictionary
        /// must contain all six event keys read below.
        /// </summary>
        private string GetSMSText(SMSConfig SMSConfiguration)
        {
            // Printer trouble covers missing connection data, no paper, and the low-paper warning.
            bool PrinterError = TerminalStatus.InStatus((long)StatusSetDiscIndex.NoConData) || TerminalStatus.InStatus((long)StatusSetDiscIndex.NoPaperInPrinter) ||
                              TerminalStatus.InStatus((long)StatusSetDiscIndex.WarningPaper);

            bool ValidatorError = TerminalStatus.InStatus((long)StatusSetDiscIndex.StackerFull) || TerminalStatus.InStatus((long)StatusSetDiscIndex.CashboxRemoved);

            // SMSStates is filled lazily on the first call, so all three keys exist before they
            // are indexed below.
            if (this.SMSStates.Count == 0)
            {
                SMSStates.Add("TerminalStopped", false);
                SMSStates.Add("ValidatorStopped", false);
                SMSStates.Add("PrinterStopped", false);
            }

            string result = string.Empty;

            #region  Подготовка текста СМС
            // When TerminalStop is disabled, the stopped flag is not set by this method, so the
            // TerminalResume branch will not fire after it.
            if (SMSConfiguration.EventsDictionary["TerminalStop"] && TerminalStatus.IsFatal())
            {
                if (!SMSStates["TerminalStopped"])
                {
                    result += "Terminal Work Stopped" + Environment.NewLine;
                    SMSStates["TerminalStopped"] = true;
                }
            }
            else if (SMSConfiguration.EventsDictionary["TerminalResume"] && !TerminalStatus.InStatus((long)StatusSetDiscIndex.NoConData) && SMSStates["TerminalStopped"] == true)
            {
                // Recovery is judged by the NoConData status clearing, not by IsFatal turning
                // false. Terminal OK can therefore be sent while IsFatal is still true, as long as
                // NoConData is clear.
                result += "Terminal OK" + Environment.NewLine;
                SMSStates["TerminalStopped"] = false;
            }

            // Validator trouble means a full stacker or a removed cashbox. The same stop-once and
            // resume-after-stop pattern follows.
            if (SMSConfiguration.EventsDictionary["ValidatorError"] && ValidatorError != false)
            {
                if (!SMSStates["ValidatorStopped"])
                {
                    result += "Validator Work Stopped" + Environment.NewLine;
                    SMSStates["ValidatorStopped"] = true;
                }
            }
            else if (SMSConfiguration.EventsDictionary["ValidatorResume"] && ValidatorError == false && SMSStates["ValidatorStopped"] == true)
            {
                result += "Validator OK" + Environment.NewLine;
                SMSStates["ValidatorStopped"] = false;
            }

            // Because the warning-paper status counts as an error, a low-paper warning alone
            // produces "Printer Work Stopped".
            if (SMSConfiguration.EventsDictionary["PrinterError"] && PrinterError != false)
            {
                if (!SMSStates["PrinterStopped"])
                {
                    result += "Printer Work Stopped" + Environment.NewLine;
                    SMSStates["PrinterStopped"] = true;
                }
            }
            else if (SMSConfiguration.EventsDictionary["PrinterResume"] && PrinterError == false && SMSStates["PrinterStopped"] == true)
            {
                result += "Printer OK" + Environment.NewLine;
                SMSStates["PrinterStopped"] = false;
            }

            #endregion

            // An empty result makes the caller leave SmsIsRequired unset, so no SMS is queued.
            if (string.IsNullOrEmpty(result))
            {
                return string.Empty;
            }

            // A terminal ID header line is added only when there is at least one event line.
            return "Terminal ID: " + PersonData.Data.Terminal_id.ToString() + Environment.NewLine + result;
        }

        #endregion

        #region Поля для MainForm

        /// <summary>
        /// Read-only pass-throughs so the main form can reach the devices and signal level held by
        /// App.
        /// </summary>
        public IPrinter PrinterForMainForm { get { return Printer; } }
        public IDispenser DispenserForMainForm { get { return Dispenser; } }
        public IWallet WalletForMainForm { get { return Wallet; } }
        public IWatchDog WatchDogForMainForm { get { return WatchDog; } }
        public int SignalQualityForMainForm { get { return SignalQuality; } }
        /// <summary>
        /// The fiscal views below return the current printer cast to the requested interface, or
        /// null when it does not implement it. They follow the printer if it is replaced.
        /// </summary>
        public IFiscalPrinter FiscalPrinterForMainForm
        {
            get 
            {
                if (!(Printer is IFiscalPrinter))
                    return null;
                else
                    return (IFiscalPrinter)Printer;
            }
        }
        public IFakeFiscalPrinter FakeFiscalPrinterForMainForm
        {
            get
            {
                if (!(Printer is IFakeFiscalPrinter))
                    return null;
                else
                    return (IFakeFiscalPrinter)Printer;
            }
        }
        public IOnlineFiscal54 FiscalOnline54_PrinterForMainForm
        {
            get
            {
                if (!(Printer is IOnlineFiscal54))
                    return null;
                else
                    return (IOnlineFiscal54)Printer;
            }
        }

        /// <summary>
        /// An online-fiscal printer enables fiscal operations regardless of client settings. Any
        /// other printer needs the client setting IsFiscal, a printer that implements
        /// IFiscalPrinter, and that printer's own IsFiscal flag.
        /// </summary>
        public bool DoFiscalOperation
        {
            get
            {
                if(Printer is IOnlineFiscal54)
                {
                    return true;
                }
                else
                {
                    bool doFiscalOperations = (FiscalPrinterForMainForm != null) && (clientsettings.IsFiscal);
                    // Because of short-circuit evaluation, the printer's IsFiscal is read only
                    // when the setting is on and the printer implements IFiscalPrinter.
                    doFiscalOperations = clientsettings.IsFiscal && (FiscalPrinterForMainForm != null) && FiscalPrinterForMainForm.IsFiscal;
                    return doFiscalOperations;
                }
            }
        }

        public bool IsOnline54FZ
        {
            get
            {
                // Same test as the first branch of DoFiscalOperation.
                return Printer is IOnlineFiscal54;
            }
        }
        #endregion
    }
}
