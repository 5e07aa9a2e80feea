// Stand-in for the FTP client library the update system was written against (not served by any
// registry): the members FTPClientWrapper calls, handing the work on to FluentFTP. Errors are
// rethrown with the texts and FTP reply codes FTPClientWrapper maps to its FTPException codes.
using System;
using System.IO;
using System.Net.Sockets;
using FluentFTP;
using FluentFTP.Exceptions;

namespace UpdateSystem
{
    public enum FTPMode
    {
        Active,
        Passive
    }

    public enum FTPFileTransferType
    {
        Binary
    }

    public class FTPConnection
    {
        private FtpClient client;

        public void Open(string host, int port, string user, string password, FTPMode mode)
        {
            client = new FtpClient(host, user, password, port);
            client.Config.DataConnectionType = mode == FTPMode.Active ? FtpDataConnectionType.PORT : FtpDataConnectionType.PASV;
            Run(() => client.Connect());
        }

        public void SetCurrentDirectory(string dir)
        {
            Run(() => client.SetWorkingDirectory(dir));
        }

        public void SendFile(string local, string remote, FTPFileTransferType type)
        {
            Run(() => Check(client.UploadFile(local, remote, FtpRemoteExists.Overwrite), remote));
        }

        public void GetFile(string remote, string local, FTPFileTransferType type)
        {
            Run(() => Check(client.DownloadFile(local, remote, FtpLocalExists.Overwrite), remote));
        }

        public void SendCommand(string raw)
        {
            Run(() => client.Execute(raw));
        }

        public void Close()
        {
            if (client != null)
                client.Disconnect();
        }

        private static void Check(FtpStatus status, string remote)
        {
            if (status == FtpStatus.Failed)
                throw new Exception("550 " + remote);
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                throw new Exception(Describe(e), e);
            }
        }

        private static string Describe(Exception e)
        {
            for (Exception x = e; x != null; x = x.InnerException)
            {
                if (x is FtpCommandException)
                    return ((FtpCommandException)x).CompletionCode + " " + x.Message;
                if (x is SocketException || x is TimeoutException)
                    return "Couldn't connect to remote server: " + x.Message;
                if (x is IOException)
                    return "Unable to read data: " + x.Message;
            }
            return e.Message;
        }
    }
}
