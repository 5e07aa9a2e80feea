/*
 * Keeps the terminal's bill encashments: one current encashment that collects incoming money and a
 * list of archived ones. Both are stored as a single BinaryFormatter file under the working
 * directory's db folder, with a second copy under backups. Every save first re-signs each record
 * with EncashmentSigner and the terminal ID. Every load drops any record whose signature fails.
 * Each constructor loads, fills in whatever is missing, then saves at once, and each public change
 * also saves before returning. When the main file cannot be read, the backup is copied over it and
 * read instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using ClientServer;
using System.Xml.Serialization;

namespace windows.Encashments
{
	/// <summary>
	/// Методы для сериализации и десериализации инкассаций. 
	/// </summary>
	public class EncashmentDAL
	{
		/// <summary>
		/// Goes into every signature computed and checked here, so records signed under another
		/// terminal ID fail CheckSign and are dropped on load.
		/// </summary>
		private long terminalID;
		private Country country;
		/// <summary>
		/// Archived encashments; null until Deserialize or a constructor assigns it, which is why
		/// both constructors check it after loading.
		/// </summary>
		private List<EncashmentTerminal> encashments;

		/// <summary>
		/// Raised after MarkAsRegistered and AddCurrentEncashmentToHistory, the two methods that
		/// change which records are unregistered, and only after the file has been written.
		/// </summary>
		public event Action onChangeUnregisteredCount2;

		/// <summary>
		/// The shape of this class is the shape of the stored file, so renaming or retyping its
		/// members affects whether existing Encashments.dat files can still be read.
		/// </summary>
		[Serializable]
		private class EncashmentsDAO
		{
			public List<EncashmentTerminal> ArchivedEncashments { get; set; }
			public EncashmentTerminal CurrentEncashment { get; set; }
		}

		#region debug-aliases
		/// <summary>
		/// Built from Environment.CurrentDirectory when the object is created, so the file location
		/// follows the process working directory at that moment.
		/// </summary>
		readonly string path = Environment.CurrentDirectory + "\\db\\Encashments.dat";
		readonly string backupPath = Environment.CurrentDirectory + "\\backups\\Encashments.dat";
		#endregion debug-aliases

		#region Конструкторы

		/// <summary>
		/// Инициализация при первом запуске терминала в 4.4
		/// При запуске копируем пачки из 4.3а в 4.4-x
		/// </summary>
		/// <param name="inheritDAO"></param>
		public EncashmentDAL(IncassationBaseSingleton inheritDAO, long terminalID, Country country)
		{
			this.terminalID = terminalID;
			this.country = country;
			// Must run first: it either sets both fields from disk or leaves them null, and the
			// checks below rely on that.
			Deserialize();
			if (encashments == null)
			{
				encashments = new List<EncashmentTerminal>();
			}
			// A missing, rejected (bad signature) or zero-count current encashment is what
			// triggers the import from inheritDAO.
			if (CurrentEncashment == null || CurrentEncashment.TotalCount == 0)
			{
				if (inheritDAO.CurrentIncassation != null)
				{
					CurrentEncashment = new EncashmentTerminal(
						country,
						(uint)inheritDAO.CurrentIncassation.Count5,
						(uint)inheritDAO.CurrentIncassation.Count10,
						(uint)inheritDAO.CurrentIncassation.Count50,
						(uint)inheritDAO.CurrentIncassation.Count100,
						(uint)inheritDAO.CurrentIncassation.Count500,
						(uint)inheritDAO.CurrentIncassation.Count1000,
						(uint)inheritDAO.CurrentIncassation.Count5000,
                        (uint)inheritDAO.CurrentIncassation.Count200,
						(uint)inheritDAO.CurrentIncassation.Count2000,
						inheritDAO.CurrentIncassation.IsRegisteredOnServer,
						null);
				}
				else
				{
					CurrentEncashment = new EncashmentTerminal(country);
				}

				// Imported archive records are appended to whatever archive was just loaded,
				// keeping their original dates and registration flags.
				if (inheritDAO.Incassations != null)
				{
					foreach (Incassation i in inheritDAO.Incassations)
					{
						encashments.Add(
							new EncashmentTerminal(
								country, 
								(uint)i.Count5, 
								(uint)i.Count10, 
								(uint)i.Count50, 
								(uint)i.Count100, 
								(uint)i.Count500, 
								(uint)i.Count1000, 
								(uint)i.Count5000,
                                (uint)i.Count200,
								(uint)i.Count2000,
								i.IsRegisteredOnServer, 
								i.IncassationDate));
					}
				}
			}
			// Writes the merged state at once, which also signs any newly created records.
			Serialize();
		}

		/// <summary>
		/// Инициализация при первом запуске терминала в 4.5 и переходах 4.4 -> 4.5
		/// </summary>
		public EncashmentDAL(long terminalID, Country country)
		{
			this.terminalID = terminalID;
			this.country = country;
			Deserialize();
			if (encashments == null)
			{
				encashments = new List<EncashmentTerminal>();
			}
			// Null here means no file, an unreadable file and backup, or a current record whose
			// signature failed; each case starts a new empty encashment.
			if (CurrentEncashment == null)
			{
				CurrentEncashment = new EncashmentTerminal(country);
			}

			Serialize();
		}

		#endregion Конструкторы

		public void AddMoneyToCurrentEncashment(uint money)
		{
			// Saved after every single bill so that the stored total keeps up with the money in
			// the cassette.
			CurrentEncashment.AddMoney(money);
			Serialize();
		}

		/// <summary>
		/// Текущая инкассация.
		/// </summary>
		public EncashmentTerminal CurrentEncashment
		{
			get;
			private set;
		}

		/// <summary>
		/// Инкассации.
		/// </summary>
		public List<EncashmentTerminal> Encashments
		{
			// Returns the internal list itself, so changes a caller makes to it are written on the
			// next Serialize.
			get
			{
				return encashments;
			}
		}

		/// <summary>
		/// Пометка инкассации как зерегистрированной по дате.
		/// </summary>
		/// <param name="time"></param>
		public void MarkAsRegistered(DateTime time)
		{
			foreach (EncashmentTerminal inc in encashments)
			{
				// Matches by exact date equality, as stamped by AddCurrentEncashmentToHistory.
				// Only the first matching record is marked, and the file is saved and the event
				// raised even when none matched.
				if (inc.EncashmentDate != null && inc.EncashmentDate == time)
				{
					inc.IsRegisteredOnServer = true;
					break;
				}
			}
			Serialize();
			if (onChangeUnregisteredCount2 != null)
			{
				onChangeUnregisteredCount2();
			}
		}

		/// <summary>
		/// Инкассации, которые не зарегистрированы на сервере.
		/// </summary>
		public List<EncashmentTerminal> EncashmentsForRegistration
		{
			get
			{
				// Builds a new list on each call, so adding to or removing from it does not change
				// the stored archive.
				return encashments.Where(e => !e.IsRegisteredOnServer).ToList();
			}
		}

		/// <summary>
		/// Завершить текущую инкассацию.
		/// </summary>
		public void AddCurrentEncashmentToHistory()
		{
			//Добавляем текущую инкассацию в список и создаём новую текущую.
			if (CurrentEncashment.TotalSumm == 0)
			{
				// An encashment whose TotalSumm is 0 is rejected before any state changes, so
				// nothing is archived or saved.
				throw new Exception("Попытка инкассировать пустой терминал.");
			}
			// This timestamp is the key MarkAsRegistered later uses to find the record once the
			// server confirms it.
			CurrentEncashment.EncashmentDate = DateTime.Now;
			encashments.Add(CurrentEncashment);
			CurrentEncashment = new EncashmentTerminal(country);
			Serialize();
			if (onChangeUnregisteredCount2 != null)
			{
				onChangeUnregisteredCount2();
			}
		}

        /// <summary>
        /// Re-signs all records so that changes made since loading get valid signatures. It writes
        /// the main file, logs and rethrows any failure, and in the finally block always closes the
        /// stream and writes the backup, even after a failed main write.
        /// </summary>
        private void Serialize()
        {
            FileStream fs = null;
            try
            {
                foreach (EncashmentTerminal e in encashments)
                {
                    e.Sign = EncashmentSigner.GetSign(e, terminalID);
                }
                CurrentEncashment.Sign = EncashmentSigner.GetSign(CurrentEncashment, terminalID);
                EncashmentsDAO inc = new EncashmentsDAO
                {
                    CurrentEncashment = CurrentEncashment,
                    ArchivedEncashments = encashments
                };
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    // FileMode.Create truncates the existing file, so a failure during the write
                    // can leave it partial; Deserialize then falls back to the backup.
                    fs = new FileStream(path, FileMode.Create, FileAccess.Write);
                    bf.Serialize(fs, inc);
                }
            }
            catch (Exception ex)
            {
                pelranix.Logs.AddToExceptionLog("EncashmentDAL.Serialize()", ex);
                throw ex;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
                Backup();
            }
        }
		/// <summary>
		/// Writes the same data as Serialize to backupPath, except that the current encashment is a
		/// separate EncashmentTerminal filled from CurrentEncashment and signed on its own.
		/// Failures are logged and swallowed so that a backup error never stops the caller.
		/// </summary>
		private void Backup()
		{
			FileStream fs = null;
			try
			{
				foreach (EncashmentTerminal e in encashments)
				{
					e.Sign = EncashmentSigner.GetSign(e, terminalID);
				}
				EncashmentTerminal current = new EncashmentTerminal(country);
				current.Fill(CurrentEncashment);
				current.Sign = EncashmentSigner.GetSign(current, terminalID);
				EncashmentsDAO inc = new EncashmentsDAO
				{
					CurrentEncashment = current,
					ArchivedEncashments = encashments
				};
				{
					BinaryFormatter bf = new BinaryFormatter();
					fs = new FileStream(backupPath, FileMode.Create, FileAccess.Write);
					bf.Serialize(fs, inc);
				}
			}
			catch (Exception ex)
			{
				pelranix.Logs.AddMessageToLog("Не удалось создать backup купюрной инкассации.");
				pelranix.Logs.AddToExceptionLog("EncashmentDAL.Backup()", ex);
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}
		}
		private void Deserialize()
		{
			// With no file, both fields stay as they were; the constructors then create empty
			// ones.
			if (!File.Exists(path))
			{
				return;
			}
			FileStream fs = null;
			BinaryFormatter bf = new BinaryFormatter();
			try
			{
				fs = new FileStream(path, FileMode.Open, FileAccess.Read);
				EncashmentsDAO dao = (EncashmentsDAO)bf.Deserialize(fs);
				// The current and archived records are verified separately, so one bad signature
				// does not throw away the rest.
				if (EncashmentSigner.CheckSign(dao.CurrentEncashment, terminalID))
				{
					CurrentEncashment = dao.CurrentEncashment;
				}
				else
				{
					CurrentEncashment = null;
					pelranix.Logs.AddMessageToLog("Обнаружена подмена купюрной инкассации.");
				}
				// Keeps only records whose signatures pass. The count comparison below logs how
				// many were rejected, e.g. 5 stored with 1 altered logs 5 and 4.
				encashments = dao.ArchivedEncashments.Where(e => EncashmentSigner.CheckSign(e, terminalID)).ToList();
				if (encashments.Count != dao.ArchivedEncashments.Count)
				{
					pelranix.Logs.AddMessageToLog(
						"Обнаружена подмена купюрной инкассаций. Всего инкассаций "
						+ dao.ArchivedEncashments.Count + " из них "
						+ encashments.Count + " действительных");
				}
			}
			catch (Exception ex)
			{
				pelranix.Logs.AddToExceptionLog("EncashmentDAL.Deserialize()", ex);
				pelranix.Logs.AddMessageToLog("Ошибка при чтении файла купюрной инкассации. Восстановление из backup.");
				if (fs != null)
				{
					fs.Close();
				}
				// Any exception while opening, casting or verifying sends control to the backup
				// path.
				DeserializeFromBackUp();
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}
		}

		/// <summary>
		/// Copies the backup over the main file first and then reads that copy, so the restored
		/// data becomes the main file. If the backup is missing or the copy fails, the method
		/// returns and the fields keep their current values.
		/// </summary>
		private void DeserializeFromBackUp()
		{
			if (!File.Exists(backupPath))
			{
				pelranix.Logs.AddMessageToLog("Не найден backup-файл купюрной инкассации.");
				return;
			}
			else
			{
				try
				{
					File.Copy(backupPath, path, true);
				}
				catch (Exception ex)
				{
					pelranix.Logs.AddToExceptionLog("EncashmentDAL.DeserializeFromBackUp()", ex);
					pelranix.Logs.AddToProgrammerLog("Не удалось скопировать файл Encashments.dat из backup");
					return;
				}
			}
			FileStream fs = null;
			BinaryFormatter bf = new BinaryFormatter();
			try
			{
				fs = new FileStream(path, FileMode.Open, FileAccess.Read);
				EncashmentsDAO dao = (EncashmentsDAO)bf.Deserialize(fs);
				if (EncashmentSigner.CheckSign(dao.CurrentEncashment, terminalID))
				{
					CurrentEncashment = dao.CurrentEncashment;
				}
				else
				{
					CurrentEncashment = null;
					pelranix.Logs.AddMessageToLog("Обнаружена подмена купюрной инкассации (скопировано из backup)");
				}
				// Applies the same per-record signature filter as Deserialize, with log messages
				// that note the data came from the backup.
				encashments = dao.ArchivedEncashments.Where(e => EncashmentSigner.CheckSign(e, terminalID)).ToList();
				if (encashments.Count != dao.ArchivedEncashments.Count)
				{
					pelranix.Logs.AddMessageToLog(
						"Обнаружена подмена купюрной инкассаций (скопировано из backup). Всего инкассаций "
						+ dao.ArchivedEncashments.Count + " из них "
						+ encashments.Count + " действительных");
				}
			}
			catch (Exception ex)
			{
				// Read failures are only logged; the constructors then replace null fields with
				// empty ones and save.
				pelranix.Logs.AddToExceptionLog("EncashmentDAL.DeserializeFromBackUp()", ex);
				pelranix.Logs.AddMessageToLog("Ошибка при чтении купюрной инкассации (скопировано из backup).");
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}
		}
	}
}
