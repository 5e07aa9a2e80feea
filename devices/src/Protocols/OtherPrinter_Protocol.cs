using System.Text;
using pelranix.Fiscal;

namespace devices.Protocols
{
    /// <summary>
    /// Класс протокола принтеров типа Other и совместимых с ним
    /// </summary>
    public class OtherPrinter_Protocol : IPrinterProtocol
    {
        private Encoding enc = Encoding.GetEncoding(866);
        private IFakeFiscalCommandBuilder m_CommandBuilder;
        private bool m_CanWork;

        /// <summary>
        /// Объект кодировка который будет использован для вывода текста на данный принтер
        /// </summary>
        public Encoding PrinterEncoding
        {
            get { return enc; }
            set { enc = value; }
        }

        /// <summary>
        /// Объект построитель комманд, который опирается на данный протокол
        /// </summary>
        public IFakeFiscalCommandBuilder CommandBuilder
        {
            get { return m_CommandBuilder; }
        }

        /// <summary>
        /// Флаг который показывает возможно ли корректно использовать данный протокол.
        /// </summary>
        public bool CanWork { get { return m_CanWork; } }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="fiscalization"></param>
        public OtherPrinter_Protocol (Fiscalization fiscalization)
        {
            if ((fiscalization != null) && (fiscalization.GetTemplateByName("Other") != null))
            {
                m_CommandBuilder = new OtherFakeFiscal_CommandBuilder(this, fiscalization);
                m_CanWork = true;
            }
            else
                m_CanWork = false;

        }
        /// <summary>
        /// Получить байт команду на инициализацию печатающего устройства
        /// </summary>
        /// <returns></returns>
        public byte[] InitCommand()
        {
            var b = new byte[0];
            return b;
        }
        /// <summary>
        /// Получить байт команду на выбор памяти знакогенератора, используемой для вывода знаков с кодами больше 128
        /// </summary>
        /// <returns></returns>
        public byte[] SetLangCommand()
        {
            var b = new byte[0];
            return b;
        }
        /// <summary>
        /// Получить байт команду для загрузки образа знакоместа в знакогенератор.
        /// </summary>
        /// <param name="CHAR">Код создаваемого знака</param>
        /// <param name="byteHeight">Количество байт в столбце знакоместа</param>
        /// <param name="width">Кол-во столбцов</param>
        /// <returns></returns>
        public byte[] LoadCustomCharCommand(byte CHAR, int byteHeight, int width)
        {
            var b = new byte[0];
            return b;
        }
        /// <summary>
        /// Получить байт команду для выравнивание строки в определенное положение.
        /// </summary>
        /// <param name="justify">Вырaвнивание</param>
        /// <returns></returns>
        public byte[] JustifyCommand(PrintJustify justify)
        {
            var b = new byte[0];
            return b;
        }
        /// <summary>
        /// Получить байт команду для установки величины отступа между строками печати.
        /// SS = 1Bh 30h Sets line spacing at 0.17 mm (1/152 = 1/152"inch).
        /// </summary>
        /// <param name="c">Некорректный параметр(не включен в тело команды)</param>
        /// <returns></returns>
        public byte[] LineSpaceCommand(int c)
        {
            var b = new byte[0];
            return b;
        }
        /// <summary>
        /// Получить байт команду для разрешения режима загрузки и выбора знаков в знакогенератор.
        /// </summary>
        /// <param name="b">Включить/Выключить</param>
        /// <returns></returns>
        public byte[] EnableCustomCharCommand(bool b)
        {
            var bb = new byte[0];
            return bb;
        }
        /// <summary>
        /// Получить байт команду для выбера CPI печатающего шрифта
        /// </summary>
        /// <param name="fontType">Номер печатающего шрифта</param>
        /// <returns></returns>
        public byte[] CpiModeCommand(PrinterFontType fontType)
        {
            var b = new byte[0];
            return b;
        }
        /// <summary>
        /// Установка печатающих шрифтов
        /// </summary>
        /// <param name="fontType">Номер печатающего шрифта</param>
        /// <returns></returns>
        public byte[] SetCharacterFontCommand(PrinterFontType fontType)
        {
            var b = new byte[0];
            return b;
        }
        /// <summary>
        /// Получить байт команду для устанавки режимов печати
        /// </summary>
        /// <param name="FontAttrs">Атрибуты шрифта</param>
        /// <param name="fontType">Номер печатающего шрифта</param>
        /// <returns></returns>
        public byte[] SetPrintModeCommand(PrinterFontType fontType, byte FontAttrs)
        {
            var b = new byte[0];
            return b;
        }
        /// <summary>
        /// Получить байт команду для разрешения печати строки в реверсивном видео.
        /// </summary>
        /// <param name="b">Включить/Выключить</param>
        /// <returns></returns>
        public byte[] EnableReverseCommand(bool b)
        {
            var bb = new byte[0];
            return bb;
        }
        /// <summary>
        /// Получить байт команду для проматывания презентера на заданное кол-во линий.
        /// </summary>
        /// <param name="LinesToFeed">Кол-во линий</param>
        /// <returns></returns>
        public byte[] PrintAndFeedCommand(int LinesToFeed)
        {
            var b = new byte[0];
            return b;
        }
        /// <summary>
        /// Подготовить бинарную последовательность для загрузки символа в знакогенератор принтера.
        /// </summary>
        /// <param name="sc">Специальный символ</param>
        /// <param name="width">Кол-во столбцов</param>
        /// <param name="leftOffset">Левое смещение маски символа</param>
        /// <returns></returns>
        public byte[] PrepareCharMask(SpecialChar sc, int width, int leftOffset = 0)
        {
            var b = new byte[0];
            return b;
        }
        /// <summary>
        /// Команда полной обрезки
        /// </summary>
        /// <returns></returns>
        public byte[] TotalCutCommand()
        {
            var b = new byte[0];
            return b;
        }
        /// <summary>
        /// Протянуть и выдать чек
        /// </summary>
        /// <returns></returns>
        public byte[] EjectCheckCommand()
        {
            var b = new byte[0];
            return b;
        }
        /// <summary>
        /// Втянуть чек
        /// </summary>
        /// <returns></returns>
        public byte[] RetractCheckCommand()
        {
            var b = new byte[0];
            return b;
        }
    }
}
