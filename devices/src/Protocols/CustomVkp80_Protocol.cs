using System;
using System.Collections.Generic;
using System.Text;
using pelranix.Fiscal;

namespace devices.Protocols
{
    /// <summary>
    /// Класс протокола принтеров Custom VKP80 и совместимых с ним (шаблон "Vkp80")
    /// </summary>
    public class CustomVkp80_Protocol : IPrinterProtocol
    {
        private Encoding enc = Encoding.GetEncoding(866);
        private IFakeFiscalCommandBuilder m_CommandBuilder;
        private bool m_CanWork;

        public Encoding PrinterEncoding
        {
            get { return enc; }
            set { enc = value; }
        }

        public IFakeFiscalCommandBuilder CommandBuilder
        {
            get { return m_CommandBuilder; }
        }

        public bool CanWork { get { return m_CanWork; } }

        public CustomVkp80_Protocol(Fiscalization fiscalization)
        {
            if ((fiscalization != null) && (fiscalization.GetTemplateByName("Vkp80") != null))
            {
                m_CommandBuilder = new BaseFakeFiscalCommandBuilder(this, fiscalization);
                m_CanWork = true;
            }
            else
                m_CanWork = false;
        }

        public byte[] InitCommand() { return new byte[] { 0x1B, 0x40 }; }

        /// <summary>
        /// ESC t 17 - русская кодовая таблица (866)
        /// </summary>
        public byte[] SetLangCommand() { return new byte[] { 0x1B, 0x74, 0x11 }; }

        public byte[] LoadCustomCharCommand(byte CHAR, int byteHeight, int width)
        {
            return new byte[] { 0x1B, 0x26, (byte)byteHeight, CHAR, CHAR, (byte)width };
        }

        public byte[] JustifyCommand(PrintJustify justify) { return new byte[] { 0x1B, 0x61, (byte)justify }; }

        /// <summary>
        /// ESC 2 - межстрочный интервал по умолчанию (параметр в команду не входит)
        /// </summary>
        public byte[] LineSpaceCommand(int c) { return new byte[] { 0x1B, 0x32 }; }

        public byte[] EnableCustomCharCommand(bool b) { return new byte[] { 0x1B, 0x25, (byte)(b ? 1 : 0) }; }

        public byte[] CpiModeCommand(PrinterFontType fontType) { return new byte[0]; }

        /// <summary>
        /// ESC M n: шрифт A, B или C
        /// </summary>
        public byte[] SetCharacterFontCommand(PrinterFontType fontType) { return new byte[] { 0x1B, 0x4D, (byte)(fontType - PrinterFontType.First) }; }

        public byte[] SetPrintModeCommand(PrinterFontType fontType, byte FontAttrs)
        {
            return new byte[] { 0x1B, 0x21, (byte)((fontType == PrinterFontType.First ? 0x01 : 0) | FontAttrs) };
        }

        public byte[] EnableReverseCommand(bool b) { return new byte[] { 0x1D, 0x42, (byte)(b ? 1 : 0) }; }

        public byte[] PrintAndFeedCommand(int LinesToFeed) { return new byte[] { 0x1B, 0x64, (byte)LinesToFeed }; }

        /// <summary>
        /// Маска символа: 24 строки из '0'/'1'; по 3 байта (сверху вниз) на столбец, столбцы сдвинуты на leftOffset
        /// </summary>
        public byte[] PrepareCharMask(SpecialChar sc, int width, int leftOffset = 0)
        {
            if (sc == null)
                throw new ArgumentNullException("Параметр sc не может быть = null");
            var arr = sc.Value.Split(new[] { "\n", " " }, StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length != 24)
                throw new ArgumentException("Маска символа обязательно должна содержать 24 строк");

            var b = new List<byte>();
            for (var j = 0; j < width; j++)
                for (var hb = 0; hb < 3; hb++)
                {
                    byte bb = 0;
                    for (var i = hb * 8; i < (hb + 1) * 8; i++)
                    {
                        var col = j - leftOffset;
                        bb = (byte)((bb << 1) | (col >= 0 && col < arr[i].Length && arr[i][col] == '1' ? 1 : 0));
                    }
                    b.Add(bb);
                }
            return b.ToArray();
        }

        /// <summary>
        /// Перевод строки и полная отрезка (ESC i)
        /// </summary>
        public byte[] TotalCutCommand() { return new byte[] { 0x0A, 0x1B, 0x69 }; }

        /// <summary>
        /// GS e 3 7 - выдать чек
        /// </summary>
        public byte[] EjectCheckCommand() { return new byte[] { 0x1D, 0x65, 0x03, 0x07 }; }

        /// <summary>
        /// GS e 2 - втянуть чек
        /// </summary>
        public byte[] RetractCheckCommand() { return new byte[] { 0x1D, 0x65, 0x02 }; }
    }
}
