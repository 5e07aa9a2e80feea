/*
 * Brings the client's files in line with a list published on an FTP server. Update downloads and
 * unzips update.xml and compares its entries with the local tree by case-insensitive name and CRC.
 * It stages each differing file in the Update subfolder by downloading its zip, extracting it and
 * checking its CRC. It then moves a staged satellite executable into the working folder and
 * downloads a fresh update.xml into Update. The static IsUpdateRunning flag blocks overlapping
 * runs, and Cancel sets a flag that Update checks between steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using ClientServer;
using UpdateSystem;
using WinClient.Helpers;
using pelranix;
using File = System.IO.File;

namespace WinClient.Core.Update
{
    public class Updater
    {
        private const string SatelliteProcessName = "WinClientSatellite";
        private const string SatelliteFileName = "WinClientSatellite.exe";
        /// <summary>
        /// Shared by all instances. Update sets it on entry and clears it in finally, and a call
        /// made while it is set returns false at once.
        /// </summary>
        public static bool IsUpdateRunning { get; private set; }
        /// <summary>
        /// Entry names from update.xml are appended straight to this path, so a name like lib/a.dll
        /// lands in a subfolder of Update.
        /// </summary>
        private readonly string UpdateDirectory = Environment.CurrentDirectory + @"\Update\";
        private readonly WinClient.Helpers.SignatureConfiguration _uConfig;
        /// <summary>
        /// Both are set by Cancel. isCancel is reset only by the constructor, so once cancelled,
        /// later Update calls on this instance stop after listing files.
        /// </summary>
        private ManualResetEvent waitHandle;
        private bool isCancel;

        public Updater(Country currentCountry)
        {
            _uConfig = new WinClient.Helpers.SignatureConfiguration(currentCountry);
            // адрес и учётная запись FTP из config\UpdateConfiguration.xml, если он есть (как у терминала)
            ClientServer.SignatureConfiguration cfg = new UpdateSystem.Configuration().GetConfiguration();
            // Settings from UpdateSystem.Configuration replace the FTP address, login and password
            // only when they include a non-empty address.
            if (cfg != null && !string.IsNullOrEmpty(cfg.FTP_ADRESS))
            {
                _uConfig.FtpAdress = cfg.FTP_ADRESS;
                _uConfig.FtpLogin = cfg.FTP_LOGIN;
                _uConfig.FtpPassword = cfg.FTP_PASSWORD;
            }
            IsUpdateRunning = false;
            isCancel = false;
        }

        public void DownloadFile(
            string serverFileName,
            string localFileName)
        {
            string uri = string.Format(
                "ftp://{0}/{1}/{2}",
                _uConfig.FtpAdress,
                _uConfig.FtpDirectory,
                serverFileName);
            using (WebClient webRequest = new WebClient())
            {
                webRequest.Credentials = new NetworkCredential(
                    _uConfig.FtpLogin,
                    _uConfig.FtpPassword);
                webRequest.DownloadFile(uri, localFileName);
            }
        }

        public byte[] DownloadData(
            string serverFileName)
        {
            string uri = string.Format(
                "ftp://{0}/{1}/{2}",
                _uConfig.FtpAdress,
                _uConfig.FtpDirectory,
                serverFileName);
            using (WebClient webRequest = new WebClient())
            {
                webRequest.Credentials = new NetworkCredential(
                    _uConfig.FtpLogin,
                    _uConfig.FtpPassword);
                return webRequest.DownloadData(uri);
            }
        }

        /// <summary>
        /// Each failure has its own code: missing file, failed zip check or failed extraction. Only
        /// deleting the archive afterwards may fail silently.
        /// </summary>
        private void Unzip(string archivePath)
        {
            if (!File.Exists(archivePath))
            {
                throw new UpdateException(UpdateException.ExceptionCodes.ArchiveIsNotExist);// загружен, но не существует
            }
            if(!ZipWrapper.CheckZip(archivePath))
            {
                throw new UpdateException(UpdateException.ExceptionCodes.CorruptArchive);
            }
            if(!ZipWrapper.Extract(archivePath, string.Empty))
            {
                throw new UpdateException(UpdateException.ExceptionCodes.ErrorExtractFile);
            }
            try
            {
                File.Delete(archivePath);
            }
            catch { }
        }

        private bool CheckCRC(string filePath, string crc)
        {
            FileInfo file = null;
            FileStream fs = null;
            try
            {
                file = new FileInfo(filePath);
                fs = file.OpenRead();
                // Convert.ToString with base 16 gives lowercase hex without leading zeros, and the
                // comparison is exact, so the expected CRC must be written the same way.
                string serverCRC = Convert.ToString(CRC32.Calculate(fs), /*hex*/16);
                if(crc == serverCRC)
                {
                    return true;
                }
                return false;
            }
            finally
            {
                if(fs != null)
                {
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs the full manifest download and comparison, so it has the same network and file side
        /// effects as Update and lets their exceptions reach the caller.
        /// </summary>
        public bool CheckNewVersion()
        {
            var serverFiles = GetFilesToUpdate();

            if(serverFiles.Count != 0)
            {
                return true;
            }
            return false;
        } 

        private List<UpdateSystem.File> GetFilesToUpdate()
        {
           
            #region download files

            // zipped update.xml
            string zippedupdatefilepath = Environment.CurrentDirectory + @"\update.xml.zip";
            // The manifest zip is saved in the working folder, and update.xml is then expected
            // there. If it is missing, UpdateDirectoryNotFound is raised.
            DownloadFile("update.xml.zip", zippedupdatefilepath);
            Unzip(zippedupdatefilepath);
            
            string updatefilepath = Environment.CurrentDirectory + @"\update.xml";
            if(!File.Exists(updatefilepath))
            {
                throw new UpdateException(UpdateException.ExceptionCodes.UpdateDirectoryNotFound);
            }
            var serverFiles = FileManager.ParseXMLFile(updatefilepath);
            try
            {
                File.Delete(updatefilepath);
            }
            catch { }

            // client tree directory
            var clientFiles = FileManager.TreeDirectory(Environment.CurrentDirectory);

            // A server entry is kept unless some local file matches both its name, ignoring case,
            // and its CRC. Server a.dll with CRC 1f is skipped when local A.DLL has CRC 1f, but
            // kept if the local CRC is 2e.
            var filesToupdate = serverFiles.Where(sf => !clientFiles.Any(cf => cf.Name.ToLower() == sf.Name.ToLower() && cf.CRC32 == sf.CRC32)).ToList();
            
            #endregion

            return filesToupdate;
        }

        /// <summary>
        /// Returns false when another run is active, on cancel, or on any logged exception. Returns
        /// true when nothing differs or staging finishes. isNeedRestart turns true once differing
        /// files are found and stays true even if a later step fails.
        /// </summary>
        public bool Update(out bool isNeedRestart, Action<double, string> notifyAction = null)
        {
            isNeedRestart = false;
            if(IsUpdateRunning)
            {
                return false;
            }
            IsUpdateRunning = true;
            try
            {
                #region notify action

                if(notifyAction != null)
                {
                    notifyAction(0.0, "Соединение...");
                }

                #endregion

                #region get files to update

                var filesToUpdate = GetFilesToUpdate();
                if(isCancel)
                {
                    return false;
                }

                if(filesToUpdate.Count == 0)
                {
                    return true;
                }
                // Every name is checked before anything is written. A name such as ../x.dll
                // resolves outside Update and aborts the run.
                foreach(var file in filesToUpdate)
                {
                    if(!IsInsideUpdateDirectory(file.Name))
                    {
                        throw new UpdateException(UpdateException.ExceptionCodes.ErrorDownloadUpdateFile, file.Name);
                    }
                }
                // Taken before pruning, so the final check can compare it with what ends up in
                // Update.
                int clientTreeDirectoryCount = filesToUpdate.Count;
                isNeedRestart = true;

                #endregion

                #region create update directory

                if(!Directory.Exists(UpdateDirectory))
                {
                    Directory.CreateDirectory(UpdateDirectory);
                }

                #endregion

                #region delete unnecessary files

                // Files already in Update that match no pending entry by name and CRC are deleted.
                // Matching ones are passed to filesToUpdate.Remove.
                var updateDirectoryFiles = FileManager.TreeDirectory(UpdateDirectory);

                foreach(var file in updateDirectoryFiles)
                {
                    if(!filesToUpdate.Any(p => p.Name.ToLower() == file.Name.ToLower() && p.CRC32 == file.CRC32))
                    {
                        try
                        {
                            File.Delete(UpdateDirectory + file.Name);
                        }
                        catch(Exception e)
                        {
                            throw new UpdateException(UpdateException.ExceptionCodes.DeleteUpdateFileError, e.Message);
                        }
                    }
                    else
                    {
                        filesToUpdate.Remove(file);
                    }
                }

                #endregion

                #region Check update complete

                // The staged copies already match every pending entry, so only the satellite copy
                // and the manifest download remain.
                if(filesToUpdate.Count == 0)
                {
                    UpdateSatellite();
                    DownloadUpdatefile();
                    return true;
                }

                #endregion

                #region create update subdirectory
                // The old staged manifest is removed before downloading; DownloadUpdatefile writes
                // a new one at the end.
                if(File.Exists(UpdateDirectory + "update.xml"))
                {
                    File.Delete(UpdateDirectory + "update.xml");
                }

                foreach(var file in filesToUpdate)
                {
                    // For lib/x/a.dll, the part before the last slash, lib/x, is created under
                    // Update. CreateDirectory also makes any missing parent folders.
                    if(file.Name.Contains("/"))
                    {
                        var directory = file.Name.Substring(0, file.Name.LastIndexOf("/"));
                        try
                        {
                            if(!Directory.Exists(UpdateDirectory + directory))
                            {
                                Directory.CreateDirectory(UpdateDirectory + directory);
                            }
                        }
                        catch(Exception e)
                        {
                            throw new UpdateException(UpdateException.ExceptionCodes.UpdateFilesCopyError, e.Message);
                        }
                    }
                }
                #endregion

                #region download update files

                #region generate progress detail params

                long curentDownloadedLenght = 0;
                long downloadingLenght = filesToUpdate.Sum(f => f.Length);

                #endregion

                using(var webCli = new WebClient())
                {
                    webCli.Credentials = new NetworkCredential(_uConfig.FtpLogin, _uConfig.FtpPassword);
                    foreach(var file in filesToUpdate)
                    {
                        if(isCancel)
                        {
                            return false;
                        }

                        int count = 0;
                        bool isSuccess = false;

                        #region notify action
                        if(!isCancel && notifyAction != null)
                        {
                            // This is a fraction from 0 to 1, not a percentage: after 300 of 1200
                            // bytes it is 0.25.
                            double progressProcent = (double)curentDownloadedLenght / downloadingLenght;
                            notifyAction(progressProcent, "Загрузка файла " + file.Name);
                        }
                        #endregion

                        // Each file gets up to three attempts. An exception or a CRC mismatch each
                        // uses one, so three bad downloads end in ErrorDownloadUpdateFile.
                        while(!isSuccess && count<3)
                        {
                            try
                            {
                                if(isCancel)
                                {
                                    return false;
                                }

                                // The local and remote names are both the entry name plus .zip, so
                                // lib/a.dll is fetched as lib/a.dll.zip into Update\lib.
                                string zippedFilePath = UpdateDirectory + file.Name + @".zip";
                                string uri = string.Format(
                                    "ftp://{0}/{1}/{2}",
                                    _uConfig.FtpAdress,
                                    _uConfig.FtpDirectory,
                                    file.Name + @".zip");
                                
                                webCli.DownloadFile(uri, zippedFilePath);
                                if(isCancel)
                                {
                                    return false;
                                }

                                Unzip(zippedFilePath);

                                // The extracted file is expected at Update plus the entry name.
                                // Only a CRC match adds its length to the progress.
                                if(CheckCRC(UpdateDirectory + file.Name, file.CRC32))
                                {
                                    isSuccess = true;
                                    curentDownloadedLenght += file.Length;
                                }
                                else
                                {
                                    count++;
                                }
                            }
                            catch
                            {
                                count++;
                            }
                        }
                        if(!isSuccess)
                        {
                            throw new UpdateException(UpdateException.ExceptionCodes.ErrorDownloadUpdateFile, file.Name);
                        }
                    }
                }

                #endregion

                #region Check update complete
                var updateFiles = FileManager.TreeDirectory(UpdateDirectory);
                // After pruning and downloads, Update must hold exactly as many files as were
                // found to differ. A mismatch raises UpdateFilesLengthError.
                if(updateFiles.Count != clientTreeDirectoryCount)
                {
                    throw new UpdateException(UpdateException.ExceptionCodes.UpdateFilesLengthError);
                }
                #endregion

                // The satellite executable is moved out of Update before the manifest is fetched;
                // a cancel in between skips the manifest.
                UpdateSatellite();
                if(isCancel)
                {
                    return false;
                }

                DownloadUpdatefile();
                
            }
            catch(UpdateException e)
            {
                // Both handlers log and return false, so no exception from the steps above leaves
                // Update.
                Logs.AddToExceptionLog(e);
                return false;
            }
            catch(Exception e)
            {
                Logs.AddToExceptionLog(e);
                return false;
            }
            finally
            {
                // Runs on every exit from the try, early returns included, so the flag clears and
                // a waiter on the handle passed to Cancel is released.
                IsUpdateRunning = false;
                if(waitHandle != null)
                {
                    waitHandle.Set();
                }
            }
            return true;
        }

        /// <summary>
        /// Both paths go through GetFullPath, so .. segments are resolved before the
        /// case-insensitive prefix check.
        /// </summary>
        private bool IsInsideUpdateDirectory(string relativePath)
        {
            string basePath = Path.GetFullPath(UpdateDirectory);
            string fullPath = Path.GetFullPath(UpdateDirectory + relativePath);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies the staged satellite over any copy in the working folder, then deletes the staged
        /// one. It does nothing if none was staged.
        /// </summary>
        private void UpdateSatellite()
        {
            string satellitePath = UpdateDirectory + SatelliteFileName;
            if (File.Exists(satellitePath))
            {
                File.Copy(satellitePath, Environment.CurrentDirectory + @"\" + SatelliteFileName, /*override*/ true);
                File.Delete(satellitePath);
            }
        }

        /// <summary>
        /// Fetches the manifest again, this time into Update. If update.xml is not there after
        /// unzipping, UpdateDirectoryNotFound is raised.
        /// </summary>
        private void DownloadUpdatefile()
        {
            string zippedupdatefilepath = UpdateDirectory + @"update.xml.zip";
            DownloadFile("update.xml.zip", zippedupdatefilepath);
            Unzip(zippedupdatefilepath);
            if(!File.Exists(UpdateDirectory + @"update.xml"))
            {
                throw new UpdateException(UpdateException.ExceptionCodes.UpdateDirectoryNotFound);
            }
        }

        /// <summary>
        /// Stops nothing directly. Update notices isCancel at its next check and sets the given
        /// handle in its finally block.
        /// </summary>
        public void Cancel(ManualResetEvent waitHandle)
        {
            IsUpdateRunning = false;
            this.waitHandle = waitHandle;
            isCancel = true;
        }

        /// <summary>
        /// Starts the satellite when its file exists in the working folder. Returns true once Start
        /// succeeds, and logs and returns false on any exception.
        /// </summary>
        public bool StartSattelite()
        {
            try
            {
                if(File.Exists(Environment.CurrentDirectory + @"\" + SatelliteFileName))
                {
                    var proc = new Process();
                    proc.StartInfo.FileName = Environment.CurrentDirectory + @"\" + SatelliteProcessName;
                    proc.StartInfo.Arguments += "Hello1";
                    proc.Start();
                    return true;
                }
            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog(e);
            }
            return false;
        }
    }
}
