using System;
using System.Linq;
using System.Windows;
using Pages;
using windows;
using System.IO;
using System.IO.Ports;
using System.Timers;
using pelranix;
using System.Threading;

namespace Integrator
{
	public partial class App : Application, IDisposable
	{
        internal ClientServer.Country GetCurrentCountry
        {
            get
            {
                return ClientServer.Country.Russia;
            }
        }

        public bool IsOBMENOVersion { get { 
                return false;
            } }

        #region Пользовательский интерфейс
        public App()
        {
            software_version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            windows.WaitForm wait_window = null;

            LastAction = DateTime.Now;

			try
			{
                try
                {
                    try
                    {
                        Environment.CurrentDirectory = System.Reflection.Assembly.GetEntryAssembly().Location.Substring(0, System.Reflection.Assembly.GetEntryAssembly().Location.LastIndexOf("\\"));
                    }
                    catch { }

                    WindowsTweaker.HideAll();
                    
                    wait_window = new WaitForm(WaitForm.ColorScheme.BlackWhite);

                    Logs.AddMessageToLog("Запуcк программы " + software_version);

                    try
                    {
                        System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent());

                        if (principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
                        {
                            Logs.AddMessageToLog("Программа запущена пользователем с правами администратора");
                        }
                        else
                        {
                            Logs.AddMessageToLog("Программа запущена пользователем без прав администратора");
                        }
                    }
                    catch { }

                    string waa = "";
                    foreach (string a in args)
                    {
                        waa += a + " ";
                    }

                    Logs.AddMessageToLog("Аргументы командной строки: " + waa);
                    Logs.AddMessageToLog("Рабочая директория: " + Environment.CurrentDirectory);

                    TimeSpan uptime = TimeSpan.FromMilliseconds(Environment.TickCount);
                    Logs.AddMessageToLog("Время работы ОС: " + string.Format("{0} дней, {1} часов, {2} минут", uptime.Days, uptime.Hours, uptime.Minutes));


                    Checker.Check_Directories();
                    Checker.Delete_OldFirmwares();


                    try
                    {
                        clientsettings = new pelranix.ClientSettings();
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToProgrammerLog("ClientSettings");
                        Logs.AddToExceptionLog(ex);
                    }

                    try
                    {
                        if ((args.Contains("nowaitform") || clientsettings.After72TaskAdv) == true)
                        {
                            if (clientsettings.PrtWin == true && args.Contains("prtwin") == false)
                            {
                                Array.Resize(ref args, args.Length + 1);
                                args[args.Length - 1] = "prtwin";
                            }
                        }

                        if ((args.Contains("nowaitform") || clientsettings.After72TaskAdv) == true)
                        {
                            if (clientsettings.PrtWinEpson == true && args.Contains("winepson") == false)
                            {
                                Array.Resize(ref args, args.Length + 1);
                                args[args.Length - 1] = "winepson";
                            }
                        }

                        clientsettings.After72TaskAdv = false;
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToProgrammerLog("Исключение в сопле с виндовс принтером");
                        Logs.AddToExceptionLog(ex);
                    }

                    #region Настройка WaitForm-а
                    WaitFormProgressBarValue = 10;
                    wait_window._SetProgressBarValue(WaitFormProgressBarValue);
                    #endregion

                    try
                    {
                        if (!(File.Exists(Environment.CurrentDirectory + "\\config\\person.dat") && File.Exists(Environment.CurrentDirectory + "\\config\\terminal.dat")))
                        {
                            Logs.AddMessageToLog("Необходимо залогинить терминал");
                            Logs.AddMessageToLog("Показ окон ввода авторизационных данных");
                            Logs.AddToProgrammerLog("Check Person;" + Environment.CurrentDirectory + "\\config\\person.dat;" + File.Exists(Environment.CurrentDirectory + "\\config\\person.dat").ToString());
                            Logs.AddToProgrammerLog("Check Terminal;" + Environment.CurrentDirectory + "\\config\\terminal.dat;" + File.Exists(Environment.CurrentDirectory + "\\config\\terminal.dat").ToString());
                            windows.PersonDataWindow PDW = new windows.PersonDataWindow();
                            PDW.ShowDialog();
                            windows.TerminalDataWindow TDW = new windows.TerminalDataWindow();
                            TDW.ShowDialog();
                            pelranix.TerminalTask.AddTask(101);
                        }
                        else
                        {
                            bool personload = pelranix.PersonData.LoadData();
                            bool terminalload = pelranix.TerminalData.LoadData();


                            if (personload == false)
                            {
                                try
                                {
                                    if (File.Exists(Environment.CurrentDirectory + "\\backups\\person.dat"))
                                    {
                                        File.Copy(Environment.CurrentDirectory + "\\backups\\person.dat", Environment.CurrentDirectory + "\\config\\person.dat", true);
                                        personload = pelranix.PersonData.LoadData();

                                        if (personload == true)
                                        {
                                            Logs.AddMessageToLog("Файл person.dat был восстановлен из backups");
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logs.AddToExceptionLog(ex);
                                    Logs.AddToProgrammerLog("Не удалось скопировать файл person.dat из backups");
                                }
                            }

                            if (terminalload == false)
                            {
                                try
                                {
                                    if (File.Exists(Environment.CurrentDirectory + "\\backups\\terminal.dat"))
                                    {
                                        File.Copy(Environment.CurrentDirectory + "\\backups\\terminal.dat", Environment.CurrentDirectory + "\\config\\terminal.dat", true);
                                        terminalload = pelranix.TerminalData.LoadData();

                                        if (terminalload == true)
                                        {
                                            pelranix.TerminalTask.AddTask(1003);
                                            Logs.AddMessageToLog("Файл terminal.dat был восстановлен из backups");
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logs.AddToExceptionLog(ex);
                                    Logs.AddToProgrammerLog("Не удалось скопировать файл terminal.dat из backups");
                                }
                            }


                            if (personload == true)
                            {
                                if (terminalload == true)
                                {
                                    if (clientsettings.IsDesKey == false)
                                    {
                                        //Зашифровать PersonData
                                        string login = pelranix.PersonData.Data.Login;
                                        string password = pelranix.PersonData.Data.Password;
                                        long terminalID = pelranix.PersonData.Data.Terminal_id;

                                        try
                                        {
                                            pelranix.PersonData.SaveData(login, password, terminalID, ClientServer.Security.Get_MD5(password), ClientServer.Security.GetRandomBigPassword());
                                            clientsettings.IsDesKey = true;
                                            Logs.AddMessageToLog("Для шифрования был применен DES алгоритм шифрования");
                                        }
                                        catch (Exception ex)
                                        {
                                            Logs.AddMessageToLog("При сериализации файла PersonData с применением DES алгоритма шифрование было получено исключение.");
                                            Logs.AddToExceptionLog(ex);
                                        }
                                    }
                                }
                            }


                            if ((personload == false) || (terminalload == false))
                            {
                                Logs.AddMessageToLog("Необходимо залогинить терминал!!!");
                                Logs.AddMessageToLog("Показ окон ввода авторизационных данных");
                                Logs.AddToProgrammerLog("personload=" + personload.ToString());
                                Logs.AddToProgrammerLog("termonalload=" + terminalload.ToString());
                                windows.PersonDataWindow PDW = new windows.PersonDataWindow();
                                PDW.ShowDialog();
                                windows.TerminalDataWindow TDW = new windows.TerminalDataWindow();
                                TDW.ShowDialog();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToExceptionLog(ex);
                        if (ex.InnerException != null)
                        {
                            Logs.AddToExceptionLog(ex.InnerException);

                            if (ex.InnerException.InnerException != null)
                            {
                                Logs.AddToExceptionLog(ex.InnerException.InnerException);

                                if (ex.InnerException.InnerException.InnerException != null)
                                {
                                    Logs.AddToExceptionLog(ex.InnerException.InnerException.InnerException);
                                }
                            }
                        }

                        Logs.AddToProgrammerLog("Ошибка при загрузке или создании секретных данных");
                        Logs.AddMessageToLog("Ошибка при загрузке или создании данных о персоне/терминале");
                    }

                    try
                    {
                        var hostsPath = @"drivers\etc\hosts";

                        var fullHostsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), hostsPath);
                        var lines = File.ReadAllLines(fullHostsPath);

                        if (lines.Any(s => s.Contains("rl.ammyy.com")))
                        {
                            for (int i = 0; i < lines.Length; i++)
                            {
                                if (lines[i].Contains("rl.ammyy.com"))
                                {
                                    lines[i] = "127.0.0.1 rl.ammyy.com";
                                }
                            }

                            File.WriteAllLines(fullHostsPath, lines);
                        }
                        else
                        {
                            if (!lines.Contains("127.0.0.1 rl.ammyy.com"))
                            {
                                File.AppendAllText(fullHostsPath, "127.0.0.1 rl.ammyy.com");
                            }
                        }

                    }
                    catch (Exception)
                    {

                    }

                    try
                    {
                        if (ModemSettings.IsExistsFile() == true)
                        {
                            mSettings = (pelranix.ModemSettings)ModemSettings.Load();
                        }
                        else
                        {
                            windows.InternetSettingsWindow iwin = new windows.InternetSettingsWindow(mSettings);

                            bool? t = iwin.ShowDialog();

                            if (t == true && t != null)
                            {
                                mSettings = (pelranix.ModemSettings)ModemSettings.Load();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        Logs.AddToProgrammerLog("Ошибка при загрузке или создании настройки соединения");
                        mSettings = new ModemSettings();
                        ModemSettings.Save(mSettings);
                    }

                    if (!args.Contains("nowaitform"))
                    {
                        wait_window.Show();
                    }
                    


                    Action action = ConstructorBody;
                    IAsyncResult async_result = action.BeginInvoke(null, null);

                    while (!async_result.IsCompleted)
                    {
                        if (WaitFormLabel != String.Empty)
                        {
                            wait_window._CreateNewLabel(WaitFormLabel, WaitFormColor);
                            WaitFormLabel = String.Empty;
                        }

                        wait_window._SetProgressBarValue(WaitFormProgressBarValue);

                        wait_window.Refresh();
                    }

                    Subscribe_Events();
                    Analize();
                    ShowInterface();
                    AddPinPad();
                    IncresePriority();
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog(ex);
                    Logs.AddToProgrammerLog("Конструктор вылетел!!!");
                }
            }
            finally
            {
                if (wait_window != null)
                {
                    wait_window.Close();
                }
            }
        }
        #endregion

        #region Методы класса
        /// <summary>
		/// Повышает приоритет потока и процесса
		/// </summary>
		private void IncresePriority()
		{
			try
			{
				if (clientsettings.MaxPriorityProcess == true)
				{
					System.Diagnostics.Process.GetCurrentProcess().PriorityClass = System.Diagnostics.ProcessPriorityClass.High;
				}
			}
			catch
			{
				Logs.AddToProgrammerLog("Ошибка при повышении приоритета процесса");
			}

			try
			{
				if (clientsettings.MaxPriorityUIThread == true)
				{
					System.Threading.Thread.CurrentThread.Priority = ThreadPriority.Highest;
				}
			}
			catch
			{
				Logs.AddToProgrammerLog("Ошибка при повышении приоритета потока UI");
			}
		}
		[STAThreadAttribute()]
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		public static void Main()
		{
			Integrator.App app = new App();
			app.Run();
		}
		private void ShowSerialPortWindow()
		{
			windows.KPSerialPortWindow serialPortWindow = new windows.KPSerialPortWindow(PortsDict);
			serialPortWindow.ShowDialog();
		}
		private void RefreshTopmost()
		{
			try
			{
                if (nWin.Topmost == true)
				{
                    nWin.Topmost = false;
                    nWin.Topmost = true;
				}
			}
			catch (Exception ex)
			{
				Logs.AddToProgrammerLog("Ошибка при попытке выкинуть на второй план перекрывающее окно");
				Logs.AddToExceptionLog(ex);

				if (ex.InnerException != null)
				{
					Logs.AddToExceptionLog(ex.InnerException);
				}
			}
		}
		private static bool IsWatchdogServiceProcess(System.Diagnostics.Process process)
		{
			return process.ProcessName.ToLower().Contains("wd_service");
		}
		private static bool IsRemoteAdminProcess(System.Diagnostics.Process process)
		{
			return process.ProcessName.ToLower().Contains("aa_v");
		}
        #endregion
	}
}
