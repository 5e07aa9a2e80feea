using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using windows;

using pelranix;

using System.Threading;



using pelranix.ValidatorEfficiency;
using System.Net.NetworkInformation;
using System.Linq.Expressions;
using devices;
using System.Windows.Controls;
using windows.Encashments;
using pelranix.LorraRel;
using UpdateSystem;
using File = System.IO.File;
using pelranix.Incomplete;
using static pelranix.PromotionBuilder;
using System.Security;
using Integrator.States;

namespace Integrator
{
    public partial class App : System.Windows.Application, IDisposable
    {
        /// <summary>
        /// Обновление рекламных баннеров
        /// </summary>
        /// <param name="files">Словарь с файлами
        /// ключ - номер баннера
        /// значение - имя файла</param>
        private void UpdateAdvMethod(Dictionary<int, string> files,Theme theme,String guid)
        {
            // A call made while a banner update is in progress returns at once. The flag is
            // cleared only in the finally block at the end, so every exit path, including an
            // exception, releases it.
            if (AdvUpdateIsRuning)
            {
                return;
            };
            AdvUpdateIsRuning = true;
            try
            {
                pelranix.Logs.AddMessageToLog("Обновление рекламных баннеров запущено");
                // With null files nothing is downloaded or converted, but the start and end
                // messages are still logged.
                if (files != null)
                {
                    // The temporary directory is emptied or created first, so the conversion step
                    // later sees only the files fetched in this run.
                    if (System.IO.Directory.Exists(TempDirectory))
                    {
                        FileManager.ClearDirectory(TempDirectory);
                    }
                    else
                    {
                        System.IO.Directory.CreateDirectory(TempDirectory);
                    };
                    //Временной лимит на процедуру обновления
                    int updateLimit = 40;
                    //Время старта обновления
                    startAdvUpdate = System.DateTime.Now;
                    // fileUpdate stays true only if every entry was fetched. Any break below sets
                    // it to false, and conversion is then skipped.
                    bool fileUpdate = true;
                    // The key (banner number) is used only by PrepareBanners. The value is both
                    // the remote file name and the local file name under TempDirectory.
                    foreach (int numberPath in files.Keys)
                    {
                        String pathName = files[numberPath];
                        //проверяем не вышло время лимита
                        if (DateTime.Now.Subtract(startAdvUpdate) > TimeSpan.FromMinutes(updateLimit))
                        {
                            //если время вышло то выходим
                            fileUpdate = false;
                            // The 40-minute limit is tested before each file, not during a
                            // transfer. A batch can therefore run past it by as long as the
                            // current file's attempts take.
                            pelranix.Logs.AddMessageToLog("Временной лимит обновления баннеров исчерпан");
                            break;
                        };
                        //имя пользователя для FTP сервера
                        string userName = "terminal";
                        //пароль для  FTP сервера
                        string password = "<FTP_PASSWORD>";
                        //IP адрес сервера FTP

                        string serverName = "203.0.113.10";

                        string fileName = "Advertisment";

                        // A name that resolves outside TempDirectory once appended to it, such as
                        // "..\x.jpg", stops the whole batch rather than skipping that one entry.
                        if (!IsInsideDirectory(TempDirectory, pathName))
                        {
                            fileUpdate = false;
                            pelranix.Logs.AddMessageToLog("Недопустимое имя файла баннера " + pathName + ". Обновление баннеров остановлено.");
                            break;
                        };

                        bool fileSucsess = false;

                        try
                        {
                           
                            // The first attempt opens the connection in passive mode. The retry in
                            // the catch block below opens it in active mode.
                            using (FTPClientWrapper client = new FTPClientWrapper(serverName, userName, password))
                            {
                                client.OpenPassive();
                                client.ChangeDirectory(fileName);
                                client.GetFile(pathName, TempDirectory + pathName);

                                Action<string, string> act = client.GetFile;
                                // The transfer runs on a pool thread through BeginInvoke, so the
                                // wait can be bounded to 10 minutes. On timeout an FTPException is
                                // thrown, and the catch below turns it into the retry.
                                IAsyncResult asyncResult = act.BeginInvoke(pathName, TempDirectory + pathName, null, null);

                                if (!asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(10), false))
                                {
                                    throw new FTPException(FTPException.Reason.UnreachableFTPServer);
                                }

                                fileSucsess = true;
                            }
                        }
                        catch
                        {

                            // When no network interface is available, ModemListenerMethod2 is
                            // started asynchronously. The two-minute sleep then gives the
                            // connection time to come up before the second attempt, and it blocks
                            // this thread meanwhile.
                            if (!NetworkInterface.GetIsNetworkAvailable())
                            {
                                Action<object> act = ModemListenerMethod2;
                                act.BeginInvoke(this, null, null);
                            }
                            Thread.Sleep(TimeSpan.FromMinutes(2));

                            // The active-mode retry is not wrapped in its own try. An exception
                            // from it leaves the loop, and the method's outer catch logs it and
                            // ends the update without conversion.
                            using (FTPClientWrapper client = new FTPClientWrapper(serverName, userName, password))
                            {
                                client.OpenActive();
                                client.ChangeDirectory(fileName);
                                client.GetFile(pathName, TempDirectory + pathName);

                                Action<string, string> act = client.GetFile;
                                IAsyncResult asyncResult = act.BeginInvoke(pathName, TempDirectory + pathName, null, null);

                                if (!asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(10), false))
                                {
                                    throw new FTPException(FTPException.Reason.UnreachableFTPServer);
                                }

                                fileSucsess = true;
                            }
                        }

                        if (!fileSucsess)
                        {
                            fileUpdate = false;
                            pelranix.Logs.AddMessageToLog("Ошибка при загрузке баннера. Обновление баннеров остановлено.");
                            break;
                        };

                    };
                    //если все файлы загружены, обновим баннеры
                    if (fileUpdate)
                    {
                        pelranix.Logs.AddMessageToLog("Все баннеры загружены. Конвертирование баннеров...");
                        try
                        {
                            // Settings flags and task 72 are set only after PrepareBanners
                            // returns. If conversion throws, RequaredAdvCopy, AdvertisingGUID and
                            // After72TaskAdv keep their previous values.
                            AdvertisingBuilder.PrepareBanners(TempDirectory, files,theme);
                            clientsettings.RequaredAdvCopy = true;
                            clientsettings.AdvertisingGUID = guid;
                            // Per the log line that follows, task 72 asks the companion process to
                            // restart the client. After72TaskAdv marks that this restart follows a
                            // banner update.
                            pelranix.TerminalTask.AddTask(72);
                            pelranix.Logs.AddMessageToLog("Конвертирование баннеров завершено");
                            pelranix.Logs.AddMessageToLog("Оставляем задание спутнику на перезапуск клиента");
                            clientsettings.After72TaskAdv = true;
                        }
                        catch
                        {
                            pelranix.Logs.AddMessageToLog("Ошибка при конвертировании баннеров");
                        }
                    }
                }
                pelranix.Logs.AddMessageToLog("Конец обновления рекламных баннеров");
            }
            catch (Exception ex)
            {
                // The programmer log records a fixed signature text that names only the files
                // parameter. The exception itself goes to the exception log.
                pelranix.Logs.AddToProgrammerLog("private void UpdateAdvMethod(Dictionary<int, string> files)");
                pelranix.Logs.AddToExceptionLog(ex);
            }
            finally
            {
                AdvUpdateIsRuning = false;
            }
        }

        /// <summary>
        /// Загрузка новых архивов
        /// </summary>
        /// <param name="directory">Директория архивов</param>
        /// <param name="files">Список файлов архивов</param>
        private void UpdateArchivesMethod(String directory, List<String> files)
        {
            // This flag is separate from the banner and firmware flags, so an archive update does
            // not block those downloads and is not blocked by them.
            if (ArchiveUpdateIsRuning)
            {
                return;
            };
            ArchiveUpdateIsRuning = true;
            try
            {
                pelranix.Logs.AddMessageToLog("Загрузка архивов запущена");
                if (files != null)
                {
                    //Временной лимит на процедуру обновления
                    int updateLimit = 20;
                    //Время старта обновления
                    startArchiveUpdate = System.DateTime.Now;
                    // The limit here is 20 minutes. It is measured from startArchiveUpdate, which
                    // DownloadBdpnFromFTP also sets.
                    bool fileUpdate = true;
                    foreach (string fileName in files)
                    {
                        //проверяем не вышло время лимита
                        if (DateTime.Now.Subtract(startArchiveUpdate) > TimeSpan.FromMinutes(updateLimit))
                        {
                            //если время вышло то выходим
                            fileUpdate = false;
                            pelranix.Logs.AddMessageToLog("Временной лимит обновления архивов исчерпан");
                            break;
                        };
                        //имя пользователя для FTP сервера
                        string userName = "terminal";
                        //пароль для  FTP сервера
                        string password = "<FTP_PASSWORD>";
                        //IP адрес сервера FTP

                        string serverName = "203.0.113.10";

                        string serverDir = "Archives";

                        // Only the file name is checked against ArchiveDirectory. The directory
                        // argument is used only on the server side through ChangeDirectory.
                        if (!IsInsideDirectory(ArchiveDirectory, fileName))
                        {
                            fileUpdate = false;
                            pelranix.Logs.AddMessageToLog("Недопустимое имя файла архива " + fileName + ". Обновление архивов остановлено.");
                            break;
                        };
                        
                        bool fileSucsess = false;

                        try
                        {
                            //закачиваем файл через FTP

                            using (FTPClientWrapper client = new FTPClientWrapper(serverName, userName, password))
                            {
                                // The first attempt uses Open, and the retry switches to
                                // OpenActive. The server path is Archives followed by the
                                // directory argument.
                                client.Open();
                                client.ChangeDirectory(serverDir);
                                client.ChangeDirectory(directory);
                                client.GetFile(fileName, ArchiveDirectory + fileName);

                                Action<string, string> act = client.GetFile;
                                IAsyncResult asyncResult = act.BeginInvoke(fileName, ArchiveDirectory + fileName, null, null);

                                if (!asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(10), false))
                                {
                                    throw new FTPException(FTPException.Reason.UnreachableFTPServer);
                                }

                                fileSucsess = true;
                            }
                        }
                        catch
                        {

                            if (!NetworkInterface.GetIsNetworkAvailable())
                            {
                                Action<object> act = ModemListenerMethod2;
                                act.BeginInvoke(this, null, null);
                            }
                            Thread.Sleep(TimeSpan.FromMinutes(2));

                            // Here the retry is wrapped in an empty catch. A second failure
                            // therefore falls through to the fileSucsess check and stops the batch
                            // with a log message, instead of reaching the outer catch.
                            try
                            {
                                using (FTPClientWrapper client = new FTPClientWrapper(serverName, userName, password))
                                {
                                    client.OpenActive();
                                    client.ChangeDirectory(serverDir);
                                    client.ChangeDirectory(directory);
                                    client.GetFile(fileName, ArchiveDirectory + fileName);

                                    Action<string, string> act = client.GetFile;
                                    IAsyncResult asyncResult = act.BeginInvoke(fileName, ArchiveDirectory + fileName, null, null);

                                    if (!asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(10), false))
                                    {
                                        throw new FTPException(FTPException.Reason.UnreachableFTPServer);
                                    }
                                    fileSucsess = true;
                                }
                            }
                            catch { }

                        }
                        // A false value here means both attempts failed, or the retry threw.
                        if (!fileSucsess)
                        {
                            fileUpdate = false;
                            pelranix.Logs.AddMessageToLog("Ошибка при загрузке архива. Обновление архивов остановлено.");
                            break;
                        };

                    };
                    //если все файлы загружены, обновим архивы
                    if (fileUpdate)
                    {
                        pelranix.Logs.AddMessageToLog("Все архивы загружены");
                        pelranix.Logs.AddMessageToLog("Начало распаковки архивов");
                        // Extraction starts only after every file is downloaded. A failed
                        // extraction is logged and keeps the archive file, while the remaining
                        // archives are still extracted. A successful one deletes its archive and
                        // ignores any error from the deletion.
                        foreach (String file in files)
                        {
                            if (ZipWrapper.Extract(ArchiveDirectory + file))
                            {
                                pelranix.Logs.AddMessageToLog("Архив " + file + " успешно распакован");
                                try
                                {
                                    System.IO.File.Delete(ArchiveDirectory + file);
                                }
                                catch { }
                            }
                            else
                            {
                                pelranix.Logs.AddMessageToLog("Ошибка при распаковке архива " + file);
                            }
                        }
                    }
                }
                pelranix.Logs.AddMessageToLog("Конец загрузки архивов");
            }
            catch (Exception ex)
            {
                pelranix.Logs.AddToProgrammerLog("private void UpdateArchivesMethod(Dictionary<int, string> files)");
                pelranix.Logs.AddToExceptionLog(ex);
            }
            finally
            {
                ArchiveUpdateIsRuning = false;
            }
        }

        /// <summary>
        /// Загрузка новых архивов с прошивкой купюроприемника
        /// </summary>
        /// <param name="directory">Директория архивов</param>
        /// <param name="files">Список файлов архивов</param>
        private void FirmwareDownload(string directory, List<String> files)
        {
            // The firmware download has its own flag, separate from the archive update, even
            // though both write into ArchiveDirectory.
            if (FirmwareDownloadIsRunning)
            {
                return;
            };
            FirmwareDownloadIsRunning = true;
            try
            {
                pelranix.Logs.AddMessageToLog("Скачивание прошивки купюроприемника запущено");
                if (files != null)
                {
                    //Временной лимит на процедуру обновления
                    int updateLimit = 20;
                    //Время старта обновления
                    startFirmwareDownload = System.DateTime.Now;
                    bool fileUpdate = true;
                    foreach (string fileName in files)
                    {
                        //проверяем не вышло время лимита
                        if (DateTime.Now.Subtract(startFirmwareDownload) > TimeSpan.FromMinutes(updateLimit))
                        {
                            //если время вышло то выходим
                            fileUpdate = false;
                            pelranix.Logs.AddMessageToLog("Временной лимит скачивания прошивки исчерпан");
                            break;
                        };
                        //имя пользователя для FTP сервера
                        string userName = "terminal";
                        //пароль для  FTP сервера
                        string password = "<FTP_PASSWORD>";
                        //IP адрес сервера FTP

                        string serverName = "203.0.113.10";

                        // The server directory is the directory argument itself. There is no fixed
                        // parent folder, unlike the archive and BDPN downloads.
                        string serverDir = directory;

                        if (!IsInsideDirectory(ArchiveDirectory, fileName))
                        {
                            fileUpdate = false;
                            pelranix.Logs.AddMessageToLog("Недопустимое имя файла прошивки " + fileName + ". Скачивание остановлено.");
                            break;
                        };

                        try
                        {
                            // A local copy left from an earlier run is removed before the
                            // download. If the deletion fails, the error is logged and the
                            // download goes ahead anyway.
                            if (System.IO.File.Exists(System.IO.Path.Combine(ArchiveDirectory, fileName)))
                            {
                                pelranix.Logs.AddMessageToLog(String.Format("Удаляем текущий файл {0} в директории программы", fileName));
                                System.IO.File.Delete(System.IO.Path.Combine(ArchiveDirectory, fileName));
                            }
                        }
                        catch (Exception exc)
                        {
                            pelranix.Logs.AddMessageToLog("Ошибка удаления текущего файла " + fileName);
                            pelranix.Logs.AddToExceptionLog("Ошибка удаления текущего файла " + fileName, exc);
                        }

                        // FirmwareFileName is set before the transfer. After the loop it therefore
                        // holds the last name attempted, even one whose download failed.
                        FirmwareFileName = fileName;

                        bool fileSucsess = false;

                        try
                        {
                            //загрузка файла через FTP
                            using (FTPClientWrapper client = new FTPClientWrapper(serverName, userName, password))
                            {
                                // Both attempts here use Open. There is no switch to active mode
                                // on retry.
                                client.Open();
                                client.ChangeDirectory(serverDir);

                                Action<string, string> act = client.GetFile;
                                IAsyncResult asyncResult = act.BeginInvoke(fileName, ArchiveDirectory + fileName, null, null);

                                if (!asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(10), false))
                                {
                                    throw new FTPException(FTPException.Reason.UnreachableFTPServer);
                                }

                                fileSucsess = true;
                            }
                        }
                        catch(Exception exc)
                        {
                            // The first failure is written to the exception log with its own tag,
                            // FTP_1, and a second failure is tagged FTP_2. This lets the two
                            // attempts be told apart in the log.
                            pelranix.Logs.AddToExceptionLog("FTP_1 FirmwareDownload", exc);
                            if (!NetworkInterface.GetIsNetworkAvailable())
                            {
                                Action<object> act = ModemListenerMethod2;
                                act.BeginInvoke(this, null, null);
                            }
                            Thread.Sleep(TimeSpan.FromMinutes(2));

                            try
                            {
                                using (FTPClientWrapper client = new FTPClientWrapper(serverName, userName, password))
                                {
                                    client.Open();
                                    client.ChangeDirectory(serverDir);

                                    Action<string, string> act = client.GetFile;
                                    IAsyncResult asyncResult = act.BeginInvoke(fileName, ArchiveDirectory + fileName, null, null);

                                    if (!asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(10), false))
                                    {
                                        throw new FTPException(FTPException.Reason.UnreachableFTPServer);
                                    }

                                    fileSucsess = true;
                                    clientsettings.IsFirmwareDelayed = false;
                                    clientsettings.FirmwareName = string.Empty;
                                }
                            }
                            catch (Exception excep)
                            {
                                pelranix.Logs.AddToExceptionLog("FTP_2 FirmwareDownload", excep);
                            }
                        }
                        if (!fileSucsess)
                        {
                            fileUpdate = false;
                            pelranix.Logs.AddMessageToLog("Ошибка при загрузке прошивки. Скачивание остановлено.");
                            break;
                        };
                    };
                    //если файл загружен, начинаем распаковку
                    if (fileUpdate)
                    {
                        pelranix.Logs.AddMessageToLog("Прошивка успешно загружена");
                        pelranix.Logs.AddMessageToLog("Диагностическое ожидание");
                        // A ten-second pause, logged as a diagnostic wait, comes before the
                        // archives are checked and extracted.
                        Thread.Sleep(TimeSpan.FromSeconds(10));
                        pelranix.Logs.AddMessageToLog("Начало распаковки архива");
                        // The temp path is logged because extraction goes into the system temp
                        // folder, not into ArchiveDirectory.
                        pelranix.Logs.AddToProgrammerLog("Firmeare Temp Path: " + System.IO.Path.GetTempPath());
                        foreach (String file in files)
                        {
                            try
                            {
                                // The size and zip-format check runs only for a file that exists.
                                // A missing file goes straight to Extract, which then decides the
                                // outcome.
                                if (File.Exists(ArchiveDirectory + file))
                                {
                                    try
                                    {
                                        FileInfo fileInfo = new FileInfo(ArchiveDirectory + file);

                                        pelranix.Logs.AddMessageToLog(String.Format("Архив {0}; Размер {1} байт ", file, fileInfo.Length));

                                        // An invalid archive increments FirmwareDownloadCount,
                                        // marks the firmware as delayed under this file name,
                                        // queues task 72 and returns from the whole method. The
                                        // finally blocks still run, so this archive is deleted
                                        // after two seconds and FirmwareDownloadIsRunning is
                                        // reset.
                                        if (!ZipWrapper.CheckZip(ArchiveDirectory + file))
                                        {
                                            pelranix.Logs.AddMessageToLog(String.Format("Архив {0} имеет некорректный формат", file));
                                            FirmwareDownloadError = true;
                                            FirmwareDownloadCount = FirmwareDownloadCount + 1;
                                            clientsettings.IsFirmwareDelayed = true;
                                            clientsettings.FirmwareName = file;
                                            pelranix.TerminalTask.AddTask(72);
                                            return;

                                        }
                                        else
                                        {
                                            pelranix.Logs.AddMessageToLog(String.Format("Архив {0} имеет корректный формат", file));
                                        }
                                    }
                                    catch (Exception exti)
                                    {
                                        pelranix.Logs.AddToExceptionLog("Ошибка при определении размера файла прошивки", exti);
                                    }
                                }

                                // Extraction targets the system temp folder. The firmware path
                                // replaces every "zip" in the archive name with "ssf", so for
                                // example "fw.zip" gives "fw.ssf" under the temp path.
                                if (ZipWrapper.Extract(ArchiveDirectory + file, System.IO.Path.GetTempPath()))
                                {
                                    pelranix.Logs.AddMessageToLog("Архив " + file + " успешно распакован");


                                    // The path and the loaded flag are written together under
                                    // firmwareLocker. Code that reads them under the same lock
                                    // sees either both new values or neither.
                                    lock (firmwareLocker)
                                    {
                                        localFirmwarePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), file.Replace("zip", "ssf"));
                                        pelranix.Logs.AddToProgrammerLog("firmware path: " + localFirmwarePath);
                                        FirmwareIsLoaded = true;
                                    }

                                    // The first archive that extracts ends the loop. Later names
                                    // in the list are neither extracted nor deleted, while this
                                    // archive is still deleted by the finally block.
                                    break;
                                }
                                else
                                {
                                    pelranix.Logs.AddMessageToLog("Ошибка при распаковке архива " + file);
                                }
                            }
                            catch (Exception exti)
                            {
                                // An exception during checking or extraction queues task 72, logs
                                // the error and moves on to the next file in the list.
                                pelranix.TerminalTask.AddTask(72);
                                pelranix.Logs.AddMessageToLog("Ошибка при распаковке архива " + file);
                                pelranix.Logs.AddToExceptionLog("Ошибка при распаковке архива " + file, exti);
                            }
                            finally
                            {
                                // Удаляем закачанный архив
                                try
                                {
                                    // The finally runs on every exit from the iteration, including
                                    // the return and break above. Each processed archive is
                                    // deleted after a two-second pause, and a deletion error is
                                    // only logged.
                                    Thread.Sleep(2000);
                                    pelranix.Logs.AddMessageToLog("Удаляем закачанный архив с файлом прошивки");
                                    File.Delete(ArchiveDirectory + file);
                                }
                                catch (Exception exx)
                                {
                                    pelranix.Logs.AddMessageToLog("Ошибка удаления закачанного архива " + file);
                                    pelranix.Logs.AddToExceptionLog("Ошибка удаления закачанного архива " + file, exx);
                                }
                            }
                        }
                    }
                }
                pelranix.Logs.AddMessageToLog("Конец загрузки архивов");
            }
            catch (Exception ex)
            {
                // The programmer log shows the same fixed signature text as the archive update.
                // Only the exception log entry tells the two methods apart.
                pelranix.Logs.AddToProgrammerLog("private void UpdateArchivesMethod(Dictionary<int, string> files)");
                pelranix.Logs.AddToExceptionLog(ex);
            }
            finally
            {
                FirmwareDownloadIsRunning = false;
            }
        }

        /// <summary>
        /// Downloads one promo file from the Promotion folder and reports success as a bool instead
        /// of throwing.
        /// </summary>
        private bool DownloadFromFTP(string filename, string directory, string newName)
        {
            // An empty remote name counts as success, so a promo entry without a banner or spread
            // does not stop UpdatePromoMethod.
            if (string.IsNullOrEmpty(filename))
                return true;

            bool success = false;

            string userName = "terminal";
            string password = "<FTP_PASSWORD>";
            string serverName = "203.0.113.10";
            string serverDir = "Promotion";

            // A newName that resolves outside directory returns false without contacting the
            // server.
            if (!IsInsideDirectory(directory, newName))
                return false;

            try
            {
                using (FTPClientWrapper client = new FTPClientWrapper(serverName, userName, password))
                {
                    // Both attempts use Open. A failure of the second one is swallowed by its
                    // empty catch and leaves success false.
                    client.Open();
                    client.ChangeDirectory(serverDir);
                    client.GetFile(filename, directory + newName);

                    Action<string, string> act = client.GetFile;
                    IAsyncResult asyncResult = act.BeginInvoke(filename, directory + newName, null, null);

                    if (!asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(10), false))
                    {
                        throw new FTPException(FTPException.Reason.UnreachableFTPServer);
                    }
                    success = true;
                }
            }
            catch
            {
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    Action<object> act = ModemListenerMethod2;
                    act.BeginInvoke(this, null, null);
                }
                Thread.Sleep(TimeSpan.FromMinutes(2));

                try
                {
                    using (FTPClientWrapper client = new FTPClientWrapper(serverName, userName, password))
                    {
                        client.Open();
                        client.ChangeDirectory(serverDir);
                        client.GetFile(filename, directory + newName);

                        Action<string, string> act = client.GetFile;
                        IAsyncResult asyncResult = act.BeginInvoke(filename, directory + newName, null, null);

                        if (!asyncResult.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(10), false))
                        {
                            throw new FTPException(FTPException.Reason.UnreachableFTPServer);
                        }
                        success = true;
                    }
                }
                catch { }
            }

            // true only when one of the two attempts finished within its 10-minute wait.
            return success;
        }

        /// <summary>
        /// Проверяет, что файл с указанным именем располагается внутри заданной директории
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string fileName)
        {
            // An empty or null name is always treated as outside.
            if (string.IsNullOrEmpty(fileName))
                return false;
            try
            {
                // An empty or null base resolves to the current directory. A trailing separator is
                // added so that, for example, base C:\Temp does not accept C:\TempOther\x.
                string root = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    root += Path.DirectorySeparatorChar;
                // The target is built by plain concatenation, as the callers build it, so a base
                // that ends with a separator is expected. For example, base C:\Temp\ with name
                // ..\a.zip gives C:\a.zip, which fails the prefix test.
                string target = Path.GetFullPath((baseDirectory ?? string.Empty) + fileName);
                // The comparison ignores case, as Windows paths do. The length test rejects a name
                // that resolves to the directory itself, such as ".".
                return target.StartsWith(root, StringComparison.OrdinalIgnoreCase) && target.Length > root.Length;
            }
            catch
            {
                // A GetFullPath error, such as one caused by invalid path characters, counts as
                // outside.
                return false;
            }
        }

        /// <summary>
        /// Has no running flag. promotion must not be null, since the foreach would then throw out
        /// of the method.
        /// </summary>
        private void UpdatePromoMethod(string[] promotion)
        {
            // The local folder is PromoTemp under the current working directory. It is created or
            // emptied so that PreparePromo sees only this run's files.
            string tempLocalDir = System.Environment.CurrentDirectory + "\\PromoTemp\\";

            if (!System.IO.Directory.Exists(tempLocalDir))
            {
                System.IO.Directory.CreateDirectory(tempLocalDir);
            }
            else
            {
                FileManager.ClearDirectory(tempLocalDir);
            }

            foreach (string promo in promotion)
            {
                // Each entry is parsed into named parameters. pos numbers the slot, and banner and
                // spread are remote names. Local names are Promo<pos><ext> and BigPromo<pos><ext>,
                // so for example pos=2 with banner=a.png gives Promo2.png.
                ClientServer.StringParser sp = new ClientServer.StringParser(promo);

                string promoFileName = "Promo" + sp.GetParamValue("pos") + Path.GetExtension(sp.GetParamValue("banner"));
                string bigPromoFileName = "BigPromo" + sp.GetParamValue("pos") + Path.GetExtension(sp.GetParamValue("spread"));

                // Because of ||, the spread is not fetched when the banner fails. Any failure
                // returns without conversion and leaves the files already downloaded in PromoTemp.
                if (!DownloadFromFTP(sp.GetParamValue("banner"), tempLocalDir, promoFileName) || !DownloadFromFTP(sp.GetParamValue("spread"), tempLocalDir, bigPromoFileName))
                {
                    pelranix.Logs.AddMessageToLog("Промо баннеры не были загружены. ");
                    return;
                }
            }

            pelranix.Logs.AddMessageToLog("Промо баннеры загружены. Начинаем Конвертирование...");

            try
            {
                // Conversion and the restart task 72 happen only after every entry's files are
                // present.
                pelranix.PromotionBuilder pb = new pelranix.PromotionBuilder();
                pb.PreparePromo(tempLocalDir);
                pelranix.Logs.AddMessageToLog("Конвертирование промо баннеров завершено");
                pelranix.Logs.AddMessageToLog("Для изменения промо баннеров необходимо выполнить перезагрузку системы");
                pelranix.Logs.AddMessageToLog("Оставляем задание на перезагрузку");
                pelranix.TerminalTask.AddTask(72);
            }
            catch
            {
                pelranix.Logs.AddMessageToLog("Ошибка при конвертировании промо баннеров");
                // A conversion failure removes PromoTemp together with its contents. A failure of
                // this deletion itself is not caught.
                System.IO.Directory.Delete(tempLocalDir, true);
            }
        }

        private void DownloadBdpnFromFTP(string directory, List<String> files)
        {            
            // Uses its own flag, so it can run alongside the archive update even though both write
            // into ArchiveDirectory.
            if(BdpnUpdateIsRunning)            
                return;
            
            BdpnUpdateIsRunning = true;
            try
            {
                pelranix.Logs.AddMessageToLog("Загрузка БДПН запущена, количество скачиваний " + clientsettings.BdpnDownloadCount.ToString());                
                // BdpnDownloadCount counts attempts since the last full success. It is incremented
                // before any download and reset to zero only below, after download and extraction
                // both succeed.
                clientsettings.BdpnDownloadCount++;

                if (files != null)
                {                    
                    int updateLimit = 20;                    
                    // Reuses startArchiveUpdate, the same start-time field that
                    // UpdateArchivesMethod sets.
                    startArchiveUpdate = System.DateTime.Now;
                    bool fileUpdate = true;
                    foreach (string fileName in files)
                    {                        
                        if (DateTime.Now.Subtract(startArchiveUpdate) > TimeSpan.FromMinutes(updateLimit))
                        {
                            fileUpdate = false;
                            pelranix.Logs.AddMessageToLog("Временной лимит обновления архивов исчерпан");
                            break;
                        };                        
                        string userName = "terminal";                        
                        string password = "<FTP_PASSWORD>";                        

                        string serverName = "203.0.113.10";

                        string serverDir = "BDPN";

                        if (!IsInsideDirectory(ArchiveDirectory, fileName))
                        {
                            fileUpdate = false;
                            pelranix.Logs.AddMessageToLog("Недопустимое имя файла БДПН " + fileName + ". Обновление архива остановлено.");
                            break;
                        };
                        
                        bool fileSucsess = false;

                        try
                        {
                                                       
                            // Here GetFile is called directly, without the 10-minute bounded wait
                            // that the other downloads use.
                            using (FTPClientWrapper client = new FTPClientWrapper(serverName, userName, password))
                            {
                                client.Open();
                                client.ChangeDirectory(serverDir);                                
                                client.GetFile(fileName, ArchiveDirectory + fileName);                              

                                fileSucsess = true;
                            }
                        }
                        catch
                        {

                            if (!NetworkInterface.GetIsNetworkAvailable())
                            {
                                Action<object> act = ModemListenerMethod2;
                                act.BeginInvoke(this, null, null);
                            }
                            Thread.Sleep(TimeSpan.FromMinutes(2));

                            try
                            {
                                using (FTPClientWrapper client = new FTPClientWrapper(serverName, userName, password))
                                {
                                    client.Open();
                                    client.ChangeDirectory(serverDir);
                                    client.GetFile(fileName, ArchiveDirectory + fileName);
                                    fileSucsess = true;
                                }
                            }
                            catch { }

                        }
                        if (!fileSucsess)
                        {
                            fileUpdate = false;
                            pelranix.Logs.AddMessageToLog("Ошибка при загрузке архива БДПН. Обновление архива остановлено.");
                            break;
                        };

                    };                    
                    if (fileUpdate)
                    {
                        pelranix.Logs.AddMessageToLog("Файл БДПН загружен");
                        pelranix.Logs.AddMessageToLog("Начало распаковки архива");
                        // Unlike the archive update, a failed extraction clears fileUpdate. The
                        // whole update then counts as failed and records LastBdpnFail.
                        foreach (String file in files)
                        {
                            if (ZipWrapper.Extract(ArchiveDirectory + file))
                            {
                                pelranix.Logs.AddMessageToLog("Архив " + file + " успешно распакован");
                                
                                try
                                {
                                    System.IO.File.Delete(ArchiveDirectory + file);
                                }
                                catch
                                {
                                    // A failed deletion after a successful extraction records the
                                    // failure time but does not clear fileUpdate, so the base is
                                    // still reloaded.
                                    clientsettings.LastBdpnFail = DateTime.Now;
                                }
                            }
                            else
                            {
                                pelranix.Logs.AddMessageToLog("Ошибка при распаковке архива " + file);
                                fileUpdate = false;
                            }
                        }
                    }
                    // On success the update time is stored, the attempt counter is reset and the
                    // BDPN instance reloads its data. When files is null, neither branch runs.
                    if (fileUpdate)
                    {
                        clientsettings.LastBdpnUpdate = DateTime.Now;
                        clientsettings.BdpnDownloadCount = 0;
                        pelranix.BDPN.Instanse.Load();
                    }
                    else
                    {
                        clientsettings.LastBdpnFail = DateTime.Now;
                    }
                }
                pelranix.Logs.AddMessageToLog("Конец загрузки архивов");
            }
            catch (Exception ex)
            {
                // Any unexpected exception also counts as a failed BDPN update for LastBdpnFail.
                clientsettings.LastBdpnFail = DateTime.Now;
                pelranix.Logs.AddToProgrammerLog("private void UpdateArchivesMethod(Dictionary<int, string> files)");
                pelranix.Logs.AddToExceptionLog(ex);
            }
            finally
            {
                BdpnUpdateIsRunning = false;
            }
        }

        #region Работа с денегами
        //Работа с банкнотами

        /// <summary>
        /// actionInt вместо EventHandler
        /// </summary>
        public event Action<int> onEscrow;

        /// <summary>
        /// Сумма последнего привнесенного платежа
        /// </summary>
        internal decimal LastPaymentSumm { get; set; }

        /// <summary>
        /// Общее количество отсканированных купюр
        /// </summary>
        private int RecognizeTotalCountCall { get; set; }

        /// <summary>
        /// Количество удачно отсканированных купюр
        /// </summary>
        private int RecognizeSuccessCountCall { get; set; }

        //функции общего назначения

        /// <summary>
        /// Контекст максимального суммы платежа
        /// </summary>
        internal ClientServer.FiscalContext FiscalPaymentRequisites { get; set; }

        /// <summary>
        /// Чек на печать фискального платежа
        /// </summary>
        internal String CurrentNonFiscalCheckText { get; set; }

        /// <summary>
        /// Сумма текущего фискального платежа
        /// </summary>
        internal decimal CurrentFiscalPaymentSum { get; set; }

        /// <summary>
        /// Транзакция текущего фискального платежа
        /// </summary>
        internal long CurrentFiscalTransaction { get; set; }

        #endregion

        #region Текущий платеж
        //Переменные текущего платежа
        
        /// <summary>
        /// Сдача по текущему платежу
        /// </summary>
        internal PaymentSurrender currentSurrender { get; set; }
        /// <summary>
        /// Текущая сумма платежа
        /// </summary>
        internal int CurrentPaymentSum
        {
            get
            {
                return _CurrentPaymentSum;
            }
            set
            {
                _CurrentPaymentSum = value;
            }
        }
        /// <summary>
        /// Текущая сумма платежа монеты
        /// </summary>
        internal int CurrentPaymentSumCoin
        {
            get
            {
                return _CurrentPaymentSumCoin;
            }
            set
            {
                _CurrentPaymentSumCoin = value;
            }
        }
        /// <summary>
        /// Идентификатор провайдера текущего платежа
        /// </summary>
        internal String CurrentServiceId
        {
            get
            {
                return _CurrentServiceId;
            }
            set
            {
                _CurrentServiceId = value;
            }
        }
        /// <summary>
        /// Номер счета направления платежа
        /// </summary>
        internal String CurrentAccountNumber 
        {
            get
            {
                // A 14-character value with '(' at index 0 and ')' at index 4 is returned with
                // parentheses and dashes removed. For example "(912)345-67-89" gives "9123456789".
                // Any other value is returned unchanged.
                string ret = _CurrentAccountNumber;
                if (!string.IsNullOrEmpty(ret) && ret.Length == 14 && ret[0] == '(' && ret[4] == ')')
                {// тел. кошельки подогнать под формат платежей 
                    return ret.Replace("(", string.Empty).Replace(")", string.Empty).Replace("-", string.Empty);
                }

                return ret;
            }
            set
            {
                _CurrentAccountNumber = value;
            }
        }

        /// <summary>
        /// Объект регистрации купюр текущего платежа
        /// </summary>
        internal EncashmentDAL EncashmentDal { get; set; }
        /// <summary>
        /// Объект регистрации монет текущего платежа
        /// </summary>
        internal windows.EncashmentsCoin.EncashmentCoinDAL EncashmentCoinDal { get; set; }

        /// <summary>
        /// Объект диспенсировния купюр
        /// </summary>
        internal FillUpMoneyDAL MoneyDispenseDAL { get; set; }

        private bool CurrentPaymentIsReady
        {
            get
            {
                // A payment is ready when it has a service id, an account number and a non-zero
                // sum. Services 4996 and 4998 are ready with a zero sum. Since && binds tighter
                // than ||, the zero-sum test applies only to other ids.
                if (string.IsNullOrEmpty(CurrentServiceId) || CurrentPaymentSum == 0 && (CurrentServiceId != "4996" && CurrentServiceId != "4998") || string.IsNullOrEmpty(CurrentAccountNumber))
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Текущий принимаемый пользователь
        /// </summary>
        internal LorraRelUser CurrentLorraRelUser { get; set; }
        #endregion

        #region Функции общего назначения
        
        /// <summary>
        /// Очищает текущий платеж
        /// </summary>
        internal void ClearCurrentPayment()
        {
            // Resets the fields that CurrentPaymentIsReady checks, plus the coin part. Surrender
            // and fiscal data are cleared by their own methods.
            CurrentServiceId = String.Empty;
            CurrentPaymentSum = 0;
            CurrentPaymentSumCoin = 0;
            CurrentAccountNumber = String.Empty;
        }

        internal void ClearCurrentFiscalPayment()
        {
            FiscalPaymentRequisites = null;
            CurrentNonFiscalCheckText = String.Empty;
            CurrentFiscalPaymentSum = 0;
            CurrentFiscalTransaction = 0;
        }

        /// <summary>
        /// Очищает устанавливаемую сдачу
        /// </summary>
        internal void ClearSurrender()
        {
            currentSurrender = null;
        }

        /// <summary>
        /// Назначает устанавливаемую сдачу согласно из интервала
        /// </summary>
        /// <param name="service_id">Идентификатор провайдера</param>
        /// <param name="sum_from">Мин. сумма сдачи</param>
        /// <param name="sum_to">Макс. сумма сдачи</param>
        internal void SetCurrentSurrender(String service_id,decimal sum_from,decimal sum_to)
        {
            ProviderItem provider = null;
            try
            {
                // A lookup that throws is treated the same as a provider that was not found.
                provider = UIDataLayerManager.GetProviderByServiceId(service_id);
            }
            catch { }
            // Without a provider, the surrender uses a fixed default provider label.
            String prov_name = provider != null ? provider.Label : "АО \"Телесеть\"";

            currentSurrender = new PaymentSurrender(sum_from,sum_to,service_id,prov_name);
        }
        #endregion

        #region Получение купюр

        /// <summary>
        /// Добавляет купюру/монету в счетчик денег для сбора
        /// </summary>
        /// <param name="value">Номинал купюры/монеты</param>
        /// <param name="isCoin">Признак монеты</param>
        private void AddMoneyToPayment(UInt32 value, bool isCoin)
        {
            try
            {
                // In test-wallet mode the value is only shown as text, and the mode ends after
                // this one note. The sum, encashment, event and log are left unchanged.
                if (!windows.MainWindow.ItsTestWallet)
                {
                    // Money counts only while the current page accepts money and, for bills, while
                    // the repeat filter passes. Otherwise the value is dropped without any log
                    // entry.
                    if (CurrentPageType is IEnterMoney && CheckCorrectCallBack(isCoin))
                    {
                        // Status 70 is added on the first coin of a payment. The InStatus check
                        // prevents adding it again.
                        if(isCoin && !TerminalStatus.InStatus(70))
                            TerminalStatus.AddStatus(70);
                        // Interlocked.Add works on the backing fields so that concurrent readers
                        // see whole values. A coin is added to both the coin sum and the total, so
                        // CurrentPaymentSum already includes coins.
                        if (isCoin) try{ Interlocked.Add(ref _CurrentPaymentSumCoin, (int)value); } catch (Exception) {/*Последний успешный рубеж ;)*/ }
                        try { Interlocked.Add(ref _CurrentPaymentSum, (int)value); }
                        catch (Exception) {/*Последний успешный рубеж ;)*/ }
                        try
                        {
                            if(isCoin) 
                                EncashmentCoinDal.AddMoneyToCurrentEncashment(value);
                            else {
                                EncashmentDal.AddMoneyToCurrentEncashment(value);
                                // Only bills count as successful validator attempts. The record is
                                // made on a pool thread so this callback does not wait for it.
                                new Action(ValidatorEfficiencyFacade.AddToSuccessAttempts).BeginInvoke(null, null);
                            }
                        }
                        catch (Exception) {/*Иже может никогда не случиться. Однако подстелить соломку.*/ }

                        // The event fires after the sums and encashment are updated, so handlers
                        // see the new totals.
                        if (onEscrow != null)
                            onEscrow.Invoke((int)value);

                        try
                        {
                            // The stored incomplete payment grows with each note. Payment_Accept
                            // clears it once the payment is written.
                            IncompletePaymentWrapper.AddSummToActivePayment(value);
                        }
                        catch { }

                        if(isCoin)
                            AsyncCall(String.Format("Монетоприемник: принято {0} рублей",value));
                        else
                            AsyncCall(String.Format("Купюроприемник: принято {0} рублей", value));
                    }
                }
                else
                {
                    windows.MainWindow.TestWalletString = value.ToString() + " единиц";
                    windows.MainWindow.ItsTestWallet = false;
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Отсекает повторное срабатывание купюроприемника в течение 600 мс
        /// </summary>
        /// <param name="isCoin">Признак монеты</param>
        private bool CheckCorrectCallBack(bool isCoin)
        {
            // Coins are never filtered.
            if (isCoin)
                return true;

            TimeSpan ts = DateTime.Now.Subtract(AddPaymentToSummLastTime);
            // A negative span means the clock moved back. The stamp is reset and the bill is
            // counted.
            if (ts < TimeSpan.Zero)
            {
                AddPaymentToSummLastTime = DateTime.Now;
                return true;
            }
            // A bill within 600 ms of the last counted one is rejected and does not move the
            // stamp. For example, bills at 0, 400 and 700 ms count the first and the third.
            if (ts.TotalMilliseconds < 600)
                return false;

            AddPaymentToSummLastTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// Проверка возможна ли обработка такой купюры
        /// </summary>
        /// <param name="value">Купюра</param>
        private bool CheckForAccept(uint value)
        {
            try
            {
                // In test-wallet mode every bill is accepted without the checks below.
                if (!windows.MainWindow.ItsTestWallet)
                {
                    if (!CheckNominal(value))
                        return false;

                    if (!(CurrentPageType is IEnterMoney))
                        return false;

                    //check provider limits
                    try
                    {
                        // If LastItem is not a ProviderItem, the cast throws and the provider
                        // limit is skipped. For example, a sum of 900, a bill of 500 and a maximum
                        // of 1000 give a rejection.
                        ProviderItem ProviderOfCurrentPayment = (ProviderItem)LastItem;
                        if (_CurrentPaymentSum + value > ProviderOfCurrentPayment.MaxPaymentSumm)
                        {
                            return false;
                        }
                    }
                    catch { }

                    //terminal limits
                    try
                    {
                        // A terminal maximum of 0 means no terminal limit applies.
                        if (clientsettings.MaxTerminalPaymentSumm != 0
                            && _CurrentPaymentSum + value > clientsettings.MaxTerminalPaymentSumm)
                        {
                            return false;
                        }
                    }
                    catch { }
                }
            }
            catch (Exception) { }
            // An exception outside the inner try blocks also falls through here, so the bill is
            // accepted.
            return true;
        }
        #endregion


        #region Прием платежа

        /// <summary>
        /// Комиссии терминала (config\commission.xml)
        /// </summary>
        internal Comissions.Commission Commission
        {
            get { return commission; }
        }

        /// <summary>
        /// Проверка номинала купюры по разрешенным для приема (настройки валидатора с сервера).
        /// Пока настройки не получены, принимаются все купюры.
        /// </summary>
        /// <param name="value">Номинал купюры</param>
        private bool CheckNominal(uint value)
        {
            // Until validator settings arrive from the server, every denomination is allowed.
            if (!clientsettings.ValidatorSettingsIsSet)
                return true;

            pelranix.Settings.ValidatorSettings vs = new pelranix.Settings.ValidatorSettingsManager().Instance;
            // Each denomination maps to its own flag, and the flag numbers do not follow the order
            // of the values (200 uses Nominal8, 2000 uses Nominal9). Denominations not listed here
            // are accepted.
            switch (value)
            {
                case 10: return vs.Nominal1;
                case 50: return vs.Nominal2;
                case 100: return vs.Nominal3;
                case 200: return vs.Nominal8;
                case 500: return vs.Nominal4;
                case 1000: return vs.Nominal5;
                case 2000: return vs.Nominal9;
                case 5000: return vs.Nominal6;
                default: return true;
            }
        }

        /// <summary>
        /// Включает купюроприемник и его поток опроса
        /// </summary>
        internal void ActivateValidator()
        {
            try
            {
                if (Wallet != null)
                {
                    // The empty-stacker poll of the offer pages uses the same port, so it is
                    // stopped first.
                    KillCCNETCycle(true);
                    Wallet.MustStop = false;
                    if (Wallet.Activate())
                    {
                        // A polling thread is started only if none is alive, so repeated
                        // activation does not run WorkCycle twice. It is a background thread, so
                        // it does not keep the process alive.
                        if (WalletThread == null || !WalletThread.IsAlive)
                        {
                            WalletThread = new Thread(new ThreadStart(Wallet.WorkCycle));
                            WalletThread.IsBackground = true;
                            WalletThread.Start();
                        }
                    }
                    else
                    {
                        Logs.AddMessageToLog("Купюроприемник: ошибка активации");
                        // A failed activation resets the device and starts no polling thread.
                        Wallet.Reset();
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("internal void ActivateValidator()");
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// Нажатие кнопки на странице приема денег засчитывается, только если купюроприемник не
        /// занят купюрой (иначе она не попала бы в сумму платежа). Прием денег останавливают
        /// страницы при уходе с них.
        /// </summary>
        internal bool PayButtonClick()
        {
            try
            {
                if (Wallet != null && Wallet.IsBusy)
                {
                    Logs.AddMessageToLog("Нажатие кнопки оплаты во время приема купюры не засчитано");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Записывает платеж с текущими номерами транзакции и чека в платежную базу
        /// </summary>
        internal bool AddPaymentToDB(string service_id, string account_number, decimal amount_from, decimal amount_to, string comment)
        {
            // The payment takes the current Last_transaction and Last_receipt, so callers must
            // call TerminalData.Data.Increment first, as both accept methods here do. "sign" is
            // only an initial value for the Sign field, which the next line replaces.
            ClientServer.SafePayment payment = new ClientServer.SafePayment(TerminalData.Data.Last_transaction, service_id, account_number, amount_from, amount_to,
                TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, "sign", PersonData.Data.Login, "1", comment);
            // The signature is computed from the login, password hash, terminal id and the payment
            // fields already filled in.
            payment.Sign = ClientServer.Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5, PersonData.Data.Terminal_id.ToString(), payment);

            // A failed insert is written to the programmer log and returned as false. No exception
            // is thrown.
            if (PaymentBase.Add_Payment(payment))
            {
                Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                    payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.AmountTo, payment.ServiceID, payment.AccountNumber));
                return true;
            }

            Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.ServiceID, payment.AccountNumber));
            return false;
        }

        /// <summary>
        /// Принятие текущего платежа: сумма к зачислению по комиссии, новые номера транзакции и
        /// чека (TerminalData), запись в платежную базу.
        /// </summary>
        /// <param name="amount_from">Внесенная сумма</param>
        /// <param name="amount_to">Сумма к зачислению</param>
        /// <param name="account_number">Номер (реквизиты) платежа</param>
        /// <param name="service_name">Название провайдера</param>
        /// <returns>true - платеж выиграл в акции "каждый N-й платеж без комиссии"</returns>
        internal bool Payment_Accept(out decimal amount_from, out decimal amount_to, out string account_number, out string service_name)
        {
            bool promotion = false;
            // The current payment fields are read once, so a later change to them does not mix
            // into this payment.
            string service_id = CurrentServiceId;
            amount_from = CurrentPaymentSum;
            amount_to = amount_from;
            // All out values are set before any return, so callers get the sum and number even
            // when the method returns false.
            account_number = CurrentAccountNumber ?? string.Empty;
            service_name = string.Empty;

            try
            {
                ProviderItem provider = UIDataLayerManager.GetProviderByServiceId(service_id);
                if (provider != null)
                    service_name = provider.Label;
            }
            catch { }

            // A payment that is not ready returns false without using a transaction number. The
            // caller cannot tell this case from a normal payment without the promotion.
            if (!CurrentPaymentIsReady)
            {
                Logs.AddToProgrammerLog(string.Format("Payment_Accept: платеж не готов (провайдер {0}, номер {1}, сумма {2})", service_id, account_number, amount_from));
                return false;
            }

            // Commission gets the coin part separately, so coins can be charged differently from
            // bills.
            amount_to = Commission.Get_Amount_To(amount_from, service_id, DateTime.Now, CurrentPaymentSumCoin);

            // The transaction number is advanced before the promotion test, so the test uses the
            // number this payment is stored under. For example, with NPaymentAction 10 and a new
            // Last_transaction of 30, the commission is waived.
            TerminalData.Data.Increment();

            // The promotion applies only when commission actually reduces the amount, so a payment
            // with no commission is not reported as a winner.
            if (amount_to < amount_from && PromotionWaivesCommission(TerminalData.Data.Last_transaction))
            {
                amount_to = amount_from;
                promotion = true;
            }

            AddPaymentToDB(service_id, account_number, amount_from, amount_to, promotion ? "Акция: без комиссии" : string.Empty);

            // The payment is stored, so it is no longer an incomplete one to restore at start.
            IncompletePaymentWrapper.ClearActivePayment();
            return promotion;
        }

        /// <summary>
        /// Платеж без внесения денег (заявка): только запись в платежную базу.
        /// </summary>
        internal void Zero_Payment_Accept(string service_id, string payment_info)
        {
            // The new transaction and receipt numbers are used even for a request with no money. A
            // failed insert becomes an exception for the caller.
            TerminalData.Data.Increment();
            if (!AddPaymentToDB(service_id, payment_info, 0, 0, string.Empty))
                throw new Exception("Заявка не добавлена в платежную базу");
        }

        #endregion

        #region Печать

        /// <summary>
        /// Печать чека на принтере в отдельном потоке. Счетчик чеков растет при запуске печати.
        /// </summary>
        internal void AsyncPrint(string text)
        {
            try
            {
                if (Printer != null)
                {
                    // Printing runs on a pool thread. This method returns before printing ends and
                    // does not see its result.
                    Action<string> del = Printer.Print;
                    del.BeginInvoke(text, null, null);
                    CheckCounterBase.Increment();
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// Печать фискального чека на фискальном регистраторе (чек уже открыт вызывающим)
        /// </summary>
        internal void AsyncFiscalPrint(devices.PrintFiscalCheckParams prm)
        {
            try
            {
                if (FiscalPrinterForMainForm != null)
                {
                    Action<devices.PrintFiscalCheckParams> del = FiscalPrinterForMainForm.Payment;
                    // The caller must already have opened the fiscal check. The Payment call runs
                    // on a pool thread, and its outcome is not seen here.
                    del.BeginInvoke(prm, null, null);
                    CheckCounterBase.Increment();
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// Печать чека с фискальными реквизитами сервера на принтере по шаблону его протокола
        /// </summary>
        internal void AsyncFakeFiscalPrint(string text, ClientServer.FiscalContext context)
        {
            try
            {
                if (CanPrintFakeFiscalChecks)
                {
                    IFakeFiscalPrinter printer = FakeFiscalPrinterForMainForm;
                    // The command bytes are built on the calling thread. An error while building
                    // is logged here, and then nothing is sent or counted.
                    byte[] data = printer.Protocol.CommandBuilder.GetTotalPrintCommand(text, context);
                    Action<byte[]> del = printer.PrintFakeFiscal;
                    del.BeginInvoke(data, null, null);
                    CheckCounterBase.Increment();
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
            }
        }

        #endregion

        #region Запросы к серверу для страниц

        /// <summary>
        /// Определение оператора по номерной емкости
        /// </summary>
        internal bool RecognizeNumber(string number, out string service_id)
        {
            service_id = string.Empty;
            try
            {
                if (Phonenumbers != null)
                    service_id = Phonenumbers.GetId(number);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
            }
            // Every call counts toward the total, including calls where Phonenumbers is null or
            // throws. Only a non-empty id counts as a success.
            RecognizeTotalCountCall++;
            if (string.IsNullOrEmpty(service_id))
                return false;
            RecognizeSuccessCountCall++;
            return true;
        }

        /// <summary>
        /// Определение оператора по базе перенесенных номеров (БДПН)
        /// </summary>
        internal bool RecognizeByBDPN(string number, out string service_id)
        {
            service_id = string.Empty;
            try
            {
                string id;
                // A found but empty id is treated as not found.
                if (BDPN.Instanse.TryToGetId(number, out id) && !string.IsNullOrEmpty(id))
                {
                    service_id = id;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
            }
            return false;
        }

        /// <summary>
        /// Текст комиссии провайдера на текущее время
        /// </summary>
        internal string GetCommissionString(string service_id)
        {
            IList<Comissions.SubProfileItem> rows = Commission.GetSubprofiles(service_id, DateTime.Now);
            if (rows.Count == 0)
                return "Комиссия не взымается";
            // Only the first subprofile's text is shown, even when several amount ranges exist.
            return "Комиссия " + rows[0].Commission();
        }

        /// <summary>
        /// Комиссии провайдера на текущее время по диапазонам сумм
        /// </summary>
        internal IList<Comissions.CommissionTextDescription> GetCommissionDescriptions(string service_id)
        {
            List<Comissions.CommissionTextDescription> result = new List<Comissions.CommissionTextDescription>();
            foreach (Comissions.SubProfileItem row in Commission.GetSubprofiles(service_id, DateTime.Now))
                result.Add(new Comissions.CommissionTextDescription(row.FromAmount, row.ToAmount, row.Commission()));
            // With no subprofiles, a single no-commission entry is returned, so the list is never
            // empty.
            if (result.Count == 0)
                result.Add(new Comissions.CommissionTextDescription("Комиссия не взымается"));
            return result;
        }

        /// <summary>
        /// Фискальные реквизиты платежа с фискального сервера (в FiscalPaymentRequisites)
        /// </summary>
        internal bool GetFiscalPaymentDataOnline(decimal summ, bool needResult)
        {
            try
            {
                // The result is kept in FiscalPaymentRequisites for later printing. It is null
                // after any error.
                FiscalPaymentRequisites = WebService.GetRemoteFiscalPayment(summ, needResult);
                return FiscalPaymentRequisites != null;
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("GetFiscalPaymentDataOnline");
                Logs.AddToExceptionLog(ex);
                FiscalPaymentRequisites = null;
                return false;
            }
        }

        /// <summary>
        /// Данные для дубликата чека (запрос 16.0)
        /// </summary>
        internal Dictionary<int, string> GetCheckDuplicateData(DateTime paymentDate, long? receiptNumber, string phoneNumber)
        {
            try
            {
                // Returns null on error, so callers must handle a null dictionary.
                return WebService.GetCheckDuplicateResult(PersonData.Data.Terminal_id, paymentDate, receiptNumber, phoneNumber, RouterService.EndPointsType.Local);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Номер счета по телефону: онлайн-проверка номера у провайдера возвращает счет в доп. информации
        /// </summary>
        internal string GetBankAccountNumberByPhone(string phone, string service_id)
        {
            try
            {
                string addInfo;
                // An unconfirmed number and an error both give an empty string.
                if (WebService.OnlineCheckNumber(service_id, phone, out addInfo))
                    return addInfo;
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Проверка связи с фискальным сервером: статус 400, пока сервер недоступен
        /// </summary>
        internal void CheckFiscalServerIsWork()
        {
            bool isWork = false;
            try
            {
                isWork = WebService.GetIsWorkFiscalServer();
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("CheckFiscalServerIsWork: " + ex.Message);
            }
            // A check that throws counts as a server that is not working. Status 400 is added only
            // once and is cleared as soon as a check succeeds.
            if (isWork)
                TerminalStatus.ClearStatus(400);
            else if (!TerminalStatus.InStatus(400))
                TerminalStatus.AddStatus(400);
        }

        internal void CheckFiscalServerIsWorkAsync()
        {
            // Runs the check on a pool thread so that the calling page does not wait for the
            // server.
            Action act = CheckFiscalServerIsWork;
            act.BeginInvoke(null, null);
        }

        /// <summary>
        /// Отказ абонента от SMS-рассылки
        /// </summary>
        internal void UserSmsDeny(string phoneNumber)
        {
            // The request runs on a pool thread, and its errors go only to the exception log.
            Action send = () =>
            {
                try
                {
                    WebService.UserSmsDeny(PersonData.Data.Terminal_id, phoneNumber);
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog(ex);
                }
            };
            send.BeginInvoke(null, null);
        }

        /// <summary>
        /// Проверка значения поля мультиформы по модели провайдера
        /// </summary>
        internal bool ValidateMultiformField(MultiForm.Model.ValidationEventArgs args)
        {
            try
            {
                ProviderItem provider = UIDataLayerManager.GetProviderByServiceId(args.ServiceId);
                // A field of an unknown provider is accepted. An exception during validation
                // rejects the field.
                if (provider == null)
                    return true;
                return MultiFormFactory.IsValid(MultiFormFactory.GetModel(provider.VisualizationID), args.FieldName, args.Value);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Ответ сервера на любой запрос: код ошибки попадает в журнал
        /// </summary>
        private void WebService_onServerAnswerReturned(int code)
        {
            // Every non-success code is logged. No code changes any state here.
            if (code != ErrorCodes.Success)
                Logs.AddMessageToLog("Сервер вернул код ошибки " + code);
        }

        #endregion

        #region Промо-акция

        /// <summary>
        /// Автомат страниц промо-акции: внешние события страниц переводят киоск на следующий шаг
        /// </summary>
        internal static PageStateMachine SM { get; private set; }

        /// <summary>
        /// Таймер закрытия углубленной инкассации (сервисного окна оператора), в секундах
        /// </summary>
        internal static CountdownTimer closeDeepIncassationTimer { get; private set; }

        /// <summary>
        /// Результат проверки реквизитов промо-платежа
        /// </summary>
        internal PromoValidator Validator { get; private set; }

        /// <summary>
        /// Подсказка клиенту после успешной проверки реквизитов
        /// </summary>
        internal PromoTicket Ticket { get; private set; }

        private void InitPromotion()
        {
            // Must run before SM, the timer, Validator or Ticket are used. SM and the timer are
            // static, so each call replaces them and attaches new handlers.
            SM = new PageStateMachine();
            SM.onExternalEvent += SM_onExternalEvent;
            closeDeepIncassationTimer = new CountdownTimer();
            closeDeepIncassationTimer.onElapsed += CloseDeepIncassation;
            Validator = new PromoValidator();
            Ticket = new PromoTicket();
        }

        /// <summary>
        /// Пора закрыть сервисное окно оператора
        /// </summary>
        private void CloseDeepIncassation()
        {
            // The timer fires on a pool thread, so the window close is sent to the UI dispatcher.
            // The window is closed only if it is shown and exists.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (windows.MainWindow.isMainFormShow && windows.MainWindowHelper.mainWindow != null)
                    windows.MainWindowHelper.mainWindow.Close();
            }));
        }

        /// <summary>
        /// События страниц акции. Страницы акции открываются из платежной системы VELRELIN или
        /// Regional (GlobalValues.PaymentSystemIndexPage): "далее" - ввод суммы этой системы,
        /// "инкассация" (назад, таймаут) - внесенные деньги принимаются платежом, без денег -
        /// возврат в систему; "закрыть" - главная страница системы.
        /// </summary>
        private void SM_onExternalEvent(object sender, ExternalEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Which system to return to is decided by the type of the stored page. Any page
                // type not listed counts as VELRELIN.
                bool regional = Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is Regional_Index
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is Regional_Main
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is Regional_EnterNumber
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is Regional_MobileEnterNumber
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is Regional_Validate
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is Regional_PaymentAccept;
                // ExtPayNext opens the system's sum-entry page. ExtInkass with money already
                // inserted opens the accept page. ExtInkass with a zero sum, and any other event,
                // fall through to clear the stored page and open the system's index.
                switch ((SMExternalEventType)e.EventType)
                {
                    case SMExternalEventType.ExtPayNext:
                        CurrentPageType = regional ? (IBaseState)new Regional_EnterSumm(this) : new VELRELIN_EnterSumm(this);
                        return;
                    case SMExternalEventType.ExtInkass:
                        if (CurrentPaymentSum > 0)
                        {
                            CurrentPageType = regional ? (IBaseState)new Regional_PaymentAccept(this) : new VELRELIN_PaymentAccept(this);
                            return;
                        }
                        break;
                }
                Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage = null;
                CurrentPageType = regional ? (IBaseState)Regional_IndexFactory.GetInstance(this) : VELRELIN_IndexFactory.GetInstance(this);
            }));
        }

        /// <summary>
        /// Проверка реквизитов текущего платежа онлайн-запросом; результат - в Validator и на
        /// странице проверки, если она еще открыта
        /// </summary>
        internal void ValidationAsyn()
        {
            // The service, account and current state are captured before the pool thread starts,
            // so later page changes do not alter what is checked.
            string service_id = CurrentServiceId;
            string account_number = CurrentAccountNumber;
            IBaseState state = CurrentPageType;
            // The result is reset to Wait, so until the check finishes GetPaymentAmountPromotion
            // applies commission.
            Validator.Reset();

            Action check = () =>
            {
                ValidationResult result;
                try
                {
                    string addInfo;
                    // Last_transaction + 1 is tested because Payment_Accept advances the number
                    // before its own test. Both tests use the same number as long as no other
                    // payment is accepted in between.
                    if (!WebService.OnlineCheckNumber(service_id, account_number, out addInfo))
                        result = ValidationResult.No;
                    else if (PromotionWaivesCommission(TerminalData.Data.Last_transaction + 1))
                        result = ValidationResult.YesWithoutCommission;
                    else
                        result = ValidationResult.Yes;
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog(ex);
                    result = ValidationResult.Error;
                }
                Validator.SetResult(result);

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    IBasePageType pageType = state as IBasePageType;
                    // The result is shown only if the page that started the check is still current
                    // and shows validation results.
                    Pages.IValidatePage page = pageType != null && CurrentPageType == state ? pageType.Dependency as Pages.IValidatePage : null;
                    if (page == null)
                        return;
                    bool success = result == ValidationResult.Yes || result == ValidationResult.YesWithoutCommission;
                    // On success the ticket message is appended after a line break. A null Message
                    // appends nothing.
                    page.SetResultValidation(success ? result.GetMessage() + Environment.NewLine + Ticket.View.Message : result.GetMessage(), false);
                }));
            };
            check.BeginInvoke(null, null);
        }

        /// <summary>
        /// Сумма к зачислению по текущему платежу с учетом акции
        /// </summary>
        internal decimal GetPaymentAmountPromotion()
        {
            // Only YesWithoutCommission waives commission. Wait, No, Error and Yes all use the
            // normal commission.
            if (Validator.GetNextValidationResult() == ValidationResult.YesWithoutCommission)
                return CurrentPaymentSum;
            return Commission.Get_Amount_To(CurrentPaymentSum, CurrentServiceId, DateTime.Now, CurrentPaymentSumCoin);
        }

        /// <summary>
        /// Акция "каждый N-й платеж без комиссии" (настройка NPaymentAction с сервера)
        /// </summary>
        private bool PromotionWaivesCommission(long transaction_number)
        {
            // NPaymentAction 0 or less turns the promotion off. With 5, transactions 5, 10, 15 and
            // so on are free of commission.
            return clientsettings.NPaymentAction > 0 && transaction_number % clientsettings.NPaymentAction == 0;
        }

        #endregion
    }

    /// <summary>
    /// Результат проверки реквизитов промо-платежа
    /// </summary>
    public enum ValidationResult
    {
        /// <summary>
        /// Wait is the starting value and the value after Reset.
        /// </summary>
        Wait,
        Yes,
        YesWithoutCommission,
        No,
        Error
    }

    public static class ValidationResultExtensions
    {
        /// <summary>
        /// Текст результата для страницы проверки
        /// </summary>
        public static string GetMessage(this ValidationResult result)
        {
            switch (result)
            {
                case ValidationResult.Yes: return "Реквизиты проверены.";
                case ValidationResult.YesWithoutCommission: return "Реквизиты проверены. Поздравляем, Ваш платеж пройдет без комиссии!";
                case ValidationResult.No: return "Получатель не подтвердил реквизиты. Проверьте номер.";
                case ValidationResult.Error: return "Проверить реквизиты сейчас невозможно. Попробуйте позже.";
                // Wait, and any value not listed above, shows the in-progress text.
                default: return "Идет проверка реквизитов...";
            }
        }
    }

    /// <summary>
    /// Последний результат проверки реквизитов (до окончания проверки - ожидание)
    /// </summary>
    internal class PromoValidator
    {
        private ValidationResult result = ValidationResult.Wait;

        public ValidationResult GetNextValidationResult()
        {
            // The lock on the instance makes reads and writes of result from different threads
            // happen one at a time.
            lock (this) return result;
        }

        public void SetResult(ValidationResult value)
        {
            lock (this) result = value;
        }

        public void Reset()
        {
            SetResult(ValidationResult.Wait);
        }
    }

    /// <summary>
    /// Подсказка клиенту (текст представления)
    /// </summary>
    internal class PromoTicket
    {
        public PromoTicket()
        {
            // View is created once. Its Message stays null until set elsewhere.
            View = new TicketView();
        }

        public TicketView View { get; private set; }

        internal class TicketView
        {
            public string Message { get; set; }
        }
    }

    /// <summary>
    /// Автомат страниц: внешние события страниц передаются его подписчику
    /// </summary>
    internal class PageStateMachine
    {
        public event Action<object, ExternalEventArgs> onExternalEvent;

        public void SendExternalEvent(object sender, ExternalEventArgs e)
        {
            // The handler is copied to a local first, so a handler removed on another thread
            // between the null test and the call cannot cause a null call.
            Action<object, ExternalEventArgs> handler = onExternalEvent;
            if (handler != null)
                handler(sender, e);
        }
    }

    /// <summary>
    /// Обратный отсчет в секундах: по достижении нуля - событие onElapsed (один раз на отсчет)
    /// </summary>
    internal class CountdownTimer
    {
        private int remains;
        private readonly Timer timer;

        public event Action onElapsed;

        public CountdownTimer()
        {
            // The timer ticks every second from creation on, even while no countdown is running.
            timer = new Timer(Tick, null, 1000, 1000);
        }

        /// <summary>Осталось секунд; 0 - отсчет не идет</summary>
        public int CurrentTimeRemains
        {
            get { return Interlocked.CompareExchange(ref remains, 0, 0); }
            // Setting a value starts or restarts the countdown, and negative values are clamped to
            // 0.
            set { Interlocked.Exchange(ref remains, Math.Max(value, 0)); }
        }

        private void Tick(object state)
        {
            // For example, after a value of 3 is set, the next ticks move it to 2, 1 and 0, and
            // onElapsed fires on the third tick.
            int left = remains;
            while (left > 0)
            {
                // Decrements only if no other thread changed the value since it was read, so a
                // value set during a tick is not overwritten.
                int seen = Interlocked.CompareExchange(ref remains, left - 1, left);
                if (seen == left)
                {
                    // Only the tick that moves the value from 1 to 0 raises the event, so each
                    // countdown fires once. The event runs on the timer's pool thread.
                    if (left == 1 && onElapsed != null)
                        onElapsed();
                    return;
                }
                // The value changed in between, so the loop retries with the value that was seen.
                // A value of 0 ends the loop without firing.
                left = seen;
            }
        }
    }
}
