namespace UpdateSystem
{
    /// <summary>
    /// Представляет файл на сервере.
    /// Используется при скачке обновления с FTP-сервера обновления.
    /// </summary>
    class FTPFile
    {
        private string name;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public FTPFile()
        {
        }

        /// <summary>
        /// Remote file name. It is null until set, since the constructor assigns nothing.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
