using System;
using System.Linq;
using System.Text;
using pelranix.Fiscal;

namespace devices.Protocols
{
    /// <summary>
    /// Класс протокола принтеров Star TSP200(100)/700
    /// </summary>
    public class StarTsp_Protocol: IPrinterProtocol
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
        public StarTsp_Protocol(Fiscalization fiscalization)
        {
            if ((fiscalization != null) && (fiscalization.GetTemplateByName("Star") != null))
            {
                m_CommandBuilder = new StarFakeFiscal_CommandBuilder(this, fiscalization);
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
            var b = new byte[] {0x1B, (byte) '@'};
            return b;
        }

        /// <summary>
        /// Получить байт команду на выбор памяти знакогенератора, используемой для вывода знаков с кодами больше 128
        /// </summary>
        /// <returns></returns>
        public byte[] SetLangCommand()
        {
            var b = new byte[] {0x1B, 0x1D, 0x74, 0x0A};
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
            var b = new byte[] {0x1B, 0x26, 0x01, 0x01, 0x00};
            b[4] = CHAR;
            return b;
        }

        /// <summary>
        /// Получить байт команду для выравнивание строки в определенное положение.
        /// </summary>
        /// <param name="justify">Вырaвнивание</param>
        /// <returns></returns>
        public byte[] JustifyCommand(PrintJustify justify)
        {
            var b = new byte[] { 0x1B, 0x1D, 0x61, 0x00 };
            b[3] = (byte) justify;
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
            return new byte[] { 0x1B, 0x30 };
        }

        /// <summary>
        /// Получить байт команду для разрешения режима загрузки и выбора знаков в знакогенератор.
        /// </summary>
        /// <param name="b">Включить/Выключить</param>
        /// <returns></returns>
        public byte[] EnableCustomCharCommand(bool b)
        {
            return new byte[] {0x1B, 0x25, (byte) (b ? 1 : 0)};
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
            var b = new byte[] { 27, 105, 48, 48 };

            if ((FontAttrs & 0x20) > 0)
                b[3] = 0x31;

            if ((FontAttrs & 0x10) > 0)
                b[2] = 0x31;

            if ((FontAttrs & 0x08) > 0)
                b = (b.Concat(new byte[] { 27, 69 })).ToArray();
            else
                b = (b.Concat(new byte[] { 27, 70 })).ToArray();

            if ((FontAttrs & 0x80) > 0)
                b = b.Concat(new byte[] {0x1B, 0x2D, 0x01}).ToArray();
            else
                b = b.Concat(new byte[] {0x1B, 0x2D, 0x00}).ToArray();

            return b;
        }

        /// <summary>
        /// Получить байт команду для разрешения печати строки в реверсивном видео.
        /// </summary>
        /// <param name="b">Включить/Выключить</param>
        /// <returns></returns>
        public byte[] EnableReverseCommand(bool b)
        {
            return new byte[0];
        }

        /// <summary>
        /// Получить байт команду для проматывания презентера на заданное кол-во линий.
        /// </summary>
        /// <param name="LinesToFeed">Кол-во линий</param>
        /// <returns></returns>
        public byte[] PrintAndFeedCommand(int LinesToFeed)
        {
            return new byte[] { 13, 10, 13, 10, 13, 10, 13, 10, 13, 10 };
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

            if (width != 16)
            {
                b = null;
                throw new ArgumentException("Некорректное значение параметра width");
            }

            var arr = sc.Value.Split(new[] { "\n", " " }, StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length != 24)
            {
                b = null;
                throw new ArgumentException("Маска символа обязательно должна содержать 24 строки");
            }

            var len = arr.Length;
            var value = string.Empty;
            byte br , bl;
            for (var i = 0; i < len; i++) // строки
            {
                var bbr = 0x00;
                bl = (byte)bbr;
                br = (byte)bbr;
                for (var j = 0; j < 8; j++) // символы
                {
                    br <<= 1;
                    bl <<= 1;
                    if (arr[i][j] == '1')
                        br |= 1;
                    if (arr[i][j+8] == '1')
                        bl |= 1;
                }
                b = b.Concat(new[] {br, bl}).ToArray();
            }

            

            return b;
        }

        /// <summary>
        /// Команда полной обрезки
        /// </summary>
        /// <returns></returns>
        public byte[] TotalCutCommand()
        {
            return new byte[] { 27, 100, 50 };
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
