/*
 * Keeps one terminal's coin encashments in a binary file, with a second copy in a backup folder.
 * The state is the current encashment, which is still being filled, plus an archive of closed
 * ones. Each constructor loads the file and drops any record whose sign fails the check for
 * terminalID; if reading throws, it loads the backup instead. It then creates whatever is missing
 * and writes everything back. Every method that changes state ends in Serialize, which re-signs
 * all records and rewrites the main file and then the backup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ClientServer;
using pelranix;

namespace windows.EncashmentsCoin
{
    public class EncashmentCoinDAL
    {
        /// <summary>
        /// Besides loading the stored file, this constructor can seed the store from inheritDAO,
        /// converting its current record and its list of past IncassationCoin records into
        /// EncashmentCoinTerminal objects.
        /// </summary>
        public EncashmentCoinDAL(IncassationCoinBaseSingleton inheritDAO, long terminalID, Country country)
        {
            this.terminalID = terminalID;
            this.country = country;
            Deserialize();
            // The list stays null when the file is missing, or when both the main and backup reads
            // fail.
            if (encashments == null)
            {
                encashments = new List<EncashmentCoinTerminal>();
            }
            // Seeding runs only when no current encashment passed the sign check or the loaded one
            // holds zero coins. Past records from inheritDAO are then appended to any archive
            // already loaded.
            if (CurrentEncashment == null || CurrentEncashment.TotalCount == 0)
            {
                if (inheritDAO.CurrentIncassation != null)
                {
                    // The last argument is the encashment date, and null is passed because this
                    // record is still open.
                    CurrentEncashment = new EncashmentCoinTerminal(country, (uint) inheritDAO.CurrentIncassation.Count1, (uint) inheritDAO.CurrentIncassation.Count2, (uint) inheritDAO.CurrentIncassation.Count5, (uint) inheritDAO.CurrentIncassation.Count10, inheritDAO.CurrentIncassation.IsRegisteredOnServer, null);
                }
                else
                {
                    CurrentEncashment = new EncashmentCoinTerminal(country);
                }

                if (inheritDAO.Incassations != null)
                {
                    foreach (IncassationCoin incassationCoin in inheritDAO.Incassations)
                    {
                        encashments.Add(new EncashmentCoinTerminal(country, (uint) incassationCoin.Count1, (uint) incassationCoin.Count2, (uint) incassationCoin.Count5, (uint) incassationCoin.Count10, incassationCoin.IsRegisteredOnServer, incassationCoin.IncassationDate));
                    }
                }
            }
            // Writes at once, so the file exists and is signed even when nothing was loaded or
            // seeded.
            Serialize();
        }


        /// <summary>
        /// Takes the same load-and-fill path as the other constructor but creates a fresh current
        /// encashment without seeding. Unlike that constructor, it keeps a loaded current
        /// encashment that holds zero coins.
        /// </summary>
        public EncashmentCoinDAL(long terminalID, Country country)
        {
            this.terminalID = terminalID;
            this.country = country;
            Deserialize();
            if (encashments == null)
            {
                encashments = new List<EncashmentCoinTerminal>();
            }
            if (CurrentEncashment == null)
            {
                CurrentEncashment = new EncashmentCoinTerminal(country);
            }

            Serialize();
        }

        /// <summary>
        /// Each deposit is written to disk immediately, so a restart resumes from the last coin
        /// added.
        /// </summary>
        public void AddMoneyToCurrentEncashment(uint money)
        {
            CurrentEncashment.AddMoney(money);
            Serialize();
        }

        public EncashmentCoinTerminal CurrentEncashment { get; private set; }

        /// <summary>
        /// Returns the internal list itself, so callers see later changes and can alter the stored
        /// archive.
        /// </summary>
        public List<EncashmentCoinTerminal> Encashments
        {
            get
            {
                return encashments;
            }
        }

        /// <summary>
        /// Looks up the archived encashment by exact equality with its EncashmentDate and flags
        /// only the first match. If no date matches, nothing changes, but the file is still
        /// rewritten and the event still fires.
        /// </summary>
        public void MarkAsRegistered(DateTime time)
        {
            foreach (EncashmentCoinTerminal encashment in encashments)
            {
                if (encashment.EncashmentDate == time)
                {
                    encashment.IsRegisteredOnServer = true;
                    break;
                }
            }
            Serialize();

            // Raised only after Serialize returns; if the write throws, subscribers are not
            // notified.
            if (onChangeUnregisteredCount2 != null)
            {
                onChangeUnregisteredCount2();
            }
        }

        /// <summary>
        /// Builds a new list on each call, but its items are the stored objects, so changing them
        /// changes the archive.
        /// </summary>
        public List<EncashmentCoinTerminal> EncashmentsForRegistration
        {
            get
            {
                return encashments.Where(e => !e.IsRegisteredOnServer).ToList();
            }
        }

        /// <summary>
        /// Closes the current encashment, stamps it with DateTime.Now and moves it into the
        /// archive. That timestamp is the key MarkAsRegistered later compares against. A fresh
        /// empty current encashment replaces it.
        /// </summary>
        public void AddCurrentEncashmentToHistory()
        {
            if(CurrentEncashment.TotalSumm == 0)
            {
                throw new Exception("Попытка инкассировать пустой терминал.");
            }
            CurrentEncashment.EncashmentDate = DateTime.Now;
            encashments.Add(CurrentEncashment);
            CurrentEncashment = new EncashmentCoinTerminal(country);
            Serialize();

            if (onChangeUnregisteredCount2 != null)
            {
                onChangeUnregisteredCount2();
            }
        }

        /// <summary>
        /// Signs are recomputed for every record before writing, because each stored record is
        /// checked against its sign on the next load.
        /// </summary>
        private void Serialize()
        {
            FileStream fileStream = null;
            try
            {
                foreach (EncashmentCoinTerminal encashment in encashments)
                {
                    encashment.Sign = EncashmentCoinSigner.GetSign(encashment, terminalID);
                }
                CurrentEncashment.Sign = EncashmentCoinSigner.GetSign(CurrentEncashment, terminalID);
                EncashmentsCoinDAO encashmentsDAO = new EncashmentsCoinDAO
                    {
                        CurrentEncashment = CurrentEncashment,
                        ArchivedEncashments = encashments,
                    };
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
                binaryFormatter.Serialize(fileStream, encashmentsDAO);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("EncashmentCoinDAL.Serialize()", ex);
                // Errors from the main write are logged and passed on to the caller.
                throw ex;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }

                // Sits in finally, so the backup is attempted even when the main write failed.
                Backup();
            }
        }

        /// <summary>
        /// Writes the same archive, plus a signed copy of the current encashment built through
        /// Fill, to backupPath. Errors are only logged, so a failed backup never reaches callers.
        /// </summary>
        private void Backup()
        {
            FileStream fileStream = null;
            try
            {
                foreach (EncashmentCoinTerminal encashment in encashments)
                {
                    encashment.Sign = EncashmentCoinSigner.GetSign(encashment, terminalID);
                }
                EncashmentCoinTerminal encashmentBackUp = new EncashmentCoinTerminal(country);
                encashmentBackUp.Fill(CurrentEncashment);
                encashmentBackUp.Sign = EncashmentCoinSigner.GetSign(encashmentBackUp, terminalID);

                EncashmentsCoinDAO encashmentsDAO = new EncashmentsCoinDAO
                {
                    CurrentEncashment = encashmentBackUp,
                    ArchivedEncashments = encashments,
                };
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                fileStream = new FileStream(backupPath, FileMode.Create, FileAccess.Write);
                binaryFormatter.Serialize(fileStream, encashmentsDAO);
            }
            catch (Exception ex)
            {
                Logs.AddMessageToLog("Не удалось создать backup монетной инкассации.");
                Logs.AddToExceptionLog("EncashmentCoinDAL.Backup()", ex);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Leaves both fields untouched when the file does not exist, and the constructors then
        /// create new ones.
        /// </summary>
        private void Deserialize()
        {
            if(!File.Exists(path))
            {
                return;
            }
 
            FileStream fileStream = null;
            BinaryFormatter binaryFormatter = new BinaryFormatter();

            try
            {
                fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                EncashmentsCoinDAO encashmentsDAO = (EncashmentsCoinDAO)binaryFormatter.Deserialize(fileStream);
                if (EncashmentCoinSigner.CheckSign(encashmentsDAO.CurrentEncashment, terminalID))
                {
                    CurrentEncashment = encashmentsDAO.CurrentEncashment;
                }
                else
                {
                    // A current encashment whose sign fails is discarded, and the constructor then
                    // creates a fresh one.
                    CurrentEncashment = null;
                    Logs.AddMessageToLog("Обнаружена подмена монетной инкассации.");
                }
                // Only archived records that pass the sign check are kept. For example, if 5 are
                // stored and 1 fails, 4 remain and the log records 5 and 4.
                encashments = encashmentsDAO.ArchivedEncashments.Where(e => EncashmentCoinSigner.CheckSign(e, terminalID)).ToList();
                if (encashments.Count != encashmentsDAO.ArchivedEncashments.Count)
                {
                    Logs.AddMessageToLog("Обнаружена подмена монетной инкассаций. Всего инкассаций " + encashmentsDAO.ArchivedEncashments.Count + " из них " + encashments.Count + " действительных");
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("EncashmentCoinDAL.Deserialize()", ex);
                Logs.AddMessageToLog("Ошибка при чтении файла монетной инкассации. Восстановление из backup.");
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                // Any read or cast failure switches to the backup file.
                DeserializeFromBackUp();
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }            
            
        }

        /// <summary>
        /// Overwrites the main file with the backup before reading it, so the next Serialize starts
        /// from the restored copy. If the backup is missing or the copy fails, the fields stay as
        /// they were.
        /// </summary>
        private void DeserializeFromBackUp()
        {
            if (!File.Exists(backupPath))
            {
                Logs.AddMessageToLog("Не найден backup-файл монетной инкассации.");
                return;
            }
            try
            {
                File.Copy(backupPath, path, true);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("EncashmentCoinDAL.DeserializeFromBackUp()", ex);
                Logs.AddToProgrammerLog("Не удалось скопировать файл EncashmentsCoin.dat из backup");
                return;
            }

            FileStream fileStream = null;
            BinaryFormatter binaryFormatter = new BinaryFormatter();

            try
            {
                // Applies the same sign filtering as Deserialize, with log messages marked as
                // coming from the backup.
                fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                EncashmentsCoinDAO encashmentsDAO = (EncashmentsCoinDAO)binaryFormatter.Deserialize(fileStream);
                if (EncashmentCoinSigner.CheckSign(encashmentsDAO.CurrentEncashment, terminalID))
                {
                    CurrentEncashment = encashmentsDAO.CurrentEncashment;
                }
                else
                {
                    CurrentEncashment = null;
                    Logs.AddMessageToLog("Обнаружена подмена монетной инкассации (скопировано из backup)");
                }
                encashments = encashmentsDAO.ArchivedEncashments.Where(e => EncashmentCoinSigner.CheckSign(e, terminalID)).ToList();
                if (encashments.Count != encashmentsDAO.ArchivedEncashments.Count)
                {
                    Logs.AddMessageToLog("Обнаружена подмена монетной инкассаций (скопировано из backup). Всего инкассаций " + encashmentsDAO.ArchivedEncashments.Count + " из них " + encashments.Count + " действительных");
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("EncashmentCoinDAL.DeserializeFromBackUp()", ex);
                Logs.AddMessageToLog("Ошибка при чтении монетной инкассации (скопировано из backup).");
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// The single object graph written to both files; BinaryFormatter requires it to be marked
        /// Serializable.
        /// </summary>
        [Serializable]
        private class EncashmentsCoinDAO
        {
            public List<EncashmentCoinTerminal> ArchivedEncashments { get; set; }
            public EncashmentCoinTerminal CurrentEncashment { get; set; }
        }

        private long terminalID;
        /// <summary>
        /// Both paths are resolved from Environment.CurrentDirectory when the object is created,
        /// under the db and backups folders.
        /// </summary>
        private readonly string path = Environment.CurrentDirectory + @"\db\EncashmentsCoin.dat";
        private readonly string backupPath = Environment.CurrentDirectory + @"\backups\EncashmentsCoin.dat";
        private Country country;
        private List<EncashmentCoinTerminal> encashments;

        /// <summary>
        /// Fired after AddCurrentEncashmentToHistory or MarkAsRegistered has saved, which can
        /// change the set returned by EncashmentsForRegistration.
        /// </summary>
        public event Action onChangeUnregisteredCount2;
    }
}
