/*
 * Runs a background watchdog that keeps a companion client process alive and replaces its files
 * during updates and restores. Main starts only when launched with the single argument Hello. It
 * kills other running copies of itself, shows a tray icon, starts a two-minute Forms timer and
 * hosts a named-pipe WCF service whose events drive restarts. Contact in the other direction, to
 * the client, goes through short-lived channels made from one cached ChannelFactory that points at
 * the client's own pipe endpoint. The timer and the restart handlers share the static mode,
 * countdown and argument fields, and while CurrentMode is Update the timer leaves the client
 * alone.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.ServiceModel;
using System.Diagnostics;
using System.Security.Principal;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices;
namespace Sattelite
{
    class Program
    {
        
        private static readonly DateTime StartDateTime = DateTime.Now;
        /// <summary>
        /// Used both as the process name to look up and kill and as the executable name to launch;
        /// timer_Tick spells out Integrator.exe literally, so the two must be changed together.
        /// </summary>
        private static readonly String CLIENT_PROCESS_NAME = "Integrator";
        /// <summary>
        /// Command line passed to every client start; it stays empty until the service raises
        /// onArgs, and each later call replaces it.
        /// </summary>
        private static String arguments = String.Empty;
        /// <summary>
        /// Update while the after-update restart sequence runs, so timer_Tick skips its health
        /// check; that sequence's finally block sets it back to Watch.
        /// </summary>
        private static SatteliteMode CurrentMode = SatteliteMode.Watch;

        /// <summary>
        /// Win32 imports: the handle of the foreground window and the id of the process that owns a
        /// given window.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll", SetLastError=true)]
        static extern UInt32 GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);
        


        
        
        
        static void Main(string[] args)
        {
            
            // Any other command line, including none, makes Main return at once without hosting
            // anything.
            if (args.Length == 1 && args[0] == "Hello")

            {

                try
                {
                    try
                    {
                        // Makes the executable's folder the working directory, so the icon file
                        // and the Logs, Update and Reserv folders all resolve beside it; e.g.
                        // C:\App\Sattelite.exe gives C:\App. On failure the inherited directory is
                        // kept.
                        Environment.CurrentDirectory = Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf("\\"));
                    }
                    catch { };

                    bool isnew;
                    // isnew is false when a mutex with this name already exists, meaning another
                    // copy started earlier.
                    Mutex OneCopy =new Mutex(true, "Sattelite", out isnew);
                    if (!isnew)
                    {
                        Process currentProc = Process.GetCurrentProcess();
                        Process[] procs = Process.GetProcesses();
                        // Kills every other process with the same process name, leaving this copy
                        // as the only one to host the pipe address; a failed kill is ignored.
                        foreach (Process proc in procs)
                        {
                            if (proc.Id != currentProc.Id
                                && proc.ProcessName == currentProc.ProcessName)
                            {
                                try { proc.Kill(); }
                                catch { }
                            }
                        }
                    }


                    NotifyIcon notify = new NotifyIcon();
                    try
                    {
                        // Loads the icon from the working directory; if the file is missing or
                        // unreadable the catch falls back to the system application icon at 16x16.
                        notify.Icon = new System.Drawing.Icon("MSN.ico");
                        notify.Visible = true;
                    }
                    catch
                    {
                        notify.Icon = new System.Drawing.Icon(System.Drawing.SystemIcons.Application, 16, 16);
                        notify.Visible = true;
                    }







                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                    timer.Tick += new EventHandler(timer_Tick);
                    // 2 * 60 * 1000 ms = 120000 ms, so a health check every two minutes; as a
                    // Forms timer it ticks only once Application.Run pumps messages.
                    timer.Interval = 2 * 60 * 1000;
                    timer.Start();




                    // These handlers run when the hosted service instance raises its events; until
                    // onArgs has fired, every restart launches the client with an empty command
                    // line.
                    instance.onArgs += new ArgsQuery(instance_onArgs);
                    instance.onRestart += new RestartQuery(instance_onRestart);
                    instance.onFromReserv += new Action(instance_onFromReserv);
                    Uri satteliteUri = new Uri("net.pipe://localhost/SatteliteService");
                    // No transport security is configured on either pipe; net.pipe endpoints are
                    // reachable only from the same machine.
                    NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                    Type serviceContractType = typeof(INetNamedPipeServiceSattelite);
                    ServiceHost selfHost = new ServiceHost(instance);
                    selfHost.AddServiceEndpoint(serviceContractType, binding, satteliteUri);
                    // The service accepts calls from here on, even before the message loop starts.
                    selfHost.Open();

                    AddMessageToFile("Запуск спутника v.3.6.2.0");

                    // Runs the message loop that drives the timer and the tray icon; Main stays
                    // here for the life of the process.
                    Application.Run();

                }
                catch (Exception)
                {
                }



            }

           
        }

        /// <summary>
        /// Replaces the running client with the copy kept in Reserv: waits up to 10 minutes,
        /// polling every 20 seconds, for the client to allow a restart, asks it to dispose itself,
        /// kills what remains, copies Reserv over the working directory and starts the client
        /// again. A timeout leads to the same replacement as a permission does.
        /// </summary>
        private static void instance_onFromReserv()
        {
            try
            {
                INetNamedPipeServiceClient proxy = null;
                DateTime basetime = DateTime.Now;
                while (true)
                {
                    DateTime calctime = DateTime.Now;
                    // Checked before each poll, so with 20-second sleeps about 30 polls fit in the
                    // 10 minutes.
                    if (calctime.Subtract(basetime) > TimeSpan.FromMinutes(10))
                        break;
                    try
                    {
                        proxy = GetProxy();
                        if (proxy != null)
                            if (proxy.MayBeReebot())
                                break;
                    }
                    catch { }
                    finally
                    {
                        // proxy still holds the closed channel afterwards, but the next GetProxy
                        // call replaces it before any use.
                        if (proxy != null)
                            CloseNetNamedProxy(proxy);
                    }
                    Thread.Sleep(TimeSpan.FromSeconds(20));
                }
                //Процесс клиента разрешил заменить нас. Просим клиента самоликвидироваться.
                try
                {
                    proxy = GetProxy();
                    if (proxy != null)
                        proxy.DisposeResource(); //Он убьет процесс Спутника и самого себя!
                }
                catch { }
                finally
                {
                    if (proxy != null)
                        CloseNetNamedProxy(proxy);
                }
                // Short pause for the client to finish disposing before the forced kill.
                Thread.Sleep(TimeSpan.FromSeconds(2));
                KillClient();
                String curdir = Environment.CurrentDirectory + "\\";

                String destdir = curdir + "Reserv\\";
                // Without a Reserv folder nothing is copied and the current files are started as
                // they are.
                if (Directory.Exists(destdir))
                {
                    UpdateSystem.FileManager.CopyFiles(destdir, curdir);
                    UpdateSystem.FileManager.ClearDirectory(destdir);
                }
                //Запускаем клиент, успешно проверив наличие обновления для запущенной версии.
                Process clientprocess = new Process();
                // += onto an empty string, so the client gets exactly the stored arguments.
                clientprocess.StartInfo.Arguments += arguments;
                clientprocess.StartInfo.FileName = Environment.CurrentDirectory + "\\" + CLIENT_PROCESS_NAME + ".exe";
                // Any failure on the way, including a missing executable, is swallowed by the
                // outer catch with no log entry.
                clientprocess.Start();
            }
            catch { }
        }

        /// <summary>
        /// Built on first use and then shared; each call site opens its own channel from it and
        /// closes that channel afterwards.
        /// </summary>
        private static ChannelFactory<INetNamedPipeServiceClient> factory;
        private static void BuildNetNamedPipeFactory()
        {
            try
            {
                // Address of the client's service, the counterpart of the SatteliteService
                // endpoint hosted in Main.
                EndpointAddress clientAddress = new EndpointAddress(@"net.pipe://localhost/ClientService");
                NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                factory = new ChannelFactory<INetNamedPipeServiceClient>(binding, clientAddress);
            }
            catch { }
        }
        /// <summary>
        /// Returns a new channel to the client or null; if the factory could not be built,
        /// CreateChannel on the null field throws and the catch turns that into null, and the next
        /// call tries to build the factory again.
        /// </summary>
        private static INetNamedPipeServiceClient GetProxy()
        {
            try
            {
                if (factory == null)
                    BuildNetNamedPipeFactory();
                return factory.CreateChannel();
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Closes a channel gracefully, falling back to Abort when Close throws, for example
        /// because the client side has already gone; all errors are swallowed.
        /// </summary>
        private static void CloseNetNamedProxy(INetNamedPipeServiceClient proxy)
        {
            try
            {
                ICommunicationObject f = proxy as System.ServiceModel.ICommunicationObject;

                try
                {
                    if (f != null)
                        f.Close();
                }
                catch
                {
                    f.Abort();
                }
            }
            catch { }
        }
        /// <summary>
        /// Restarts the client on request. With afterUpdate it runs the full update sequence and
        /// returns; otherwise it waits for permission, asks the client to dispose, kills leftovers
        /// and starts it again.
        /// </summary>
        private static void instance_onRestart(bool afterUpdate)
        {
            try
            {
                if (afterUpdate)
                {
                    try
                    {
                        AddMessageToFile("Начало перезапуска клиента после обновления");
                        // From here until the finally block resets it, timer_Tick returns without
                        // checking or restarting the client.
                        CurrentMode = SatteliteMode.Update;
                        
                        INetNamedPipeServiceClient proxy = null;
                        DateTime basetime = DateTime.Now;
                        // Gives the client 10 seconds before the first permission poll; the pause
                        // counts toward the 10-minute limit because basetime was taken first.
                        Thread.Sleep(TimeSpan.FromSeconds(10));

                        while (true)
                        {
                            DateTime calctime = DateTime.Now;
                            if (calctime.Subtract(basetime) > TimeSpan.FromMinutes(10))
                            {
                                AddMessageToFile("Таймаут ожидания перезапуска клиента истек");
                                break;
                            }
                            try
                            {
                                proxy = GetProxy();
                                if (proxy != null)
                                    if (proxy.MayBeReebot())
                                    {
                                        AddMessageToFile("Клиент разрешил перезапуск");
                                        break;
                                    }
                            }
                            catch { }
                            finally
                            {
                                if (proxy != null)
                                    CloseNetNamedProxy(proxy);
                            }
                            Thread.Sleep(TimeSpan.FromSeconds(20));
                        }
                        //Процесс клиента разрешил перезапуск. Просим клиента самоликвидироваться.
                        try
                        {
                            proxy = GetProxy();
                            if (proxy != null)
                            {
                                AddMessageToFile("Просим клиента самоликвидироваться");
                                proxy.DisposeResource(); //Он убьет процесс Спутника и самого себя!
                            }
                        }
                        catch (Exception exc2)
                        {

                            AddMessageToFile("Ошибка при самоликвидации клиента. " + exc2.Message);
                        }
                        finally
                        {
                            if (proxy != null)
                                CloseNetNamedProxy(proxy);
                        }

                        AddMessageToFile("Показ большого окна 'Временно не работает'");
                        // Full-screen borderless window with a no-entry cursor that covers the
                        // desktop and shows the countdown in last_seconds while the files are
                        // replaced.
                        wind = new NotWorkBigForm();
                        wind.WindowState = FormWindowState.Maximized;
                        wind.FormBorderStyle = FormBorderStyle.None;
                        wind.Cursor = Cursors.No;
                        wind.Show();
                        
                        // last_seconds is static and shared with KillClient and the wait loop
                        // below, so the display continues from whatever value an earlier sequence
                        // left; it starts at 25.
                        wind.Second = last_seconds;
                        wind.Refresh();

                        // Ten one-second steps: from the initial 25 the display reaches 15.
                        for (int i = 0; i < 10; i++)
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(1));
                            last_seconds--;
                            wind.Second = last_seconds;
                            wind.Refresh();
                        }    

                        // If client processes are still found, KillClient adds 10 and counts down
                        // 10 more, so the display ends where it started, e.g. 15 again.
                        KillClient();

                        AddMessageToFile("Копируем файлы из директории Update в рабочую директорию");
                        String curdir=Environment.CurrentDirectory + "\\";
                        
                        // Failures here are logged but do not stop the sequence; the client is
                        // started on whatever files are present.
                        if (!UpdateSystem.FileManager.CopyFiles(curdir + "Update\\", curdir))
                        {
                            AddMessageToFile("Ошибка при копировании файлов!!!");
                        }
                        if (!UpdateSystem.FileManager.ClearDirectory(curdir + "Update\\"))
                        {
                            AddMessageToFile("Ошибка при очистке директории!!!");
                        }
                        try
                        {
                            AddMessageToFile("Запуск клиента");
                            Process clientprocess = new Process();
                            // nowaitform is appended after the stored arguments with a separating
                            // space, e.g. "-x" becomes "-x nowaitform".
                            clientprocess.StartInfo.Arguments += arguments + " nowaitform";
                            AddMessageToFile("Запуск с аргументами: " + arguments + " nowaitform");
                            clientprocess.StartInfo.FileName = Environment.CurrentDirectory + "\\" + CLIENT_PROCESS_NAME + ".exe";
                            clientprocess.Start();
                        }
                        catch
                        {
                            AddMessageToFile("Ошибка при запуске клиента");
                        }

                        DateTime currenttime = DateTime.Now;
                        long number = 0;
                        // Polls the client's YouLive answer about every 100 ms plus the time of
                        // the call itself; the loop ends as soon as it returns true.
                        while (!AlreadyIsRun())
                        {
                            DateTime now = DateTime.Now;
                            number++;
                            Thread.Sleep(TimeSpan.FromMilliseconds(100));
                            
                            // Five minutes without a live answer counts as a failed update and
                            // triggers the rollback branch.
                            if (now.Subtract(currenttime) > TimeSpan.FromMinutes(5))
                            {
                                AddMessageToFile("Клиент не удачно обновился. Откат!");
                                //Клиент не удачно обновился

                                //Откатываем обновления клиента
                                String cur = Environment.CurrentDirectory + "\\";
                                String reserv = cur + "Reserv\\";
                                if (Directory.Exists(reserv))
                                {
                                    if (!UpdateSystem.FileManager.CopyFiles(reserv, cur))
                                    {
                                        AddMessageToFile("Ошибка при копировании файлов при откате!!!");
                                    }
                                    if (!UpdateSystem.FileManager.ClearDirectory(reserv))
                                    {
                                        AddMessageToFile("Ошибка при чистке директории резерва");
                                    }
                                }

                                //Запускаем восстановленный клиент!
                                Process clientprocess = new Process();
                                // The restart after rollback drops nowaitform and uses only the
                                // stored arguments.
                                clientprocess.StartInfo.Arguments += arguments;
                                clientprocess.StartInfo.FileName = Environment.CurrentDirectory + "\\" + CLIENT_PROCESS_NAME + ".exe";
                                clientprocess.Start();
                                AddMessageToFile("Запуск восстановленного клиента");

                                //Фиксируем в логе неудачное завершение обновления
                                UpdateSystem.UpdateReport curreport = UpdateSystem.UpdateReporter.CurrentReport;
                                // The shared report is touched only when one exists; here it is
                                // closed as failed and saved.
                                if (curreport != null)
                                {
                                    curreport.EndUpdateTime = DateTime.Now;
                                    curreport.UpdateResult = false;
                                    curreport.ErrorExtensionData = "Программа не запустилась и была восстановлена из резерва!";
                                    UpdateSystem.UpdateReporter.Serialize();
                                }

                                // The finally block below still runs, closing the window and
                                // returning the mode to Watch.
                                return;
                            }
                            else
                                if (number % 10 == 0) //вторая последовательность
                                {
                                    last_seconds--;
                                    if (last_seconds >= 0)
                                    {
                                        wind.Second = last_seconds;
                                        wind.Refresh();
                                    }
                                    else
                                        last_seconds = 60;
                                }
                        }

                        //Фиксируем в логе успешное завершение обновления
                        AddMessageToFile("Фиксируем в логах окончание обновления");
                        // Reached only once the client has answered YouLive with true; the report
                        // is closed as successful.
                        UpdateSystem.UpdateReport currentreport = UpdateSystem.UpdateReporter.CurrentReport;
                        if (currentreport != null)
                        {
                            currentreport.EndUpdateTime = DateTime.Now;
                            currentreport.UpdateResult = true;
                                UpdateSystem.UpdateReporter.Serialize();
                        }
                    }
                    catch { }
                    finally
                    {
                        // Runs on every exit path, including the rollback return and any
                        // exception, so the covering window is closed and released.
                        if (wind != null)
                        {
                            wind.Close();
                            wind = null;
                        }
                        // Lets timer_Tick resume its checks.
                        CurrentMode = SatteliteMode.Watch;

                    }
                    // The plain restart below is reached only when afterUpdate is false.
                    return;

                }


                try
                {
                    // Same wait-for-permission loop as the update path, but without the initial
                    // 10-second pause, the covering window or any file copying.
                    AddMessageToFile("Перезапуск клиента");
                    INetNamedPipeServiceClient proxy = null;
                    DateTime basetime = DateTime.Now;
                    while (true)
                    {
                        DateTime calctime = DateTime.Now;
                        if (calctime.Subtract(basetime) > TimeSpan.FromMinutes(10))
                            break;
                        try
                        {
                            proxy = GetProxy();
                            if (proxy != null)
                                if (proxy.MayBeReebot())
                                    break;
                        }
                        catch { }
                        finally
                        {
                            if (proxy != null)
                                CloseNetNamedProxy(proxy);
                        }
                        Thread.Sleep(TimeSpan.FromSeconds(20));
                    }
                    //Процесс клиента разрешил заменить нас. Просим клиента самоликвидироваться.
                    try
                    {
                        proxy = GetProxy();
                        if (proxy != null)
                            proxy.DisposeResource(); //Он убьет процесс Спутника и самого себя!
                    }
                    catch { }
                    finally
                    {
                        if (proxy != null)
                            CloseNetNamedProxy(proxy);
                    }
                    //Клиент точно уже убил себя!!!
                    Process[] processes=Process.GetProcessesByName(CLIENT_PROCESS_NAME);
                    // GetProcessesByName returns an empty array when nothing matches, so with no
                    // leftovers the loop does nothing.
                    if (processes != null && processes.Length > 0)
                        foreach (Process process in processes)
                        {
                            // Each kill is followed by a 20-second pause, so n leftovers delay the
                            // start by 20·n seconds; a Kill that throws jumps to the outer catch
                            // and the client is not started.
                            process.Kill();
                            Thread.Sleep(TimeSpan.FromSeconds(20));
                        }
                    //Запускаем клиент, успешно проверив наличие обновления для запущенной версии.

                    try
                    {
                        Process clientprocess = new Process();
                        clientprocess.StartInfo.Arguments += arguments;
                        clientprocess.StartInfo.FileName = Environment.CurrentDirectory + "\\" + CLIENT_PROCESS_NAME + ".exe";
                        clientprocess.Start();
                    }
                    catch { }
                    Thread.Sleep(TimeSpan.FromSeconds(20));
                }
                catch (Exception)
                {

                }

            }
            catch { }
            
            
        }

        /// <summary>
        /// Asks YouLive over a fresh channel; a null proxy or any exception reads as false.
        /// </summary>
        private static bool AlreadyIsRun()
        {
            INetNamedPipeServiceClient proxy = null;
            try
            {
                proxy=GetProxy();
                if (proxy != null)
                    return proxy.YouLive();
            }
            catch { }
            finally
            {
                if (proxy != null)
                    CloseNetNamedProxy(proxy);
            }
            return false;
        }

        /// <summary>
        /// Kills every process named after CLIENT_PROCESS_NAME, logging once per process.
        /// </summary>
        private static void KillClient()
        {
            try
            {
                //Уморили гигантов
                Process[] processes = Process.GetProcessesByName(CLIENT_PROCESS_NAME);
                if (processes != null && processes.Length > 0)
                    foreach (Process process in processes)
                    {
                        AddMessageToFile("Убиваем процесс клиента");
                        process.Kill();
                    }
                //подождали-подождали. 
                
                if (processes != null && processes.Length > 0)
                {
                    // When anything was killed, the next 10 seconds are spent counting down on the
                    // covering window; last_seconds is raised by 10 first, so the count ends on
                    // the value it started with, e.g. 15 → 25 → 15.
                    wind.Refresh();
                    last_seconds += 10;
                    
                    //Следим за убийством
                    for (int i = 0; i < 10; i++)
                    {
                        Thread.Sleep(TimeSpan.FromSeconds(1));
                        last_seconds--;
                        wind.Second = last_seconds;
                        wind.Refresh();
                    }   
                }
            }
            catch { }
        }

        /// <summary>
        /// Stores the client's command line for every later launch; each call overwrites the
        /// previous value.
        /// </summary>
        private static void instance_onArgs(String arg)
        {

            arguments = arg;
            AddMessageToFile("Переданы аргументы: " + arg);

        }

        /// <summary>
        /// The single service object passed to ServiceHost in Main; its events are the entry points
        /// into this class.
        /// </summary>
        private static NetNamedPipeServiceSattelite instance = new NetNamedPipeServiceSattelite();

        
        /// <summary>
        /// The covering window shown during the after-update restart; null outside that sequence.
        /// </summary>
        private static NotWorkBigForm wind=null;
        /// <summary>
        /// Set for the duration of a tick; a tick that finds it set returns at once.
        /// </summary>
        private static bool IsRun=false;


        /// <summary>
        /// Countdown shown on the covering window, changed by the update sequence, by KillClient
        /// and by the wait loop.
        /// </summary>
        private static int last_seconds = 25; //обратный отсчет
        /// <summary>
        /// Consecutive ticks on which the client failed; any tick that gets true from YouLive
        /// resets it to 0.
        /// </summary>
        private static int CycleCounter = 0;
        private static void timer_Tick(object sender, EventArgs e)
        {
            if (IsRun)
                return;
            IsRun = true;
            try
            {
                // Returning inside the try still runs the outer finally, which clears IsRun.
                if (CurrentMode == SatteliteMode.Update)
                {
                    return;
                }

                INetNamedPipeServiceClient proxy = null;
                try
                {
                    // After two failed ticks in a row, the third calls Halt before trying to reach
                    // the client; e.g. a false YouLive followed by an exception gives 2. A null
                    // proxy leaves the counter as it was.
                    if (CycleCounter >= 2)
                    {
                        AddMessageToFile("Нет связи с клиентом!!! Перезагрузка по жесткой схеме!");
                        Integrator.ServiceFunctions.Halt(true, true);
                    }

                    proxy = GetProxy();
                    if (proxy != null)
                    {
                        if (proxy.YouLive())
                        {
                            CycleCounter = 0;
                        }
                        else
                        {
                            
                            // The client is reachable but reports it is not alive: kill it, wait 5
                            // s, relaunch it with the stored arguments, then sleep.
                            CycleCounter++;
                        
                            AddMessageToFile("Нет связи с клиентом!!! Добивание и перезапуск!");
                            KillClient();
                            Thread.Sleep(TimeSpan.FromSeconds(5));
                            Process clientprocess = new Process();
                            clientprocess.StartInfo.FileName = Environment.CurrentDirectory + "\\Integrator.exe";
                            AddMessageToFile("Запуск с аргументами: " + arguments);
                            clientprocess.StartInfo.Arguments += arguments;
                            clientprocess.Start();


                            // Blocks the tick, and with it the message loop the Forms timer runs
                            // on, for a full two-minute interval.
                            Thread.Sleep(TimeSpan.FromMinutes(2));
                        }
                    }


                }
                catch (Exception exc)
                {
                    // Exception path, e.g. the pipe cannot be reached: counts a failure and starts
                    // a new client without first killing any client process.
                    CycleCounter++;
                    AddMessageToFile("Нет связи с клиентом!!! Перезапуск!");
                    Process clientprocess = new Process();
                    clientprocess.StartInfo.FileName = Environment.CurrentDirectory + "\\Integrator.exe";
                    clientprocess.StartInfo.Arguments += arguments;
                    AddMessageToFile("Запуск с аргументами: " + arguments);
                    clientprocess.Start();


                    Thread.Sleep(TimeSpan.FromMinutes(2));
                }
                finally
                {
                    // The channel is closed whichever way the check ended.
                    if (proxy != null)
                        CloseNetNamedProxy(proxy);
                }



            }
            catch { }
            finally
            {
                // Cleared on every exit, including the early return in Update mode.
                IsRun = false;
            }
        }

        
        /// <summary>
        /// Appends one line of short date, short time, " -&gt; " and the message to
        /// Logs/Sattelite.txt under the working directory; FileShare.ReadWrite lets other processes
        /// keep the file open. A missing Logs folder or any other failure drops the message,
        /// breaking into an attached debugger.
        /// </summary>
        private static void AddMessageToFile(String message)
        {
            try
            {
                String logName = Environment.CurrentDirectory + "/Logs/Sattelite.txt";
                using (FileStream logStream = new FileStream(logName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    String line = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " -> " + message + Environment.NewLine;
                    // Encoding.Default is the system's ANSI code page on .NET Framework, so the
                    // Russian messages are written in that code page.
                    byte[] data = Encoding.Default.GetBytes(line);
                    logStream.Write(data, 0, data.Length);
                }
            }
            catch
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
            }
        }
    }
    /// <summary>
    /// ArgsQuery and RestartQuery are the handler types of the onArgs and onRestart events
    /// subscribed in Main.
    /// </summary>
    public delegate void ArgsQuery(String arg);
    public delegate long[] GetStateQuery();
    public delegate bool MayBeReebotQuery();
    public delegate void RestartQuery(bool afterUpdate);
    /// <summary>
    /// Watch lets timer_Tick check the client; Update makes it skip.
    /// </summary>
    public enum SatteliteMode{Watch, Update}
    

}
