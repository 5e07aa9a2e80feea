/*
 * Connects the terminal application to its companion Sattelite process and to remote services, and
 * also handles page navigation and menu helpers. Sattelite is reached through named-pipe channels
 * made by a lazily built factory. Each call opens a channel with GetProxy, makes one request and
 * closes it with CloseNetNamedProxy. HostNetNamedPipe exposes this application to the other side
 * through its own pipe endpoint, whose callbacks report state, idleness and whether a restart is
 * allowed. UpdateSattelite downloads, checks and unpacks a new Sattelite build over FTP, swaps the
 * executable and relaunches it through StartSattelite, guarded by the SatteliteUpdating flag. Logs
 * are zipped and sent by mail or FTP; setting CurrentPageType tears down the old page and runs the
 * new one through a fixed lifecycle, and the GetTop methods build top-provider menus from ratings
 * with a configured fallback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Windows;
using System.Xml.Serialization;
using Cashregisters;
using ClientServer;
using devices;
using DotRas;
using pelranix;
using Sattelite;
using pelranix.LorraRel;
using UpdateSystem;
using File = System.IO.File;
using windows.Encashments;
using DispenseAction = pelranix.DispenseAction;
using DispenseResult = pelranix.DispenseResult;
using Logs = pelranix.Logs;

namespace Integrator
{
    public partial class App : Application, IDisposable
    {
        #region Services Client

        /// <summary>
        /// Отправляет логи терминала на почту
        /// </summary>
        private void SendLogsToEmail(string email)
        {
            // Every failure, from compressing to sending, ends in the catch below, so the caller
            // never sees an exception. Nothing is sent when compression returns false.
            try
            {
                // архивируем файлы логов
                if (ZipWrapper.DirectoryCompress(Environment.CurrentDirectory + "\\Logs"))
                {
                    // Отправляем создаем ссылку на архив с логами
                    using (FileStream file = File.OpenRead("Logs.zip"))
                    {
                        // The file stream stays open until after Send because the attachment reads
                        // from it while the message goes out. Disposing the message also disposes
                        // its attachment.
                        using (MailMessage message = new MailMessage())
                        {
                            // The sender address is the same login used for SMTP authentication
                            // below.
                            message.From = new MailAddress(clientsettings.LogsMailLogin);
                            message.To.Add(new MailAddress(email));
                            message.Subject = "Логи терминала " + PersonData.Data.Terminal_id;
                            message.Body = "Для просмотра логов терминала, сохраните прикрепленный файл, и измените его разрешение на .zip";
                            // Rewinds the stream so the attachment starts at the first byte of the
                            // archive.
                            file.Seek(0, SeekOrigin.Begin);
                            // The attachment is named Logs plus the terminal id with no extension,
                            // e.g. Logs42 for terminal 42. That is why the body asks the recipient
                            // to change the extension to .zip.
                            message.Attachments.Add(new Attachment(file, "Logs" + PersonData.Data.Terminal_id.ToString()));
                            message.IsBodyHtml = false;

                            // Port 587 with EnableSsl set means the client upgrades the plain
                            // connection with STARTTLS before it authenticates.
                            SmtpClient client = new SmtpClient("smtp.gmail.com", 587);
                            client.EnableSsl = true;
                            // Default Windows credentials are switched off so that the login and
                            // password from clientsettings are used instead.
                            client.UseDefaultCredentials = false;
                            client.Credentials = new
                                System.Net.NetworkCredential(clientsettings.LogsMailLogin, clientsettings.LogsMailPassword);
                            client.DeliveryMethod = SmtpDeliveryMethod.Network;
                            // Send blocks the calling thread until the server accepts or rejects
                            // the message.
                            client.Send(message);
                            Logs.AddMessageToLog("Логи терминала были отправлены на email " + email);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logs.AddToProgrammerLog("Ошибка во время отправки логов терминала на почту");
                Logs.AddToExceptionLog(exc);
            }
        }
        /// <summary>
        /// Хост для именованного канала
        /// </summary>
        private void HostNetNamedPipe()
        {
            // The event handlers are attached before the host opens, so no incoming call can
            // arrive while they are still unset.
            try
            {

                instance.onDisposeResource += instance_onDisposeResource;
                instance.onGetState += instance_onGetState;
                instance.onMayBeReeboot += instance_onMayBeReeboot;
                instance.onRun += instance_onRun;

                // The base address is passed as the endpoint address, and the host itself is
                // created with an empty base-address list.
                Uri baseAddress = new Uri("net.pipe://localhost/ClientService");
                NetNamedPipeBinding binding
                    = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                Type contractType
                    = typeof(INetNamedPipeServiceClient);
                // ServiceHost is given the existing instance object rather than a type, so calls
                // are served by that one object and the handlers attached above.
                host = new ServiceHost(instance, new Uri[] { });
                host.AddServiceEndpoint(contractType, binding, baseAddress);
                // If Open fails, the exception is only logged. host may then hold a host that
                // never opened, and CloseNamedPipe still tries to close it.
                host.Open();
            }
            catch (Exception exc)
            {
                Logs.AddToProgrammerLog("Ошибка при хосте имнованного канала");
                Logs.AddToExceptionLog(exc);
            }

        }
        private void CloseNamedPipe()
        {
            try
            {
                // host is null only when HostNetNamedPipe never reached the ServiceHost
                // constructor.
                if (host != null)
                {
                    host.Close();
                }
            }
            catch (Exception exc)
            {
                Logs.AddToProgrammerLog("Ошибка при закрытии хоста имнованного канала");
                Logs.AddToExceptionLog(exc);
            }
        }

        /// <summary>
        /// Reports a reboot as acceptable unless the current page implements IEnterMoney, so a
        /// restart is refused while a money-entry page is shown.
        /// </summary>
        bool instance_onMayBeReeboot()
        {
            if (!(CurrentPageType is IEnterMoney))
                return true;

            return false;
        }
        bool instance_onRun()
        {
            try
            {
                // Idle for more than 15 minutes returns false. With LastAction at 10:00, a check
                // at 10:16 sees 16 minutes and returns false, while a check at 10:10 returns true.
                if ((DateTime.Now.Subtract(LastAction) > TimeSpan.FromMinutes(15)))
                {
                    return false;
                }

                return true;
            }
            catch
            {
                // Any failure while reading LastAction or the clock is treated as not running.
                return false;
            }
        }
        long[] instance_onGetState()
        {
            // Passes the terminal's current status codes straight through to the pipe caller.
            return TerminalStatus.GetStatuses();
        }

        void instance_onDisposeResource()
        {
            // Lets the other side of the pipe trigger disposal of this application object.
            this.Dispose();
        }
        #region DynamicMethods

        /// <summary>
        /// Создаем фабрику для открытия новых хостов именованного канала
        /// </summary>
        private void BuildNetNamedPipeFactory()
        {
            try
            {
                // Points at the pipe endpoint that Sattelite listens on, using the same unsecured
                // binding as the host above.
                EndpointAddress endp = new EndpointAddress("net.pipe://localhost/SatteliteService");
                NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                // Only the factory is cached; GetProxy creates a new channel for each call.
                factory = new ChannelFactory<INetNamedPipeServiceSattelite>(binding, endp);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Получить проксю для взаимодействия через именованный канал
        /// </summary>
        /// <returns></returns>
        private INetNamedPipeServiceSattelite GetProxy()
        {
            try
            {
                // The factory is built lazily on first use. If building it failed silently,
                // factory stays null and CreateChannel throws, and the catch turns that into a
                // null return.
                if (factory == null)
                {
                    BuildNetNamedPipeFactory();
                }

                // Each call returns a new channel, which the caller must close with
                // CloseNetNamedProxy.
                return factory.CreateChannel();
            }
            catch
            {
            }

            return null;
        }
        /// <summary>
        /// Закрыть
        /// </summary>
        /// <param name="proxy"></param>
        private void CloseNetNamedProxy(INetNamedPipeServiceSattelite proxy)
        {
            try
            {
                // Channels from a ChannelFactory also implement ICommunicationObject, and the cast
                // gives access to Close and Abort.
                ICommunicationObject channel = proxy as ICommunicationObject;
                try
                {
                    if (channel != null)
                        channel.Close();
                }
                catch
                {
                    // Close can throw when the channel is faulted; Abort then releases it without
                    // a graceful shutdown.
                    channel.Abort();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Проверяем не работает ли Sattelite сейчас
        /// </summary>
        /// <returns></returns>
        private bool IsSatteliteWorking()
        {
            // Starts as false so that any failure, whether a null proxy or an unreachable pipe,
            // reads as not running.
            bool result = false;
            INetNamedPipeServiceSattelite proxy = null;
            try
            {

                proxy = GetProxy();
                if (proxy != null)
                {
                    // YouRun is a round trip over the pipe and only returns when Sattelite is
                    // listening.
                    result = proxy.YouRun();
                }

            }
            catch
            {
            }
            finally
            {
                // The channel is closed whether or not the call succeeded.
                if (proxy != null)
                    CloseNetNamedProxy(proxy);
            }

            return result;
        }
        /// <summary>
        /// Запускаем Sattelite
        /// </summary>
        private void StartSattelite()
        {
            try
            {
                // run stays false when the pipe cannot be reached. That counts as Sattelite not
                // running and leads to a launch below.
                bool run = false;
                INetNamedPipeServiceSattelite proxy = null;
                try
                {

                    proxy = GetProxy();
                    if (proxy != null)
                    {
                        run = proxy.YouRun();
                    }

                }
                catch
                {
                }
                finally
                {
                    if (proxy != null)
                        CloseNetNamedProxy(proxy);
                }

                if (!run)
                {
                    Logs.AddMessageToLog("Запуск Sattelite");
                    // Sattelite.exe is started from the current directory, the same place where
                    // UpdateSattelite puts the new executable.
                    Process sattelite = new Process();
                    sattelite.StartInfo.FileName = Environment.CurrentDirectory + "\\Sattelite.exe";
                    // Arguments starts empty, so it ends up as " Hello" with a leading space.
                    sattelite.StartInfo.Arguments += " Hello";
                    sattelite.Start();

                    Logs.AddMessageToLog("Sattelite успешно запущен");
                    // Gives the new process two seconds to open its pipe before the first SendArgs
                    // attempt.
                    Thread.Sleep(TimeSpan.FromSeconds(2));
                    INetNamedPipeServiceSattelite proxy2 = null;
                    try
                    {
                        proxy2 = GetProxy();
                        if (proxy2 != null)
                        {
                            string arg = string.Empty;

                            // Joins this application's args with single spaces and no trailing
                            // space, e.g. {"a", "b", "c"} becomes "a b c". An empty args array
                            // sends an empty string.
                            for (int i = 0; i < args.Length; i++)
                            {
                                arg += args[i];
                                if (i != (args.Length - 1))
                                    arg += " ";
                            }

                            proxy2.SendArgs(arg);
                        }
                    }
                    catch
                    {
                        // If the first attempt failed, this waits 20 seconds, closes the old
                        // channel and tries once more on a fresh one. A second failure is ignored.
                        try
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(20));
                            CloseNetNamedProxy(proxy2);
                            proxy2 = GetProxy();
                            if (proxy2 != null)
                            {
                                string arg = string.Empty;

                                for (int i = 0; i < args.Length; i++)
                                {
                                    arg += args[i];
                                    if (i != (args.Length - 1))
                                        arg += " ";
                                }

                                proxy2.SendArgs(arg);
                            }
                        }
                        catch
                        {
                        }
                    }
                    finally
                    {
                        // Closes whichever channel ended up in proxy2, from the first try or from
                        // the retry.
                        if (proxy2 != null)
                            CloseNetNamedProxy(proxy2);
                    }

                }
                else
                {
                    // Only logged; nothing is sent to a Sattelite that was already running.
                    Logs.AddMessageToLog("Sattelite уже был запущен");
                }
            }
            catch (Exception exc)
            {
                Logs.AddToProgrammerLog("StartSattelite()");
                Logs.AddToExceptionLog(exc);
            }
        }
        /// <summary>
        /// Kill Sattelite
        /// </summary>
        public void KillSattelite()
        {
            try
            {
                // Matches every process named Sattelite, not only one started by this application.
                // A failure to kill one process does not stop the loop.
                Process[] processes = Process.GetProcessesByName("Sattelite");
                if (processes != null)
                {
                    foreach (Process process in processes)
                    {
                        try
                        {
                            process.Kill();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logs.AddToProgrammerLog("KillSattelite()");
                Logs.AddToExceptionLog(exc);
            }
        }
        /// <summary>
        /// Данный метод выполняет отсылку команды о том что клиент работал от резерва
        /// </summary>
        private void SendFromReservCommand()
        {
            try
            {

                // Failures are swallowed at both levels, so the command is simply lost when
                // Sattelite cannot be reached.
                INetNamedPipeServiceSattelite proxy = null;
                try
                {
                    proxy = GetProxy();
                    if (proxy != null)
                    {
                        proxy.FromReserv();
                    }

                }
                catch
                {
                }
                finally
                {
                    if (proxy != null)
                        CloseNetNamedProxy(proxy);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// метод перезагружает клиентское приложение
        /// </summary>
        /// <returns></returns>

        public bool ReStartClient()
        {
            // true means only that RestartMe(false) returned over the pipe without an exception. A
            // null proxy or any exception gives false.
            bool result = false;
            INetNamedPipeServiceSattelite proxy = null;
            try
            {
                proxy = GetProxy();
                if (proxy != null)
                {
                    proxy.RestartMe(false);
                    result = true;

                }
                return result;
            }
            catch
            {
                return result;
            }
            finally
            {
                if (proxy != null)
                    CloseNetNamedProxy(proxy);
            }
        }
        private void UpdateSattelite()
        {

            // SatteliteUpdating stops a second update while one is in progress. It is set inside
            // the try and cleared in finally, so a failure cannot leave it set.
            if (SatteliteUpdating)
                return;
            Logs.AddMessageToLog("Запущено обновление Sattelite.exe");
            string dir = Environment.CurrentDirectory;
            // Staging folder under the current directory for download and extraction. The live
            // executable sits directly in dir.
            string ContentDir = dir + "\\Sattelite\\";

            try
            {

                #region создаем параметры

                SatteliteUpdating = true;

                string username = this.uConfig.FTP_LOGIN;
                string pasword = this.uConfig.FTP_PASSWORD;
                string host = this.uConfig.FTP_ADRESS;
                string remote = "Sattelite";
                long terminal_id = PersonData.Data.Terminal_id;

                #endregion

                #region проверяем наличие необходимых каталогов

                if (!Directory.Exists(ContentDir))
                {
                    Directory.CreateDirectory(ContentDir);
                }

                #endregion
                try
                {
                    using (FTPClientWrapper wrapper = new FTPClientWrapper(host, username, pasword))
                    {
                        // Each download follows the same sequence: connect, change into the
                        // Sattelite folder, announce the terminal id with SayHello, then fetch the
                        // archive into ContentDir.
                        wrapper.Open();

                        wrapper.ChangeDirectory(remote);

                        wrapper.SayHello(terminal_id);

                        wrapper.GetFile(
                            "Sattelite.zip",
                            ContentDir + "\\Sattelite.zip");
                        Logs.AddToProgrammerLog("Файл sattelite.zip успешно скачан с ftp");
                    }
                }
                catch (FTPException ext)
                {
                    // FTP error codes 4, 5, 7 and 9 get one retry. Any other code is logged and
                    // rethrown unchanged.
                    if (ext.Code == 4 || ext.Code == 5 ||
                        ext.Code == 7 || ext.Code == 9)
                    {
                        // When no network is available, ModemListenerMethod2 is started
                        // asynchronously on a pool thread, and the update waits one minute before
                        // it retries.
                        if (!NetworkInterface.GetIsNetworkAvailable())
                        {
                            Action<object> action = new Action<object>(ModemListenerMethod2);
                            action.BeginInvoke(this, null, null);
                            Thread.Sleep(TimeSpan.FromMinutes(1));
                        }

                        try
                        {
                            using (FTPClientWrapper wrapper = new FTPClientWrapper(host, username, pasword))
                            {
                                wrapper.Open();

                                wrapper.ChangeDirectory(remote);

                                wrapper.SayHello(terminal_id);

                                wrapper.GetFile(
                                    "Sattelite.zip",
                                    ContentDir + "\\Sattelite.zip");
                                Logs.AddToProgrammerLog("Файл sattelite.zip скачан с ftp при повторной попытке");
                            }
                        }
                        catch
                        {
                            Logs.AddToProgrammerLog(string.Format("Не удалось скачать Sattelite.zip exc {0}", ext.Message));
                            // A failed retry logs and rethrows the first exception, not the one
                            // from the retry.
                            throw ext;
                        }
                    }
                    else
                    {
                        if (ext.Code == 2)
                        {
                            // Code 2 gets the remote folder name attached in ExtData before it is
                            // rethrown.
                            ext.ExtData = remote;
                        }
                        Logs.AddToProgrammerLog(string.Format("Не удалось скачать Sattelite.zip exc {0}", ext.Message));
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    // Non-FTP exceptions from the download are wrapped in UpdateException 19.
                    // Exceptions thrown from the FTPException handler above skip this sibling
                    // clause and go straight to the outer catch.
                    throw new UpdateException(19, ex.Message);
                }

                try
                {
                    //попрощаемся с опрошенным сервером
                    using (FTPClientWrapper wrapper = new FTPClientWrapper(host, username, pasword))
                    {
                        // A separate connection says goodbye with the terminal id; a failure here
                        // does not affect the update.
                        wrapper.Open();
                        wrapper.SayGoodbuy(terminal_id);
                    }
                }
                catch
                {
                }

                // The checks run in order: the archive exists, the archive passes CheckZip,
                // extraction succeeds. Failing them throws UpdateException 20, 21 or 22
                // respectively, and each of these ends the update in the outer catch.
                if (System.IO.File.Exists(
                       ContentDir + "\\Sattelite.zip")
                        )
                {
                    //Если файл существует начинаем проверку на целостность
                    if (ZipWrapper.CheckZip(
                            ContentDir + "\\Sattelite.zip"
                            )
                        )
                    {
                        if
                            (
                            ZipWrapper.Extract(
                                ContentDir + "\\Sattelite.zip", ContentDir)
                                )
                        {
                            try
                            {
                                // The archive is removed after a successful extraction; a failed
                                // delete is ignored.
                                System.IO.File.Delete(
                                    ContentDir + "\\Sattelite.zip");
                            }
                            catch
                            {
                            }

                        }
                        else
                        {
                            Logs.AddToProgrammerLog("Не удалось разархивровать Sattelite.zip");
                            throw new UpdateException(22);
                        }

                    }
                    else
                    {
                        Logs.AddToProgrammerLog("Не прошел CheckZip Sattelite.zip");
                        throw new UpdateException(21);
                    }

                }
                else
                {
                    Logs.AddToProgrammerLog("Файл Sattelite.zip не найден");
                    throw new UpdateException(20);
                }
                //если файл Sattelite существует
                if (System.IO.File.Exists(dir + "\\Sattelite.exe"))
                {


                    //если Sattelite работает его надо проверить работает ли и в случае необходимости убить
                    if (this.IsSatteliteWorking())
                    {
                        // A running Sattelite is stopped before its executable is swapped and
                        // started again below.
                        this.KillSattelite();
                    }

                    try
                    {
                        // The current executable is renamed to OldSattelite.exe first so that it
                        // can be restored if moving the new one in fails.
                        System.IO.File.Move(dir + "\\Sattelite.exe",
                                        dir + "\\OldSattelite.exe");

                        System.IO.File.Move(
                                ContentDir + "\\Sattelite.exe",
                                dir + "\\Sattelite.exe");

                        // StartSattelite checks the pipe again and launches the new file when
                        // nothing answers.
                        StartSattelite();

                        Logs.AddToProgrammerLog("Файл Sattelite.zip успешно заменен");
                        Logs.AddMessageToLog("Sattelite.exe успешно заменен и запущен");
                    }
                    catch
                    {
                        // Fallback path: moves the previous executable back and starts it.
                        System.IO.File.Move(dir + "\\OldSattelite.exe",
                                        dir + "\\Sattelite.exe");
                        StartSattelite();
                        Logs.AddToProgrammerLog("Файл Sattelite.zip не был заменен был запущен старый файл");
                        Logs.AddMessageToLog("Sattelite.exe не был обновлен используется старый Sattelite.exe");
                    }


                }
                else
                {
                    try
                    {
                        // With no existing executable, the extracted one is moved in and started.
                        // Failures here are ignored.
                        System.IO.File.Move(
                            ContentDir + "\\Sattelite.exe",
                            dir + "\\Sattelite.exe");

                        StartSattelite();
                        Logs.AddToProgrammerLog("Файл Sattelite.zip успешно запущен");
                        Logs.AddMessageToLog("Sattelite.exe успешно запущен");
                    }
                    catch
                    {
                    }
                }

            }
            catch
            {
                // Every failure during the update, including the UpdateException codes, ends here
                // with a single log line.
                Logs.AddMessageToLog("Ошибка. Не вышло обновить Sattelite.exe");
            }
            finally
            {

                // Cleanup runs on both success and failure. It removes the backup and any
                // executable still left in ContentDir, then clears the flag so a later update can
                // run.
                if (System.IO.File.Exists(dir + "\\OldSattelite.exe"))
                {
                    System.IO.File.Delete(dir + "\\OldSattelite.exe");
                }
                if (System.IO.File.Exists(ContentDir + "\\Sattelite.exe"))
                {
                    System.IO.File.Delete(ContentDir + "\\Sattelite.exe");
                }

                SatteliteUpdating = false;
            }
        }

        private void SendLogsToServer()
        {
            try
            {
                string username = this.uConfig.FTP_LOGIN;
                string pasword = this.uConfig.FTP_PASSWORD;
                string host = this.uConfig.FTP_ADRESS;
                string remote = "Logs";
                // The upload is named after the terminal id, e.g. Logs42.zip for terminal 42, and
                // goes into the remote Logs folder.
                string send = "Logs" + PersonData.Data.Terminal_id.ToString() + ".zip";
                // Compression must succeed first; the file uploaded below is Logs.zip in the
                // current directory.
                if (ZipWrapper.DirectoryCompress(Environment.CurrentDirectory + "\\Logs"))
                {

                    using (FTPClientWrapper wrapper = new FTPClientWrapper(host, username, pasword))
                    {
                        wrapper.Open();

                        wrapper.ChangeDirectory(remote);

                        // The terminal announces its id with SayHello before the upload, the same
                        // order used by the update download.
                        wrapper.SayHello(PersonData.Data.Terminal_id);

                        wrapper.SendFile(Environment.CurrentDirectory + "\\Logs.zip", send);

                        Logs.AddMessageToLog("Логи успешно отправлены на ftp сервер");


                    }
                }
                else
                {
                    Logs.AddToProgrammerLog("Архив с логами не был сформирован");
                    Logs.AddToProgrammerLog("Логи не были отправлены на ftp сервер");
                }


            }
            catch (Exception exc)
            {
                Logs.AddMessageToLog("Ошибка логи терминала не были отправлены на ftp сервер");
                Logs.AddToExceptionLog("Ошибка загрузки логов", exc);
            }
        }

        /// <summary>
        /// Loads the agent details from config\agentdetails.xml. On any failure the field keeps its
        /// previous value, and if that value is null, the AgentDetailsDictionary getter fills in
        /// defaults.
        /// </summary>
        private void loadAgentDetailsDictionary()
        {
            TextReader tr = null;
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(SerializableDictionary<string, string>));

                tr = new StreamReader(System.Environment.CurrentDirectory + @"\config\agentdetails.xml");
                agentdetailsdictonary = (SerializableDictionary<string, string>)deserializer.Deserialize(tr);

            }
            catch { }
            finally
            {
                if (tr != null)
                {
                    tr.Close();
                }
            }
        }

        /// <summary>
        /// Overwrites config\agentdetails.xml with the current dictionary. Errors, such as a
        /// missing config folder, are ignored.
        /// </summary>
        private void saveAgentDetailsDictionary()
        {
            TextWriter tw = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SerializableDictionary<string, string>));
                tw = new StreamWriter(System.Environment.CurrentDirectory + @"\config\agentdetails.xml");
                serializer.Serialize(tw, agentdetailsdictonary);

            }
            catch { }
            finally
            {
                if (tw != null)
                {
                    tw.Close();
                }
            }
        }


        public SerializableDictionary<string, string> AgentDetailsDictionary
        {
            get
            {
                // With no loaded dictionary, a new one is created with seven keys, all holding
                // empty strings. A dictionary loaded from file is returned as is and may lack some
                // of these keys.
                if (agentdetailsdictonary == null)
                {
                    agentdetailsdictonary = new SerializableDictionary<string, string>();
                    agentdetailsdictonary.Add("Performer", "");
                    agentdetailsdictonary.Add("Performer_TYN", "");
                    agentdetailsdictonary.Add("Owner_Phone", "");
                    agentdetailsdictonary.Add("Address", "");
                    agentdetailsdictonary.Add("AddCheckText", "");
                    agentdetailsdictonary.Add("SupportPhone", "");
                    agentdetailsdictonary.Add("WeatherCityId", "");
                }

                return agentdetailsdictonary;
            }
        }

        /// <summary>
        /// Установка видимости пунктов "Заправка-предоплата", "Заправка-постоплата"
        /// </summary>
        /// <param name="visible">Вкл/Откл предоплату</param>
        private void SetQiwiPredprocessingVisibility(bool visible)
        {
            // The two items, looked up by id, always get opposite provider types. When visible is
            // true, the first gets ProviderPredProcessing and the second ProviderMixed; when it is
            // false, the types are swapped. An item that is missing or not a ProviderItem is
            // skipped.
            try
            {
                ProviderItem predp = UIDataLayerManager.GetItemById(5103) as ProviderItem;
                ProviderItem postp = UIDataLayerManager.GetItemById(5101) as ProviderItem;
                if (predp != null)
                {
                    predp.ProviderType =
                        visible
                            ? PaymentClientTypeProvider.ProviderPredProcessing
                            : PaymentClientTypeProvider.ProviderMixed;
                }

                if (postp != null)
                {
                    postp.ProviderType =
                        visible
                            ? PaymentClientTypeProvider.ProviderMixed
                            : PaymentClientTypeProvider.ProviderPredProcessing;
                }
            }
            catch (Exception ext)
            {
                Logs.AddToProgrammerLog("SetQiwiPredprocessingVisibility");
                Logs.AddToExceptionLog(ext);
            }
        }

        /// <summary>
        /// Wraps Dispenser.Dispense so that exceptions are logged instead of thrown; the result is
        /// false after an exception.
        /// </summary>
        public bool DispenseMoney(
            DispenseAction[] request,
            out DispenseResult[] response)
        {
            bool result = false;
            response = null;
            try
            {
                result = Dispenser.Dispense(request, out response);
            }
            catch (Exception exc)
            {
                Logs.AddToExceptionLog("App.Other.DispenseMoney(..)", exc);
            }

            return result;
        }

        /// <summary>
        /// The low-balance status 100 changes only when available funds cross the limit, and
        /// account and overdraft are stored only on those changes.
        /// </summary>
        private void WebService_onServerGetBalance(decimal balance, decimal overdraft)
        {
            try
            {
                // Example: balance 1500 and overdraft 600 give 900, which is below 1000, so status
                // 100 is added once. A later balance of 2000 with the same overdraft gives 1400
                // and clears it.
                decimal minlimit = 1000;
                // BalanceForLog is updated on every call, even when the status does not change.
                BalanceForLog = (balance - overdraft);
                if ((balance - overdraft) < minlimit
                    && !TerminalStatus.InStatus(100))
                {
                    TerminalStatus.AddStatus(100);
                    TerminalData.Data.SetAccount(balance);
                    TerminalData.Data.SetOverdraft(overdraft);
                }

                if ((balance - overdraft) >= minlimit
                     && TerminalStatus.InStatus(100))
                {
                    TerminalStatus.ClearStatus(100);
                    TerminalData.Data.SetAccount(balance);
                    TerminalData.Data.SetOverdraft(overdraft);
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("private void WebService_onServerGetBalance(decimal obj)");
            }
        }
        #endregion
        #endregion

        #region Public properties
        internal long ZeroCountPayments
        {
            get
            {
                return zerocountpayments;
            }
            set
            {
                zerocountpayments = value;
            }
        }
        internal long UncomissionPayments
        {
            get
            {
                return uncomissionpayments;
            }
            set
            {
                uncomissionpayments = value;
            }
        }
        #region Encashments

        internal MenuItem LastItem { get; set; }

        /// <summary>
        /// Read by ChangeIndexPage, SetQiwiPredprocessingVisibility and the GetTop methods. The
        /// GetTop methods return an empty list while it is null.
        /// </summary>
        internal IUIDataLayerManager UIDataLayerManager { get; set; }

        /// <summary>
        /// Runs two independent steps: print the encashment receipt, then move the current
        /// encashment to history. The second step runs even if printing failed, and without a
        /// printer only the second step runs.
        /// </summary>
        private void MakeValidatorEncashment()
        {
            string text = string.Empty;
            try
            {
                //1. попытаемся распечатать инкассацию
                if (Printer != null)
                {
                    string performer = string.Empty;
                    string address = string.Empty;
                    string addchecktext = string.Empty;
                    try
                    {
                        // A missing key throws and stops the remaining reads. Values already read
                        // are kept and the rest stay empty, e.g. a dictionary without Address
                        // still prints Performer.
                        performer = AgentDetailsDictionary["Performer"];
                        address = AgentDetailsDictionary["Address"];
                        addchecktext = AgentDetailsDictionary["AddCheckText"];
                    }
                    catch { }
                    // Builds the receipt from the Nominal2 to Nominal9 counts of the current
                    // encashment plus the agent details and print settings.
                    text = ChecksAndText.GetIncassCheckText(
                                               EncashmentDal.CurrentEncashment.Nominal2,
                                               EncashmentDal.CurrentEncashment.Nominal3,
                                               EncashmentDal.CurrentEncashment.Nominal4,
                                               EncashmentDal.CurrentEncashment.Nominal5,
                                               EncashmentDal.CurrentEncashment.Nominal6,
                                               EncashmentDal.CurrentEncashment.Nominal7,
                                               EncashmentDal.CurrentEncashment.Nominal8,
                                               EncashmentDal.CurrentEncashment.Nominal9,
                                               performer, address,
                                               Country.Russia, clientsettings.PrintEmptyLine, addchecktext, 0L);


                    Printer.Print(text);



                }
            }
            catch (Exception exc)
            {
                Logs.AddToProgrammerLog("Ошибка формирования чека инкасации");
                Logs.AddToExceptionLog(exc);
            }
            //2.Добавляем в историю и очищаем текущую инкассацию

            try
            {
                // Logged as encashed only when moving the current encashment to history succeeds.
                EncashmentDal.AddCurrentEncashmentToHistory();
                Logs.AddMessageToLog("Терминал инкассирован!");
            }
            catch (Exception exc)
            {
                Logs.AddToProgrammerLog("Не удалось инкассировать терминал (купюрник)");
                Logs.AddToExceptionLog(exc);
            }
        }

        #endregion

        #endregion


        /// <summary>
        /// Отправка логов на почту через цсервер
        /// </summary>
        /// <param name="email"></param>
        private void SendLogsToServerForEmail(string email)
        {
            try
            {
                string username = this.uConfig.FTP_LOGIN;
                string pasword = this.uConfig.FTP_PASSWORD;
                string host = this.uConfig.FTP_ADRESS;
                string remote = "LogsForEmail";
                // The upload name carries the recipient: terminal 42 produces "42_" followed by
                // the email and ".zip", placed in the remote LogsForEmail folder.
                string send = PersonData.Data.Terminal_id.ToString() + "_" + email + ".zip";
                // Uses the same compression and the same Logs.zip as SendLogsToServer, only with a
                // different remote folder and name.
                if (ZipWrapper.DirectoryCompress(Environment.CurrentDirectory + "\\Logs"))
                {

                    using (FTPClientWrapper wrapper = new FTPClientWrapper(host, username, pasword))
                    {
                        wrapper.Open();

                        wrapper.ChangeDirectory(remote);

                        wrapper.SayHello(PersonData.Data.Terminal_id);

                        wrapper.SendFile(Environment.CurrentDirectory + "\\Logs.zip", send);

                        Logs.AddMessageToLog("Логи для отправки на почту успешно отправлены на ftp сервер");
                    }
                }
                else
                {
                    Logs.AddToProgrammerLog("Архив с логами для отправки на почту не был сформирован");
                    Logs.AddToProgrammerLog("Логи  не были отправлены на ftp сервер");
                }


            }
            catch (Exception exc)
            {
                Logs.AddMessageToLog("Ошибка логи терминала для отправки на почту не были отправлены на ftp сервер");
                Logs.AddToExceptionLog("Ошибка загрузки логов", exc);
            }
        }

        #region States
        internal IBaseState PreviewPageType { get; private set; }
        internal IBaseState CurrentPageType
        {
            get { return _currentPageType; }

            set
            {
                try
                {
                    // A null page throws here and is caught below, which leaves the current page
                    // unchanged.
                    if (value == null)
                        throw new InvalidOperationException();

                    // The theme substitution happens first, so the theme-specific page is the one
                    // stored and started.
                    ChangeIndexPage(ref value);

                    if (_currentPageType != null)
                    {
                        // The old page is notified and disposed before PreviewPageType keeps a
                        // reference to it.
                        _currentPageType.BeforeNavigateOnNextPage();
                        _currentPageType.Dispose();
                    }

                    PreviewPageType = _currentPageType;

                    _currentPageType = value;

                    // The new page goes through this order: AfterCreate, Inicialize, Navigate,
                    // DownloadComplete. If one step throws, the later steps are skipped and the
                    // exception is logged, but the new page stays current.
                    _currentPageType.AfterCreate();
                    _currentPageType.Inicialize();
                    _currentPageType.Navigate();
                    _currentPageType.DownloadComplete();
                }
                catch (Exception ext)
                {
                    Logs.AddToProgrammerLog("internal IBaseState CurrentPageType");
                    Logs.AddToExceptionLog("internal IBaseState CurrentPageType", ext);
                }
            }
        }

        /// <summary>
        /// Swaps only the base index page for the current theme's own index page. Five themes
        /// replace VELRELIN_Index, one replaces TM_Index&lt;Pages.TM.Index&gt;, and two replace
        /// Regional_Index. Every other page, and every other theme, passes through unchanged.
        /// </summary>
        private void ChangeIndexPage(ref IBaseState value)
        {
            try
            {
                if (UIDataLayerManager.CurrentTheme == Theme.Lotto)
                {
                    if (value is VELRELIN_Index)
                        value = new States.LotoTheme.LotoTheme_Index(this);
                }
                else if (UIDataLayerManager.CurrentTheme == Theme.Tour)
                {
                    if (value is VELRELIN_Index)
                        value = new States.TourTheme.TourTheme_Index(this);
                }
                else if (UIDataLayerManager.CurrentTheme == Theme.SberSD)
                {
                    if (value is VELRELIN_Index)
                        value = new States.BankTheme.BankTheme_Index(this);
                }
                else if (UIDataLayerManager.CurrentTheme == Theme.Musik)
                {
                    if (value is VELRELIN_Index)
                        value = new States.MusicTheme.MusicTheme_Index(this);
                }
                else if (UIDataLayerManager.CurrentTheme == Theme.KitTorg)
                {
                    if (value is VELRELIN_Index)
                        value = new RenneBex_Index(this);
                }
                else if (UIDataLayerManager.CurrentTheme == Theme.TrubaMedia)
                {
                    if (value is TM_Index<Pages.TM.Index>)
                        value = new States.TMPostTheme.TMPostTheme_Index(this);
                }
                else if (UIDataLayerManager.CurrentTheme == Theme.OBMENO)
                {
                    if (value is Regional_Index)
                        value = new OBMENO_Index(this);
                }
                else if (UIDataLayerManager.CurrentTheme == Theme.Phone_RU)
                {
                    if (value is Regional_Index)
                        value = new States.TelephoneRU.TelephoneRU_Index(this);
                }
            }
            catch (Exception ext)
            {
                // On an exception, value keeps whatever it held, so navigation goes on with the
                // unreplaced page.
                Logs.AddToProgrammerLog("Ошибка при подмене Index страницы");

                Logs.AddToExceptionLog(ext);
            }
        }

        #endregion

        #region TOP
        /// <summary>
        /// The GetTop methods return an empty list while this or UIDataLayerManager is null.
        /// </summary>
        internal TopProvidersManager topProviderManager { get; set; }
        internal AdvertisingBuilder AdvertisingBuilder { get; set; }
        /// <summary>
        /// When PrepareTOP5 is set, takes rated ids in order and keeps up to five that resolve to
        /// ProviderItem. Otherwise, or when that fails, it uses the configured TOP5 list.
        /// </summary>
        internal List<MenuItem> GetTop5()
        {
            List<MenuItem> items = new List<MenuItem>();
            if (UIDataLayerManager != null && topProviderManager != null)
            {
                bool exit = false;
                if (clientsettings.PrepareTOP5)
                {
                    try
                    {
                        List<long> ids = MenuRatingService.GetTOP();
                        foreach (long id in ids)
                        {
                            MenuItem item = UIDataLayerManager.GetItemById(id);
                            if (item != null &&
                                item is ProviderItem)
                            {
                                items.Add(item);
                                if (items.Count == 5)
                                {
                                    break;
                                }
                            }
                        }
                        // Fewer than five qualifying items counts as failure: the throw lands in
                        // the catch, which clears the partial list and sets exit so the fallback
                        // runs. Example: 7 rated ids, of which 4 resolve to ProviderItem, give 4
                        // items, and the list is discarded.
                        if (items.Count < 5)
                            throw new Exception();
                    }
                    catch
                    {
                        exit = true;
                        items.Clear();
                    }
                }
                // The fallback list is taken as is. Every id that resolves to a non-null item is
                // added, with no ProviderItem check and no cap on the count.
                if (!clientsettings.PrepareTOP5 || exit)
                {

                    try
                    {
                        List<long> ids = topProviderManager.TOP5;
                        foreach (long id in ids)
                        {
                            MenuItem item = UIDataLayerManager.GetItemById(id);

                            if (item != null)
                            {
                                items.Add(item);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return items;
        }
        /// <summary>
        /// Same logic as GetTop5 with a threshold of six and the TOP6 fallback list. It is still
        /// switched by the PrepareTOP5 setting.
        /// </summary>
        internal List<MenuItem> GetTop6()
        {
            List<MenuItem> items = new List<MenuItem>();
            if (UIDataLayerManager != null && topProviderManager != null)
            {
                bool exit = false;
                if (clientsettings.PrepareTOP5)
                {
                    try
                    {
                        List<long> ids = MenuRatingService.GetTOP();
                        foreach (long id in ids)
                        {
                            MenuItem item = UIDataLayerManager.GetItemById(id);
                            if (item != null &&
                                item is ProviderItem)
                            {
                                items.Add(item);
                                if (items.Count == 6)
                                {
                                    break;
                                }
                            }
                        }
                        // Fewer than six rated providers discards the partial list and falls back
                        // to TOP6.
                        if (items.Count < 6)
                            throw new Exception();
                    }
                    catch
                    {
                        exit = true;
                        items.Clear();
                    }
                }
                if (!clientsettings.PrepareTOP5 || exit)
                {

                    try
                    {
                        List<long> ids = topProviderManager.TOP6;
                        foreach (long id in ids)
                        {
                            MenuItem item = UIDataLayerManager.GetItemById(id);

                            if (item != null)
                            {
                                items.Add(item);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return items;
        }
        /// <summary>
        /// Same logic as GetTop5 with a threshold of eight and the TOP8 fallback list, also
        /// switched by PrepareTOP5.
        /// </summary>
        internal List<MenuItem> GetTop8()
        {
            List<MenuItem> items = new List<MenuItem>();
            if (UIDataLayerManager != null && topProviderManager != null)
            {
                bool exit = false;
                if (clientsettings.PrepareTOP5)
                {
                    try
                    {
                        List<long> ids = MenuRatingService.GetTOP();
                        foreach (long id in ids)
                        {
                            MenuItem item = UIDataLayerManager.GetItemById(id);
                            if (item != null &&
                                item is ProviderItem)
                            {
                                items.Add(item);
                                if (items.Count == 8)
                                {
                                    break;
                                }
                            }
                        }
                        // Fewer than eight rated providers discards the partial list and falls
                        // back to TOP8.
                        if (items.Count < 8)
                            throw new Exception();
                    }
                    catch
                    {
                        exit = true;
                        items.Clear();
                    }
                }
                if (!clientsettings.PrepareTOP5 || exit)
                {
                    try
                    {
                        List<long> ids = topProviderManager.TOP8;
                        foreach (long id in ids)
                        {
                            MenuItem item = UIDataLayerManager.GetItemById(id);

                            if (item != null)
                            {
                                items.Add(item);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return items;
        }
        #endregion

        #region LorraRel

        /// <summary>
        /// Хранит выбранную группу LorraRel
        /// </summary>
        internal LorraRelGroup LastLorraRelGroup { get; set; }

        /// <summary>
        /// Хранит выбранный провайдер для LorraRel
        /// </summary>
        internal Provider LastLorraRelProvider { get; set; }

        /// <summary>
        /// Хранит номер введенного объекта
        /// </summary>
        internal string LorraRelAccountNumber { get; set; }

        /// <summary>
        /// Хранит введенную сумму
        /// </summary>
        internal decimal LorraRelPaymentSum { get; set; }
        #endregion

        #region Public Methods

        internal string CurrentInterface
        {
            get
            {
                return currentinterface;
            }

            set
            {
                currentinterface = value;
            }
        }

        #endregion

    }
}
