/*
 * Downloads a list of archive files over FTP into the current working directory, then extracts
 * each one and deletes it. A static flag stops overlapping runs, and the finally block clears it
 * on every exit. Any exception, such as a download timeout or a bad port setting, is swallowed and
 * the method returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UpdateSystem;

namespace WinClient.UI.Helpers
{
    public static class DownloadBdpn
    {
        /// <summary>
        /// Returns false for a null list or a run that fails or overruns. An empty list returns
        /// true with nothing downloaded.
        /// </summary>
        public static bool DownloadBdpnFromFTP(string directory, List<string> files)
        {
            // A call made while an earlier one is still running returns false without doing
            // anything.
            if(BdpnUpdateIsRunning)
            {
                return false;
            }

            BdpnUpdateIsRunning = true;
            try
            {
                if(files != null)
                {
                    int timeout = 10;
                    DateTime startTime = DateTime.Now;
                    bool resultSuccess = true;
                    foreach (string file in files)
                    {
                        // The 10-minute budget is checked only before each file starts. A file
                        // begun at minute 9 can still wait its own 10 minutes, so a run can last
                        // about 20 minutes.
                        if (DateTime.Now.Subtract(startTime) > TimeSpan.FromMinutes(timeout))
                        {
                            resultSuccess = false;
                            break;
                        }

                        string userName = "<FTP_USER>";
                        string userPassord = "<FTP_PASSWORD>";
                        string ftpfileDir = "BDPN";
                        // Address and port come from settings with fallbacks. A non-numeric port
                        // setting makes int.Parse throw, which ends in the catch and returns
                        // false.
                        string ftpServerDomain = WinClient.WebServices.ServerEndpoint.Setting("BdpnFtpAddress") ?? "203.0.113.10";
                        int ftpServerPort = int.Parse(WinClient.WebServices.ServerEndpoint.Setting("BdpnFtpPort") ?? "21");

                        bool result = false;

                        // Each file gets its own connection, which is disposed after that file.
                        using (FTPClientWrapper clientWrapper = new FTPClientWrapper(ftpServerDomain, ftpServerPort, userName, userPassord))
                        {
                            clientWrapper.Open();

                            clientWrapper.ChangeDirectory(ftpfileDir);

                            Action<string, string> getDelegate = clientWrapper.GetFile;

                            //separate thread because of GetFile() don't have Timeout
                            IAsyncResult ar = getDelegate.BeginInvoke(file, ArchiveDirectory + file, null, null);
                            // A wait longer than 10 minutes throws, and the catch below turns that
                            // into false. EndInvoke rethrows any exception raised inside GetFile.
                            if (!ar.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(10), false))
                            {
                                throw new FTPException((byte)FTPException.ErrorCerors.CantDoOperation);
                            }
                            getDelegate.EndInvoke(ar);
                            result = true;
                        }

                        if(!result)
                        {
                            resultSuccess = false;
                            break;
                        }
                    }
                    
                    if(resultSuccess)
                    {
                        // Extraction runs only after every download finished. An archive whose
                        // Extract returns false stays on disk, and the method still returns true.
                        foreach (string file in files)
                        {
                            if (ZipWrapper.Extract(ArchiveDirectory + file))
                            {
                                // Удаляем архив за собой, чтобы не путать пользователя и
                                // не занимать лишний диск
                                try
                                {
                                    System.IO.File.Delete(ArchiveDirectory + file);
                                }
                                catch
                                {
                                    //do nithing
                                }

                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception)
            { 
            }
            //always do
            finally
            {
                // Clears the flag on every exit path, including the return true above.
                BdpnUpdateIsRunning = false;
            }
            return false;
        }

        /// <summary>
        /// Ends with a backslash so that appending a file name forms the local path. The current
        /// directory is read once, when the class is first used.
        /// </summary>
        private static readonly string ArchiveDirectory = System.Environment.CurrentDirectory + "\\";
        private static bool BdpnUpdateIsRunning = false;
    }
}
