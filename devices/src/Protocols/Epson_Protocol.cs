using System;
using System.Linq;
using System.Text;
using pelranix.Fiscal;

namespace devices.Protocols
{
    /// <summary>
    /// Класс для протоколw принтеров Epson
    /// </summary>
    public class Epson_Protocol : IPrinterProtocol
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
        /// <param name="lm"></param>
        public Epson_Protocol(Fiscalization fiscalization, int lm = 0)
        {
            if ((fiscalization != null) && (fiscalization.GetTemplateByName("Epson") != null))
            {
                var lm2 = lm;
                var _builder = new EpsonFakeFiscal_CommandBuilder(this, fiscalization) {LeftMarging = lm2};
                m_CommandBuilder = _builder;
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
            var b = new byte[] { 0x1B, 0x40 };
            return b;
        }
        /// <summary>
        /// Получить байт команду на выбор памяти знакогенератора, используемой для вывода знаков с кодами больше 128
        /// </summary>
        /// <returns></returns>
        public byte[] SetLangCommand()
        {
            var b = new byte[] { 0x1B, 0x74, 0x11 };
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
            var b = new byte[] { 0x1B, 0x26, (byte)byteHeight, CHAR, CHAR, (byte)width};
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
            var b_ = new byte[] { 0x1B, 0x25, (byte)(b ? 1 : 0) };
            return b_;
        }
        /// <summary>
        /// Получить байт команду для выбера CPI печатающего шрифта
        /// </summary>
        /// <param name="fontType">Номер печатающего шрифта</param>
        /// <returns></returns>
        public byte[] CpiModeCommand(PrinterFontType fontType)
        {
            return new byte[0];
        }
        /// <summary>
        /// Установка печатающих шрифтов
        /// </summary>
        /// <param name="fontType">Номер печатающего шрифта</param>
        /// <returns></returns>
        public byte[] SetCharacterFontCommand(PrinterFontType fontType)
        {
            return new byte[0];
        }
        /// <summary>
        /// Получить байт команду для устанавки режимов печати
        /// </summary>
        /// <param name="FontAttrs">Атрибуты шрифта</param>
        /// <param name="fontType">Номер печатающего шрифта</param>
        /// <returns></returns>
        public byte[] SetPrintModeCommand(PrinterFontType fontType, byte FontAttrs)
        {
            byte b = 0;
            if (fontType == PrinterFontType.First)
                b = 0x01;
            b |= FontAttrs;
            var b_ = new byte[] { 0x1B, 0x21, b };
            return b_;
        }
        /// <summary>
        /// Получить байт команду для разрешения печати строки в реверсивном видео.
        /// </summary>
        /// <param name="b">Включить/Выключить</param>
        /// <returns></returns>
        public byte[] EnableReverseCommand(bool b)
        {
            var b_ = new byte[0];
            return b_;
        }
        /// <summary>
        /// Получить байт команду для проматывания презентера на заданное кол-во линий.
        /// </summary>
        /// <param name="LinesToFeed">Кол-во линий</param>
        /// <returns></returns>
        public byte[] PrintAndFeedCommand(int LinesToFeed)
        {
            var b = new byte[] { 0x1D, 0x56, 0x42, 0x20 };
            return b;
        }
        /// <summary>
        /// Подготовить бинарную последовательность для загрузки символа в знакогенератор принтера.
        /// </summary>
        /// <param name="sc">Специальный символ</param>
        /// <param name="width">Кол-во столбцов</param>
        /// <param name="leftOffset">Левое смещение маски символа</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">Входной параметр методя не может быть null</exception>
        /// <exception cref="ArgumentException">Входной параметр не корректен</exception>
        public byte[] PrepareCharMask(SpecialChar sc, int width, int leftOffset = 0)
        {
            var b = new byte[0];
            if (sc == null)
            {
                b = null;
                throw new ArgumentNullException("Параметр sc не может быть = null");
            }
            if ((width != 12) && (width != 9))
            {
                b = null;
                throw new ArgumentException("Некорректное значение параметра width");
            }

            var arr = sc.Value.Split(new[] { "\n", " " }, StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length != 24)
            {
                b = null;
                throw new ArgumentException("Маска символа обязательно должна содержать 24 строк");
            }

            var value = string.Empty;
            var bb = (byte)0x00;
            var h1 = 0;
            var h2 = 0;

            for (var j = 0; j < width; j++) // символы
            {
                for (var hb = 0; hb < 3; hb++)
                {
                    h1 = hb * 8;
                    h2 = (hb + 1) * 8;
                    for (var i = h1; i < h2; i++) // строки
                    {
                        bb <<= 1;
                        if (arr[i][j] == '1')
                            bb |= 1;
                    }
                    b = b.Concat(new[] { bb }).ToArray();
                }

            }

            return b;
        }
        /// <summary>
        /// Команда полной обрезки
        /// </summary>
        /// <returns></returns>
        public byte[] TotalCutCommand()
        {
            return new byte[] {0x0A, 0x1D, 0x56, 0x42, 0x20 };
        }
        /// <summary>
        /// Протянуть и выдать чек
        /// </summary>
        /// <returns></returns>
        public byte[] EjectCheckCommand()
        {
            return new byte[0];
        }
        /// <summary>
        /// Втянуть чек
        /// </summary>
        /// <returns></returns>
        public byte[] RetractCheckCommand()
        {
            return new byte[0];
        }
    }
}
