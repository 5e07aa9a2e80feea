/*
 * Two exception types carry a numeric code instead of message text. Each class keeps a static
 * table, filled once by its static constructor, that maps codes to Russian messages, and its
 * Message property looks the code up there. UpdateException covers update steps (codes 1 to 22)
 * and FTPException covers FTP operations (codes 1 to 11). Enums name some of the codes, and
 * constructors taking them cast them to int. ExtData holds optional extra text, and only
 * FTPException lets callers set it after construction.
 */
using System;
using System.Collections.Generic;

namespace UpdateSystem
{
    /// <summary>
    /// Исключение, выброшенное при обновлении.
    /// </summary>
    public sealed class UpdateException : Exception
    {
        /// <summary>
        /// Shared by all instances; codes 1 to 22 each map to one message.
        /// </summary>
        private static Dictionary<int, string> codes;
        private int _code;
        private string _extData;

        /// <summary>
        /// Declared without override, so this hides Exception.Message. A caller holding the object
        /// as UpdateException gets the table text, while one holding it as Exception gets the base
        /// message. A code absent from the table, such as new UpdateException(23), makes this
        /// getter throw KeyNotFoundException.
        /// </summary>
        public string Message
        {
            get { return codes[_code]; }
        }
        /// <summary>
        /// Код исключения.
        /// </summary>
        public int Code
        {
            get { return _code; }
        }
        /// <summary>
        /// Дополнительная информация к исключению.
        /// </summary>
        public string ExtData
        {
            get { return _extData; }
        }

        static UpdateException()
        {
            codes = new Dictionary<int, string>();
            codes.Add(1, "Не удалось получить параметры для обновления.");
            codes.Add(2, "Ошибка при получении параметров для обновления.");
            codes.Add(3, "Не удалось получить update.xml.zip.");
            codes.Add(4, "Не удалось разархивировать update.xml.zip.");
            codes.Add(5, "update.xml.zip побился при скачке или не является архивом.");
            codes.Add(6, "update.xml.zip не найден на диске.");
            codes.Add(7, "update.xml не найден на диске.");
            codes.Add(8, "Невозможно удалить файл из директории Update.");
            codes.Add(9, "Невозможно создать директорию в директории Update.");
            codes.Add(10, "3 попытки скачать файл завершились неуспешно.");
            codes.Add(11, "Закачены не все файлы!");
            codes.Add(12, "Один или более из закаченных файлов поврежден или не существует!");
            codes.Add(13, "Не удалось сообщить спутнику о необходимости перезагрузки!");
            codes.Add(14, "Cпутник не узнал о необходимости перезагрузки!");
            codes.Add(15, "Ошибка при работе с FTP сервером.");
            codes.Add(16, "Неизвестная ошибка при обновлении.");
            codes.Add(17, "Ошибка при заполнении директории Reserv.");
            codes.Add(18, "Время обновления вышло.");
            codes.Add(19, "Не удалось получить Sattelite.zip");
            codes.Add(20, "Sattelite.zip не найден на диске.");
            codes.Add(21, "Sattelite.zip побился при скачке или не является архивом.");
            codes.Add(22, "Не удалось разархивировать Sattelite.zip.");
        }

        /// <summary>
        /// The base Exception constructor receives no message, and the code is not checked against
        /// the table here.
        /// </summary>
        public UpdateException(int code)
        {
            this._code = code;
        }

        public UpdateException(int code, string ext)
        {
            this._code = code;
            this._extData = ext;
        }

        /// <summary>
        /// Casts the enum value to its number, so ExceptionCodes.CorruptArchive becomes code 5.
        /// </summary>
        public UpdateException(ExceptionCodes code) : this((int)code)
        {
        }

        public UpdateException(ExceptionCodes code, string ext) : this((int)code, ext)
        {
        }

        /// <summary>
        /// Коды исключений обновления по таблице codes.
        /// </summary>
        public enum ExceptionCodes
        {
            /// <summary>
            /// Values are keys into codes and cover only 4 to 11; other codes must be passed as
            /// plain ints.
            /// </summary>
            ErrorExtractFile = 4,
            CorruptArchive = 5,
            ArchiveIsNotExist = 6,
            UpdateDirectoryNotFound = 7,
            DeleteUpdateFileError = 8,
            UpdateFilesCopyError = 9,
            ErrorDownloadUpdateFile = 10,
            UpdateFilesLengthError = 11
        }
    }

    /// <summary>
    /// Исключение, выброшенное при работе с FTP сервером.
    /// </summary>
    public sealed class FTPException : Exception
    {
        /// <summary>
        /// Keys 1 to 11, with the same lookup and hiding rules as UpdateException.
        /// </summary>
        private static Dictionary<int, string> codes;
        private int _code;
        private string _extData;

        public string Message
        {
            get { return codes[_code]; }
        }
        /// <summary>
        /// Код исключения.
        /// </summary>
        public int Code
        {
            get { return _code; }
        }
        /// <summary>
        /// Дополнительная информация к исключению.
        /// </summary>
        public string ExtData
        {
            get { return _extData; }
            // Unlike UpdateException, ExtData is writable here. No FTPException constructor sets
            // it, so it stays null until assigned.
            set { _extData = value; }
        }

        static FTPException()
        {
            codes = new Dictionary<int, string>();
            codes.Add(1, "Соединение с FTP сервером не было произведено.");
            codes.Add(2, "Директория не существует на FTP-сервере.");
            codes.Add(3, "Другая ошибка при смене рабочей директории.");
            codes.Add(4, "Нет связи с FTP-сервером.");
            codes.Add(5, "Невозможно подключиться к удаленному серверу.");
            codes.Add(6, "Логин или пароль некорректны.");
            codes.Add(7, "Ошибка при установлении подключения с FTP-сервером.");
            codes.Add(8, "Запрашиваемый файл не существует на FTP-сервере.");
            codes.Add(9, "Другая ошибка при закачке файла.");
            codes.Add(10, "Другая ошибка при загрузке логов на сервер.");
            codes.Add(11, "Невозможно выполнить операцию на FTP-сервере.");
        }

        /// <summary>
        /// The base constructor receives no message. FTPClientWrapper raises codes 1 to 10 through
        /// this constructor.
        /// </summary>
        public FTPException(int code)
        {
            this._code = code;
        }

        /// <summary>
        /// Коды ошибок FTP по таблице codes.
        /// </summary>
        public enum ErrorCerors : byte
        {
            /// <summary>
            /// Its only member is code 11. No constructor takes this enum, so a value must be cast
            /// to int to build an exception from it.
            /// </summary>
            CantDoOperation = 11
        }

        /// <summary>
        /// Причины исключения по кодам словаря.
        /// </summary>
        public enum Reason
        {
            /// <summary>
            /// Code 4 is the same code FTPClientWrapper raises when a library message contains
            /// "Unable to read data".
            /// </summary>
            UnreachableFTPServer = 4
        }

        public FTPException(Reason reason)
            : this((int)reason)
        {
        }
    }
}
