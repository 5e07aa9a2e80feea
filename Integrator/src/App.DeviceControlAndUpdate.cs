/*
 * Handles this partial App's fiscal register checks, coin acceptor start and stop, dispenser
 * availability, bill validator firmware flashing and program self-update. Online fiscal results
 * all go through OnChange_FiscalOnline54Status, which sets or clears flags in the shared
 * TerminalStatus. The update downloads update.xml.zip over FTP and checks every manifest path. It
 * compares CRCs with the installed tree, keeps matching files already staged in the Update folder
 * and downloads the rest with retries inside a time limit. It then checks the staged set, backs up
 * replaced files into Reserv, asks a named-pipe service to restart and always records an
 * UpdateReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Microsoft.Win32;
using System.Net.NetworkInformation;

using pelranix;
using Sattelite;
using pelranix.Fiscal;
using devices;
using System.Management;
using System.ServiceModel;
using RouterService;

namespace Integrator
{
	public partial class App : System.Windows.Application
	{
		#region Devices

		/// <summary>
		/// Can Open Fiscal Check
		/// </summary>
		internal bool CanOpenFiscalCheck()
		{
			// Online registers go through the status query and validation below. Any other printer
			// is checked with a trial OpenCheck(true), but only when DoFiscalOperation is set, and
			// the result is logged.
			if (Printer is IOnlineFiscal54)
			{
				return CanOpenCheckOnline54FZ((IOnlineFiscal54)Printer as IOnlineFiscal54);
			}
			else
			{
				if (DoFiscalOperation)
				{
					bool res = FiscalPrinterForMainForm.OpenCheck(true);
					string message = string.Format("Проверка возможности открыть фискальный чек продажи: {0}", res ? "успешно" : "неуспешно");
					Logs.AddMessageToLog(message);
					return res;
				}
				// With fiscal operations off, a non-online printer is reported as unable to open a
				// check, and the device is never touched.
				return false;
			}
		}

		/// <summary>
		/// Sets the initialization flag before Initialize runs. The resulting state, whether
		/// returned or carried by a CashregisterException, updates the flags. Any other exception
		/// is only logged and changes no status, and this method never clears the initialization
		/// flag itself.
		/// </summary>
		internal void InitFiscalOnline54FZ()
		{
			Logs.AddToProgrammerLog(string.Format("OnlineCashRegister: {0}", printer_name));

			Common.Cashregisters.CashregisterStateEnum res = Common.Cashregisters.CashregisterStateEnum.Succeded;
            if (Printer is IOnlineFiscal54)
            {
                TerminalStatus.AddStatus((long)TerminalStatusEnum.FiscalOnlineKKTInitialization);
                try
                {
                    res = ((IOnlineFiscal54)Printer).Initialize();
                    Logs.AddToProgrammerLog(String.Format("InitFiscalOnline54FZ() : {0}", res));
                    OnChange_FiscalOnline54Status(res);
                }
                catch (Common.Cashregisters.CashregisterException ex)
                {
                    res = ex.State;
                    OnChange_FiscalOnline54Status(res);
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog("InitFiscalOnline54FZ()", ex);
                }
            }
		}

		/// <summary>
		/// res starts as Succeded, so a Check call that returns normally reports success. A
		/// CashregisterException passes on its own state, and any other exception becomes Error.
		/// Non-online printers get no receipt and no status change.
		/// </summary>
		internal void MakeCashReceipt54FZ(List<Common.Cashregisters.CalculationSubject> subjects, string text)
		{
			Common.Cashregisters.CashregisterStateEnum res = Common.Cashregisters.CashregisterStateEnum.Succeded;

			if (Printer is IOnlineFiscal54)
			{
				try
				{
					Logs.AddMessageToLog("Выполняется регистрация продажи в ККТ");
					((IOnlineFiscal54)Printer).Check(subjects, text, 0, 0);
				}
				catch (Common.Cashregisters.CashregisterException ex)
				{
					res = ex.State;
				}
				catch (Exception ex)
				{
					Logs.AddToExceptionLog("MakeCashReceipt54FZ()", ex);
					res = Common.Cashregisters.CashregisterStateEnum.Error;
				}
				OnChange_FiscalOnline54Status(res);
			}
		}

		/// <summary>
		/// Works in two stages. res starts as DataTransfer, so if the status query throws a
		/// non-register exception, validation is skipped, the DataTransfer flag is set and the
		/// method returns false.
		/// </summary>
		private bool CanOpenCheckOnline54FZ(IOnlineFiscal54 kkt)
		{
			Common.Cashregisters.CashregisterStateEnum res = Common.Cashregisters.CashregisterStateEnum.DataTransfer;
			PrinterStatus fiscal_state = PrinterStatus.NotFound_FirstTime;
			try
			{
				res = kkt.GetCashregisterStatus();
				Logs.AddToProgrammerLog(String.Format("Статус ККТ#1: {0}", res));
				// The last printer status byte is read only when the register reports Error. It
				// maps 0 to NotFound_FirstTime, 2 to OK, 3 to PaperThreshold and anything else,
				// such as 1, to OtherIssue.
				if (res == Common.Cashregisters.CashregisterStateEnum.Error)
				{
					byte status = kkt.GetLastPrinterStatus();
					switch (status)
					{
						case 0:
							fiscal_state = PrinterStatus.NotFound_FirstTime;
							break;
						case 2:
							fiscal_state = PrinterStatus.OK;
							break;
						case 3:
							fiscal_state = PrinterStatus.PaperThreshold;
							break;
						default:
							fiscal_state = PrinterStatus.OtherIssue;
							break;
					}
				}
			}
			catch (Common.Cashregisters.CashregisterException _ex)
			{
				Logs.AddMessageToLog("Ошибка #1 при проверке возможности открыть фискальный чек ");
				Logs.AddMessageToLog(String.Format("{0}:{1}", _ex.State, _ex.Message));
				res = _ex.State;
			}
			catch (Exception e)
			{
				Logs.AddToExceptionLog("CanOpenCheckOnline54FZ() #1", e);
			}

			#region Если ккт отвечает
			// Validate runs only after a Succeded status, and its result replaces res. For
			// example, status Succeded followed by Validate returning ShiftExpired gives false and
			// sets the ShiftExpired flag.
			if (res == Common.Cashregisters.CashregisterStateEnum.Succeded)
				try
				{
					res = kkt.Validate();
					Logs.AddToProgrammerLog(String.Format("Статус ККТ#2: {0}", res));
				}
				catch (Common.Cashregisters.CashregisterException _ex)
				{
					Logs.AddMessageToLog("Ошибка #2 при проверке возможности открыть фискальный чек ");
					Logs.AddMessageToLog(String.Format("{0}:{1}", _ex.State, _ex.Message));
					res = _ex.State;
				}
				catch (Exception e)
				{
					Logs.AddToExceptionLog("CanOpenCheckOnline54FZ() #2", e);
					res = Common.Cashregisters.CashregisterStateEnum.Error;
				}
			#endregion

			// fiscal_state differs from its default only when the first stage reported Error, so
			// only that case forwards a mapped printer status.
			OnChange_FiscalOnline54Status(res, fiscal_state);

			#region Проверка готовности ККТ и принтера
			// A check may be opened only when both stages end in Succeded.
			return ((res == Common.Cashregisters.CashregisterStateEnum.Succeded));
			#endregion
		}
		/// <summary>
		/// KKT State Change
		/// </summary>
		private void OnChange_FiscalOnline54Status(Common.Cashregisters.CashregisterStateEnum state, PrinterStatus printer_status = PrinterStatus.NotFound_FirstTime)
		{
			#region Статусы
			// Each failure state adds its own flag, and only Succeded clears them, so flags build
			// up: NeedInitialize followed by StillWorking leaves both set until a success. States
			// not listed change nothing. Every caller here first confirms that Printer is
			// IOnlineFiscal54, which the casts below rely on.
			switch (state)
			{
				case Common.Cashregisters.CashregisterStateEnum.Error:
					TerminalStatus.AddStatus((long)TerminalStatusEnum.FiscalOnlineKKTError);
					OnPrinterStateChange_Alternative((IOnlineFiscal54)Printer, new EventArgsPrinter(printer_status));
					break;
				case Common.Cashregisters.CashregisterStateEnum.NotWorking:
					TerminalStatus.AddStatus((long)TerminalStatusEnum.FiscalOnlineKKTOffline);
					break;
				case Common.Cashregisters.CashregisterStateEnum.NeedInitialize:
					TerminalStatus.AddStatus((long)TerminalStatusEnum.FiscalOnlineKKTNeedToInit);
					break;
				case Common.Cashregisters.CashregisterStateEnum.StillWorking:
					TerminalStatus.AddStatus((long)TerminalStatusEnum.FiscalOnlineKKTShiftWorking);
					break;
				case Common.Cashregisters.CashregisterStateEnum.DataTransfer:
					TerminalStatus.AddStatus((long)TerminalStatusEnum.FiscalKKTOnlineDataTransfer);
					break;
				case Common.Cashregisters.CashregisterStateEnum.FNError:
					TerminalStatus.AddStatus((long)TerminalStatusEnum.FiscalOnlineKKTFNError);
					break;
				case Common.Cashregisters.CashregisterStateEnum.ShiftExpired:
					TerminalStatus.AddStatus((long)TerminalStatusEnum.FiscalOnlineKKTShiftExpired);
					break;
				case Common.Cashregisters.CashregisterStateEnum.Succeded:
					// Clears all seven register flags set above. It then raises the printer event
					// with NotFound_FirstTime, the same value used as the parameter default.
					TerminalStatus.ClearStatus((long)TerminalStatusEnum.FiscalOnlineKKTError);
					TerminalStatus.ClearStatus((long)TerminalStatusEnum.FiscalOnlineKKTOffline);
					TerminalStatus.ClearStatus((long)TerminalStatusEnum.FiscalOnlineKKTNeedToInit);
					TerminalStatus.ClearStatus((long)TerminalStatusEnum.FiscalOnlineKKTShiftWorking);
					TerminalStatus.ClearStatus((long)TerminalStatusEnum.FiscalKKTOnlineDataTransfer);
					TerminalStatus.ClearStatus((long)TerminalStatusEnum.FiscalOnlineKKTFNError);
					TerminalStatus.ClearStatus((long)TerminalStatusEnum.FiscalOnlineKKTShiftExpired);
					OnPrinterStateChange_Alternative((IOnlineFiscal54)Printer, new EventArgsPrinter(PrinterStatus.NotFound_FirstTime));
					break;
			}
			#endregion
		}

		public ICoinSolve CoinSolveForMainForm
		{
			get { return CoinSolve; }
		}

		/// <summary>
		/// Acts only on ccTalk-based coin devices. A new background thread is built when none
		/// exists or the old one has ended, because a finished Thread cannot be started again.
		/// MustStop is reset so WorkCycle keeps looping.
		/// </summary>
		internal void ActivateCoinAcceptor()
		{
			BaseCCTalkDevice coinDevice = CoinSolve as BaseCCTalkDevice;
			if (coinDevice != null)
			{
				try
				{
					if (CoinThread == null || !CoinThread.IsAlive)
					{
						ThreadStart work = new ThreadStart(coinDevice.WorkCycle);
						CoinThread = new Thread(work);
						CoinThread.IsBackground = true;
					}
					coinDevice.MustStop = false;
				}
				catch (Exception ex)
				{
					Logs.AddToProgrammerLog("Ошибка создания потока монетоприемника");
					Logs.AddToExceptionLog(ex);
				}
				try
				{
					// The thread starts only after Activate succeeds. On failure the device is
					// reset and re-initialized without starting the thread, so a later call tries
					// again. If the thread is already running, only MustStop is changed.
					if (!CoinThread.IsAlive)
					{
						if (coinDevice.Activate())
						{
							CoinThread.Start();
						}
						else
						{
							coinDevice.Reset();
							coinDevice.Init();
						}
					}
				}
				catch (Exception ex)
				{
					Logs.AddToProgrammerLog("Ошибка активации монетоприемника или запуска его потока");
					Logs.AddToExceptionLog(ex);
				}
			}
		}

		/// <summary>
		/// Only calls DesActivate on the device and leaves CoinThread and MustStop as they are. Any
		/// exception is logged and swallowed.
		/// </summary>
		internal void DesactivateCoinAcceptor()
		{
			try
			{
				BaseCCTalkDevice coinDevice = CoinSolve as BaseCCTalkDevice;
				if (coinDevice != null)
				{
					coinDevice.DesActivate();
				}
			}
			catch (Exception ex)
			{
				Logs.AddToExceptionLog(ex);
			}
		}
		#endregion

		#region Operation Methods

		internal Fiscalization fiscalization { get; private set; }

		internal bool CanPrintFakeFiscalChecks
		{
			get
			{
				// True only when the fake printer, its protocol and the protocol's CanWork flag
				// are all present and set.
				return FakeFiscalPrinterForMainForm != null
					&& FakeFiscalPrinterForMainForm.Protocol != null
					&& FakeFiscalPrinterForMainForm.Protocol.CanWork;
			}
		}

		#endregion

		#region Dispenser
		public bool IsDispenserAvailable
		{
			get
			{
				// Checks only that a dispenser object exists, not whether the device is working.
				if (Dispenser != null)
				{
					return true;
				}
				return false;
			}
		}

		private void OnDispenserStateChange(object sender, EventArgs e)
		{
			try
			{
				if (Dispenser != null)
				{
					if (Dispenser is BasePuloon)
					{
						PuloonEventArgs pe = e as PuloonEventArgs;
					}
				}
			}
			catch (Exception ex)
			{
				Logs.AddToProgrammerLog("private void OnDispenserStateChange(object sender, EventArgs e)");
				Logs.AddToExceptionLog(ex);
			}
		}
		#endregion

		/// <summary>
		/// Sets the firmware-update status and compiles the file into data segments. A compile
		/// error is logged but does not stop the flow; writing happens only if the firmware reports
		/// IsOk and has at least one segment.
		/// </summary>
		internal void CashCode_FirmwareUpdate(string firmwarePath)
		{ 
			try
			{
				Logs.AddToProgrammerLog("Начинается процесс прошивки валидатора");
				TerminalStatus.AddStatus((long)TerminalStatusEnum.WalletFirmwareUpdate);
				pelranix.Firmware.Firmware_CashCode fw = new pelranix.Firmware.Firmware_CashCode(firmwarePath);
				try
				{
					fw.Compile();
					Logs.AddToProgrammerLog("Загруженная прошивка скомпилирована");
				}
				catch
				{
					Logs.AddToProgrammerLog("Ошибка подготовки прошивки");
					Logs.AddMessageToLog("Ошибка подготовки прошивки");
				}
				if (fw.IsOk && fw.DataSegments.Count > 0)
				{
					Logs.AddToProgrammerLog("Файл прошивки готов к записи в валидатор");

					Logs.AddMessageToLog("Запуск прошивки купюроприемника");
					try
					{
						((CashCodeSM)Wallet).MakeUpdate(fw.DataSegments);
						// When isSuccessDownload is false nothing is logged and no exception is
						// raised. The finally block halts in that case too.
						if (((CashCodeSM)Wallet).isSuccessDownload)
						{
							Logs.AddMessageToLog("Прошивка валидатора успешно обновлена, выполняется перезагрузка терминала");
						}
					}
					catch (pelranix.Firmware.FirmwareException fe)
					{
						Logs.AddMessageToLog("Ошибка прошивки валидатора");
						Logs.AddToExceptionLog("Ошибка-1 прошивки валидатора", fe);
					}
				}
				else
				{
					Logs.AddToProgrammerLog("Файл прошивки НЕ готов к записи в валидатор!!!");
				}
			}
			catch (Exception ex)
			{
				Logs.AddMessageToLog("Ошибка прошивки валидатора");
				Logs.AddToExceptionLog("Ошибка-2 прошивки валидатора", ex);
			}
			finally
			{
				// Runs on every outcome, including a failed compile, an unready file or a flashing
				// error.
				ServiceFunctions.Halt(true, true);
			}
		}

		/// <summary>
		/// Rejects Request before touching any state. Because this throw is outside the try, no
		/// report is written for it.
		/// </summary>
		private void UpdateMethod(UpdateSystem.UpdateType type)
		{
            if (type == UpdateSystem.UpdateType.Request)
				throw new ArgumentException("Неверный параметр");

			// Both pending update tasks are cleared before the re-entry check, so they are cleared
			// even when another update is already running.
			TerminalTask.ClearTask((long)TerminalTaskEnum.UpdateStop);
			TerminalTask.ClearTask((long)TerminalTaskEnum.UpdateRun);

			// A second call during a running update returns at once, writes no report and leaves
			// the first run's flags alone.
			if (UpdateIsRuning)
			{
				return;
			}

			UpdateSystem.UpdateReport report = new UpdateSystem.UpdateReport();
			try
			{
				Logs.AddMessageToLog("Обновление запущено");
				TerminalStatus.AddStatus((long)TerminalStatusEnum.UpdateIsRun);
				UpdateIsRuning = true;
				startUpdate = DateTime.Now;

				// Executable is the install root and Place is its Update staging subfolder. Paths
				// are joined with backslashes.
				string Executable = Environment.CurrentDirectory;
				string Place = Environment.CurrentDirectory + "\\Update\\";
				// These defaults are replaced on every path that continues: InitialStart takes
				// local config values, and the other branch takes web-service values or throws.
				string FTP_LOGIN = "terminal";
				string FTP_PASSWORD = "<FTP_PASSWORD>";
				string FTP_ADRESS = "203.0.113.10";
				string FTP_DIRECTORY = "Update";
				int UP_TIME = 60;

				long Terminal_id = PersonData.Data.Terminal_id;

				report.StartUpdateTime = startTime;

				if (type == UpdateSystem.UpdateType.InitialStart)
				{
					FTP_LOGIN = uConfig.FTP_LOGIN;
					FTP_PASSWORD = uConfig.FTP_PASSWORD;
					FTP_ADRESS = uConfig.FTP_ADRESS;
					FTP_DIRECTORY = uConfig.FTP_DIRECTORY;
					UP_TIME = uConfig.UPDATE_TIME;
					Logs.AddMessageToLog("В качестве домашней директории используется директория по умолчанию " + uConfig.FTP_DIRECTORY);
				}
				else // get home directory from webservice
				{
					try
					{
						// GetConfig returns null on any failure. On a first null with no network,
						// the modem listener is started asynchronously and the method waits two
						// minutes before one retry. A second null gives code 1, other errors are
						// wrapped as code 2, and UpdateExceptions pass through unchanged.
						ClientServer.SignatureConfiguration sc = GetConfig();
						if (sc == null)
						{
							if (!NetworkInterface.GetIsNetworkAvailable())
							{
								Action<object> A = new Action<object>(this.ModemListenerMethod2);
								A.BeginInvoke(this, null, null);
								Thread.Sleep(TimeSpan.FromMinutes(2));
							}
							sc = GetConfig();
						}
						if (sc == null)
						{
							Logs.AddMessageToLog("Не удалось получить домашнюю директорию для обновления");
							throw new UpdateSystem.UpdateException(1);
						}
						Logs.AddMessageToLog("Директория " + sc.FTP_DIRECTORY + " установлена, как домашняя для обновления");
						FTP_LOGIN = sc.FTP_LOGIN;
						FTP_PASSWORD = sc.FTP_PASSWORD;
						FTP_ADRESS = sc.FTP_ADRESS;
						FTP_DIRECTORY = sc.FTP_DIRECTORY;
						UP_TIME = sc.UPDATE_TIME;
					}
					catch (UpdateSystem.UpdateException) { throw; }
					catch (Exception ex) { throw new UpdateSystem.UpdateException(2, ex.Message); }

				}

				report.FtpAdress = FTP_ADRESS;
				report.Directory = FTP_DIRECTORY;
				report.MaxUpdateDuration = UP_TIME;

				List<UpdateSystem.File> InFilesXML, UpdateFilesXML;

				// A snapshot of the installed tree is taken before anything is downloaded. Later
				// steps use it to find changed files and to choose which ones to back up.
				InFilesXML = UpdateSystem.FileManager.TreeDirectory(Executable);
				
				try
				{
					// Downloads the manifest archive: connect, change to the home directory,
					// announce the terminal id and fetch update.xml.zip into the install root.
					using (UpdateSystem.FTPClientWrapper ftpc = new UpdateSystem.FTPClientWrapper(FTP_ADRESS, FTP_LOGIN, FTP_PASSWORD))
					{
						ftpc.Open();
						ftpc.ChangeDirectory(FTP_DIRECTORY);
						ftpc.SayHello(Terminal_id);
						ftpc.GetFile("update.xml.zip", Executable + "\\update.xml.zip");
					}
				}
                catch (UpdateSystem.FTPException ex)
				{
					// FTP codes 4, 5, 7 and 9 get exactly one retry, after an optional modem
					// wake-up and a one-minute wait; if the retry fails, the first exception is
					// thrown. Other FTP codes are rethrown, with code 2 first getting the
					// directory as ExtData. These reach the outer handler as code 15, while
					// non-FTP errors become code 3.
					if(ex.Code == 4 || ex.Code == 5 || ex.Code == 7 || ex.Code == 9)
					{
						if (!NetworkInterface.GetIsNetworkAvailable())
						{
							Action<object> A = new Action<object>(this.ModemListenerMethod2);
							A.BeginInvoke(this, null, null);
							Thread.Sleep(TimeSpan.FromMinutes(1));
						}
						try
                        {
							using (UpdateSystem.FTPClientWrapper ftpc = new UpdateSystem.FTPClientWrapper(FTP_ADRESS, FTP_LOGIN, FTP_PASSWORD))
							{
								ftpc.Open();
								ftpc.ChangeDirectory(FTP_DIRECTORY);
								ftpc.SayHello(Terminal_id);
								ftpc.GetFile("update.xml.zip", Executable + "\\update.xml.zip");
							}
						}
						catch
						{
							throw ex;
						}
                    }
                    else
                    {
                        if (ex.Code == 2)
                        {
                            ex.ExtData = FTP_DIRECTORY;
                        }
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    throw new UpdateSystem.UpdateException(3, ex.Message);
                }
				// The archive must exist (code 6), pass CheckZip (code 5) and extract (code 4). A
				// failed delete of the zip is ignored.
				if (File.Exists(Executable + "\\update.xml.zip"))
				{
					if (UpdateSystem.ZipWrapper.CheckZip(Executable + "\\update.xml.zip"))
					{
						if (UpdateSystem.ZipWrapper.Extract(Executable + "\\update.xml.zip"))
						{
							try
							{
								File.Delete(Executable + "\\update.xml.zip");
							}
							catch { }
						}
						else
						{
							throw new UpdateSystem.UpdateException(4);
						}
					}
					else
					{
						throw new UpdateSystem.UpdateException(5);
					}
				}
				else
				{
					throw new UpdateSystem.UpdateException(6);
				}

				if (!File.Exists(Executable + "\\update.xml"))
				{
					throw new UpdateSystem.UpdateException(7);
				}

				UpdateFilesXML = UpdateSystem.FileManager.ParseXMLFile(Executable + "\\update.xml");

				// With NoUpdatePictures set, content files are dropped from the manifest before
				// any comparison, so they are never downloaded.
				if (this.clientsettings.NoUpdatePictures)
					UpdateFilesXML = UpdateSystem.ContentFilter.DeleteContentFiles(UpdateFilesXML);

				// Every manifest name must resolve inside the staging, install and Reserv folders,
				// or the update stops with code 12 and that name. This runs before any file is
				// deleted or downloaded; for example, ../x.dll fails.
				foreach (UpdateSystem.File f in UpdateFilesXML)
				{
					if (!IsInsideFolder(Place, f.Name) || !IsInsideFolder(Executable, f.Name) || !IsInsideFolder(Executable + "\\Reserv\\", f.Name))
					{
						throw new UpdateSystem.UpdateException(12, f.Name);
					}
				}

				try
				{
					File.Delete(Executable + "\\update.xml");
				}
				catch { }

				// Lists files left in staging, for example by an interrupted earlier run, so
				// matching ones can be reused.
				List<UpdateSystem.File> ExLoadedFiles = UpdateSystem.FileManager.TreeDirectory(Place);


				List<UpdateSystem.File> NeedLoadFiles = new List<UpdateSystem.File>();
				
				// A file is needed when it is missing locally, where First throws
				// InvalidOperationException, or when its CRC differs. For example, installed 1a2b
				// against manifest 3c4d adds it.
				foreach (UpdateSystem.File f in UpdateFilesXML)
				{
					try
					{
						UpdateSystem.File ToCompare = InFilesXML.First(p => p.Name == f.Name);
						if (ToCompare.CRC32 != f.CRC32)
						{
							NeedLoadFiles.Add(f);
						}
					}
					catch (System.InvalidOperationException)
					{
						NeedLoadFiles.Add(f);
					}
				}

				report.TotalFileCount = NeedLoadFiles.Count;
				// When nothing is needed, a successful report is filled and the method returns;
				// the finally block still records it and clears the flags.
				if (NeedLoadFiles.Count == 0)
				{
					report.EndUpdateTime = System.DateTime.Now;
					report.UpdateResult = true;
					Logs.AddMessageToLog("Программа в обновлении не нуждается");
					return;
				}
				else
				{
					Logs.AddMessageToLog("Необходимо обновить " + NeedLoadFiles.Count + " файлов");
				}
				List<UpdateSystem.File> RemainLoadFiles = new List<UpdateSystem.File>(NeedLoadFiles);

				// A staged file whose name and CRC match a needed entry is passed to Remove on
				// RemainLoadFiles. Any other staged file is deleted, and a delete failure gives
				// code 8.
				foreach (UpdateSystem.File f in ExLoadedFiles)
				{
					if (RemainLoadFiles.Count(p => p.Name == f.Name && p.CRC32 == f.CRC32) != 0)
					{
						RemainLoadFiles.Remove(f);
					}
					else
					{
						try
						{
							File.Delete(Place + "\\" + f.Name);
						}
						catch (Exception ex)
						{
							throw new UpdateSystem.UpdateException(8, ex.Message);
						}
					}
				}
				// Counts staged files counted as reused. For example, 5 needed with 3 remaining
				// gives 2.
				report.InUpdateFileCount = NeedLoadFiles.Count - RemainLoadFiles.Count;
				// Names use forward slashes for subfolders: img/a.png creates Place + img. A
				// failure gives code 9.
				foreach (UpdateSystem.File f in RemainLoadFiles)
				{
					if (f.Name.Contains("/"))
					{
						string directory = f.Name.Substring(0, f.Name.LastIndexOf("/"));
						try
						{
							if (!Directory.Exists(Place + directory))
							{
								Directory.CreateDirectory(Place + directory);
							}
						}
						catch (Exception ex)
						{
							throw new UpdateSystem.UpdateException(9, ex.Message);
						}
					}
				}
				UpdateSystem.FTPClientWrapper ftpc_l = null;
				int fail_count = 0;
				Logs.AddMessageToLog("В обновлении нуждаются следующие файлы:");
				foreach (UpdateSystem.File f in RemainLoadFiles)
				{
					Logs.AddMessageToLog(f.Name);
				}
				// Runs until the list is empty or UP_TIME minutes have passed since startUpdate,
				// and the waits after errors count against that limit. It always works on the
				// first remaining file, which leaves the list only on success, so a failing file
				// is retried.
				while (RemainLoadFiles.Count != 0 && !(DateTime.Now.Subtract(startUpdate) > TimeSpan.FromMinutes(UP_TIME)))
				{
					UpdateSystem.File Now = RemainLoadFiles[0];
					Logs.AddMessageToLog("Загрузка файла " + Now.Name);
					// Only a verified download resets fail_count, so the fifth attempt after four
					// straight failures throws code 10 with the file name.
					if (fail_count > 3)
					{
						throw new UpdateSystem.UpdateException(10, Now.Name);
					}
					// One client is reused across files. After an error it is disposed and set to
					// null, so the next pass reconnects and announces the terminal again.
					if (ftpc_l == null)
					{
						ftpc_l = new UpdateSystem.FTPClientWrapper(FTP_ADRESS, FTP_LOGIN, FTP_PASSWORD);
					}
					try
					{
						if (!ftpc_l.WasOpened)
						{
							ftpc_l.Open();
							ftpc_l.ChangeDirectory(FTP_DIRECTORY);
							ftpc_l.SayHello(Terminal_id);
						}
						try 
	                    {
							// GetFile runs through a delegate so the wait can be capped at ten
							// minutes; a timeout is raised as retryable FTP code 4. Any failure
							// here adds to fail_count before it is rethrown.
							Action<string, string> A = new Action<string, string>(ftpc_l.GetFile);
							IAsyncResult r = A.BeginInvoke(Now.Name + ".zip", Place + Now.Name + ".zip", null, null);
							if (!r.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(10), false))
								throw new UpdateSystem.FTPException(4);
						} catch{ fail_count++; throw; }
						// The archive must exist and pass CheckZip; a bad zip is raised as code 9,
						// which is retried. After extracting in place, the CRC32 of the extracted
						// file is formatted as lowercase hex with no leading zeros and compared
						// exactly with the manifest string.
						if (File.Exists(Place + Now.Name + ".zip"))
						{
							if (UpdateSystem.ZipWrapper.CheckZip(Place + Now.Name + ".zip"))
							{
								if (UpdateSystem.ZipWrapper.Extract(Place + Now.Name + ".zip", string.Empty))
								{
									try
									{
										File.Delete(Place + Now.Name + ".zip");
									}
									catch { }
									FileInfo fi = null;
									FileStream FS = null;
									try
									{
										fi = new FileInfo(Place + Now.Name);
										FS = fi.OpenRead();
										string recrc = Convert.ToString(UpdateSystem.CRC32.Calculate(FS), 16);
										// On a match the file leaves the list and the counters
										// grow. A mismatch or read error adds a failure and keeps
										// the file first in line.
										if (recrc == Now.CRC32)
										{
											try
											{
												RemainLoadFiles.Remove(Now);
												fail_count = 0;
												report.DownloadedFileCount++;
												report.DownloadedFileSize += Now.Length;
											}
											catch
											{
												throw;
											}
										}
										else
										{
											fail_count++;
										}
									}
									catch
									{
										fail_count++;
									}
									finally
									{
										if (FS != null)
										{
											FS.Dispose();
										}
									}
								}
								else
								{
									fail_count++;
								}
							}
							else
							{
								throw new UpdateSystem.FTPException(9);
							}

						}
						else
						{
							fail_count++;
						}
					}
	                catch (UpdateSystem.FTPException ex)
					{
						// For codes 4, 5, 7 and 9, the modem listener is woken if there is no
						// network, the client is dropped and the loop waits two minutes before
						// retrying. Other FTP codes drop the client and abort, ending as code 15.
						if (ex.Code == 4 || ex.Code == 5 || ex.Code == 7 || ex.Code == 9)
						{
							if (!NetworkInterface.GetIsNetworkAvailable())
							{
								Action<object> A = new Action<object>(this.ModemListenerMethod2);
								A.BeginInvoke(this, null, null);
							}
	                        if (ftpc_l.WasOpened)
							{
								try
								{
									ftpc_l.Dispose();
								}
								catch { }
							}
							ftpc_l = null;
							Thread.Sleep(TimeSpan.FromMinutes(2));
						}
						else
						{
							if (ftpc_l.WasOpened)
							{
								try
								{
									ftpc_l.Dispose();
								}
								catch { }
							}
							ftpc_l = null;
							throw;
						}
	                }
	                catch (Exception)
	                {
	                    // Any non-FTP error drops the client and waits two minutes before the loop
	                    // retries.
	                    if (ftpc_l.WasOpened)
	                    {
	                        try
	                        {
	                            ftpc_l.Dispose();
	                        }
	                        catch { }
	                    }
	                    ftpc_l = null;
	                    Thread.Sleep(TimeSpan.FromMinutes(2));
	                }
				}
				if (ftpc_l != null && ftpc_l.WasOpened)
				{
					try
					{
						ftpc_l.Dispose();
					}
					catch { }
				}
				// The time limit running out with files still pending ends the update with code
				// 18.
				if (DateTime.Now.Subtract(startUpdate) > TimeSpan.FromMinutes(UP_TIME) && RemainLoadFiles.Count != 0)
				{
					throw new UpdateSystem.UpdateException(18);
				}
				try
				{
					// The goodbye notice is best effort, and all its failures are ignored.
					using (UpdateSystem.FTPClientWrapper ftpc= new UpdateSystem.FTPClientWrapper(FTP_ADRESS, FTP_LOGIN, FTP_PASSWORD))
					{
						ftpc.Open();
						ftpc.ChangeDirectory(FTP_DIRECTORY);
						ftpc.SayGoodbuy(Terminal_id);
					}
				}
				catch { }
				// Staging must hold exactly the needed files. A leftover or missing file changes
				// the count (code 11), and any file not matching a needed name and CRC gives code
				// 12.
				List<UpdateSystem.File> Fin = UpdateSystem.FileManager.TreeDirectory(Place);
				if (Fin.Count != NeedLoadFiles.Count)
				{
					throw new UpdateSystem.UpdateException(11);
				}

				foreach (UpdateSystem.File f in Fin)
				{
					if (NeedLoadFiles.Count(p => p.Name == f.Name && p.CRC32 == f.CRC32) == 0)
					{
						throw new UpdateSystem.UpdateException(12);
					}
				}
				// Reserv is created if missing and emptied. Each needed file that already exists
				// in the install tree is then copied there with overwrite, with subfolders created
				// (code 17 on failure). Brand-new files get no backup.
				if (!Directory.Exists(Executable + "\\Reserv\\"))
				{
					Directory.CreateDirectory(Executable + "\\Reserv\\");
				}
				UpdateSystem.FileManager.ClearDirectory(Executable + "\\Reserv\\");
				foreach (UpdateSystem.File f in NeedLoadFiles)
				{
					if (InFilesXML.Count(p => p.Name == f.Name) != 0)
					{
						if (f.Name.Contains("/"))
						{
							string directory = f.Name.Substring(0, f.Name.LastIndexOf("/"));
							try
							{
								if (!Directory.Exists(Executable + "\\Reserv\\" + directory))
								{
									Directory.CreateDirectory(Executable + "\\Reserv\\" + directory);
								}
							}
							catch (Exception ex)
							{
								throw new UpdateSystem.UpdateException(17, ex.Message);
							}
						}
						File.Copy(Executable + "\\" + f.Name, Executable + "\\Reserv\\" + f.Name,true);
					}
				}
				Logs.AddMessageToLog("Обновление завершено");
				// This method does not copy staged files into the install folder; it ends by
				// asking the named-pipe service to restart. A null proxy gives code 13, other
				// failures give code 14, and the proxy is always closed.
				try
				{
					INetNamedPipeServiceSattelite cs = null;
					try
					{
						cs = GetProxy();
						if (cs != null)
						{
							cs.RestartMe(true);
						}
						else
						{
							throw new UpdateSystem.UpdateException(13);
						}
					}
					catch {
						throw;
					}
					finally
					{
						if (cs != null)
						{
							CloseNetNamedProxy(cs);
						}
					}
				}
				catch (UpdateSystem.UpdateException)
				{
					throw;
				}
				catch (Exception ex)
				{
					throw new UpdateSystem.UpdateException(14, ex.Message);
				}
			}
            catch (UpdateSystem.FTPException ex)
			{
				// FTP errors that escape are recorded as code 15 with their message,
				// UpdateExceptions keep their own code, and anything else becomes code 16. Each
				// fills the report with an end time and a failed result.
				UpdateSystem.UpdateException err = new UpdateSystem.UpdateException(15, ex.Message);
				report.EndUpdateTime = System.DateTime.Now;
				report.ErrorNumber = err.Code;
				report.ErrorComment = err.Message;
				report.ErrorExtensionData = err.ExtData;
				report.UpdateResult = false;
			}
			catch (UpdateSystem.UpdateException ex)
			{
				report.EndUpdateTime = System.DateTime.Now;
				report.ErrorNumber = ex.Code;
				report.ErrorComment = ex.Message;
				report.ErrorExtensionData = ex.ExtData;
				report.UpdateResult = false;
			}
			catch (Exception ex)
			{
				UpdateSystem.UpdateException err = new UpdateSystem.UpdateException(16, ex.Message);
				report.EndUpdateTime = System.DateTime.Now;
				report.ErrorNumber = err.Code;
				report.ErrorComment = err.Message;
				report.ErrorExtensionData = err.ExtData;
				report.UpdateResult = false;
			}
			finally
			{
				// Always runs, including after the early no-update return, so each run that passes
				// the re-entry check records one report and clears the running state.
				UpdateSystem.UpdateReporter.Add(report);
				UpdateIsRuning = false;
				TerminalStatus.ClearStatus((long)TerminalStatusEnum.UpdateIsRun);
			}
		}

        /// <summary>
        /// Resolves the folder to a full path with exactly one trailing separator, combines the
        /// name and resolves again. It returns true only when the result starts with that root,
        /// ignoring case. For example, root C:\App\Update\ with ..\x.dll gives C:\App\x.dll, which
        /// is false. The trailing separator keeps C:\App\Update2 from matching, a rooted name
        /// resolves to itself and fails, and any exception also gives false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string name)
        {
            try
            {
                string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(Path.Combine(root, name));
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Swallows every exception and returns null, so callers cannot tell a failed call from a
        /// null reply.
        /// </summary>
        private ClientServer.SignatureConfiguration GetConfig()
        {
            try
            {
                return WebService.ConfigUpdate(PersonData.Data.Terminal_id);
            }
            catch { }
            return null;
        }
    }
}
