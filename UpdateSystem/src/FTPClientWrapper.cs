/*
 * Wraps an FTPConnection so that each failure is raised as an FTPException with a numeric code
 * from that class's table. The code is chosen by searching the library's exception message for
 * known text such as "550" or "530". The constructor only stores settings, and nothing is
 * contacted until OpenActive or OpenPassive succeeds and sets the opened flag. ChangeDirectory,
 * SendFile and GetFile check that flag first. The hello and goodbye methods send plain command
 * text and ignore errors, and Dispose closes the connection.
 */
using System;
using System.Linq;
using ClientServer;

namespace UpdateSystem
{
    public class FTPClientWrapper : IDisposable
    {
        private FTPConnection ftpClient;
        private string remoteHost;
        private string name;
        private string password;
        private int port;
        /// <summary>
        /// Set to true only after a successful open. Nothing in this class sets it back to false,
        /// Dispose included, so it records that a connection was made once, not that it is still
        /// live.
        /// </summary>
        protected bool _wasOpened;

        /// <summary>
        /// Конструктор
        /// </summary>
        public FTPClientWrapper(string _remoteHost, string _name, string _password) : this(_remoteHost, 21, _name, _password) { }
        /// <summary>
        /// Конструктор
        /// </summary>
        public FTPClientWrapper(string _remoteHost, int _port, string _name, string _password)
        {
            this.remoteHost = _remoteHost;
            this.port = _port;
            this.name = _name;
            this.password = _password;
            this.ftpClient = new FTPConnection();
        }

        /// <summary>
        /// Подключиться в пассивном режиме.
        /// </summary>
        public virtual void Open()
        {
            // Open always picks passive mode; OpenActive is the only way to connect in active
            // mode.
            this.OpenPassive();
        }
        /// <summary>
        /// Выбрать активный режим подключения.
        /// </summary>
        public virtual void OpenActive()
        {
            try
            {
                ftpClient.Open(this.remoteHost, this.port, this.name, this.password, FTPMode.Active);
                _wasOpened = true;
            }
            catch (Exception e)
            {
                // The message text decides the code: failure to reach the host gives 5, a 530
                // reply (login refused) gives 6, and anything else gives 7. The original exception
                // is not attached.
                if (e.Message.Contains("Couldn't connect to remote server"))
                    throw new FTPException(5);
                else if (e.Message.Contains("530"))
                    throw new FTPException(6);
                else
                    throw new FTPException(7);
            }
        }

        /// <summary>
        /// Выбрать пассивный режим подключения.
        /// </summary>
        public virtual void OpenPassive()
        {
            try
            {
                ftpClient.Open(this.remoteHost, this.port, this.name, this.password, FTPMode.Passive);
                _wasOpened = true;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Couldn't connect to remote server"))
                    throw new FTPException(5);
                else if (e.Message.Contains("530"))
                    throw new FTPException(6);
                else
                    throw new FTPException(7);
            }
        }

        /// <summary>
        /// Перейти в новую директорию.
        /// </summary>
        /// <param name="newDir">Новая директория.</param>
        public virtual void ChangeDirectory(string newDir)
        {
            try
            {
                if (!this._wasOpened)
                    throw new FTPException(1);
                ftpClient.SetCurrentDirectory(newDir);
            }
            catch (FTPException)
            {
                // The code-1 exception from the opened check is rethrown unchanged here, so the
                // general handler below cannot remap it to code 3.
                throw;
            }
            catch (Exception e)
            {
                // A 550 reply means the directory does not exist (code 2), "Unable to read data"
                // means the link is lost (code 4), and other failures become code 3.
                if (e.Message.Contains("550"))
                    throw new FTPException(2);
                else if (e.Message.Contains("Unable to read data"))
                    throw new FTPException(4);
                else
                    throw new FTPException(3);
            }
        }

        /// <summary>
        /// Отправить на сервер файл.
        /// </summary>
        /// <param name="local">Полное имя локального файла.</param>
        /// <param name="remote">Полное имя файла на сервере.</param>
        public virtual void SendFile(string local, string remote)
        {
            try
            {
                if (!this._wasOpened)
                    throw new FTPException(1);
                // Binary transfer sends bytes unchanged, with no line-ending conversion.
                ftpClient.SendFile(local, remote, FTPFileTransferType.Binary);
            }
            catch (Exception e)
            {
                // Only a 550 reply is told apart (code 2); every other failure becomes code 10.
                if (e.Message.Contains("550"))
                    throw new FTPException(2);
                else
                    throw new FTPException(10);
            }
        }

        /// <summary>
        /// Загрузить файл с сервера.
        /// </summary>
        /// <param name="remote">Полное имя файла на сервере.</param>
        /// <param name="local">Полное имя локального файла.</param>
        public virtual void GetFile(string remote, string local)
        {
            try
            {
                if (!this._wasOpened)
                    throw new FTPException(1);
                ftpClient.GetFile(remote, local, FTPFileTransferType.Binary);
            }
            catch (Exception e)
            {
                // The lost-link text is tested before 550, so a message containing both gives code
                // 4. A 550 alone gives 8 (file missing) and anything else gives 9.
                if (e.Message.Contains("Unable to read data"))
                    throw new FTPException(4);
                else if (e.Message.Contains("550"))
                    throw new FTPException(8);
                else
                    throw new FTPException(9);
            }
        }

        /// <summary>
        /// Отправить серверу сообщение "здаравствуйте".
        /// </summary>
        public virtual void SayHello(long id)
        {
            try
            {
                // Sends the text as a raw command with the id appended, so id 42 gives "Hello,
                // it's terminal 42". The opened flag is not checked, and the empty catch discards
                // every error, so the call does not throw.
                ftpClient.SendCommand("Hello, it's terminal " + id.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Отправить серверу сообщение "Прощайте".
        /// </summary>
        public virtual void SayGoodbuy(long id)
        {
            try
            {
                ftpClient.SendCommand("Goodbuy, it's terminal " + id.ToString());
            }
            catch
            {
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Errors from Close are swallowed, so Dispose does not throw, and the opened flag keeps
        /// its value.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.ftpClient != null)
            {
                try
                {
                    this.ftpClient.Close();
                }
                catch { }
            }
        }

        #endregion

        public string Host
        {
            get { return this.remoteHost; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public string Password
        {
            get { return this.password; }
        }

        public int Port
        {
            get { return this.port; }
        }

        /// <summary>
        /// Свойство определяет произошло ли подключение к FTP-серверу.
        /// </summary>
        public virtual bool WasOpened
        {
            get { return this._wasOpened; }
        }
    }
}
