/*
 * Builds the byte stream for an Epson printer that emulates a fiscal receipt, with a left-margin
 * setting that switches the whole layout. When LeftMarging is positive, both methods use the first
 * font, height 9 and the "Epson2" character set. Otherwise they use the second font, height 12 and
 * the "Epson" set. The load method initialises the printer, sets the language and print mode, then
 * uploads the matching characters. The print method sets the mode, enables custom characters, sets
 * the left margin, and writes the header and every template line, ending each line with a bare
 * line feed. Both methods return null until the base class holds a fiscalization and a template.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Xml.Serialization;

using pelranix.Fiscal;
using ClientServer;
using devices.Protocols;

namespace devices
{
    public class EpsonFakeFiscal_CommandBuilder : BaseFakeFiscalCommandBuilder
    {
        // Устанавливается из FiscalContext.Parameters
        private int _leftMarging = 0;

        public EpsonFakeFiscal_CommandBuilder(IPrinterProtocol _protocol, Fiscalization _fiscalization) :
            base(_protocol, _fiscalization)
        {
        }
        /// <summary>
        /// Both builder methods read this value. Set it before calling either one and keep it
        /// unchanged between them, so the uploaded characters match the font used for printing.
        /// </summary>
        public int LeftMarging 
        {
            get { return _leftMarging; }
            set { _leftMarging = value; }
        }

        #region IFiscalCommandBuilder Members

        public override byte[] GetLoadCustomCharsCommand()
        {
            if (fiscalization == null || template == null)
                return null;

            PrinterFontType fonttype = _leftMarging > 0 ? PrinterFontType.First : PrinterFontType.Second;
            int height = _leftMarging > 0 ? 9 : 12;

            // This string chooses the character set; TemplateName stays "Epson" in both cases.
            string temp = _leftMarging > 0 ? "Epson2" : "Epson";

            byte[] result = protocol.InitCommand();
            byte[] command = protocol.SetLangCommand();

            result = result.Concat(command).ToArray();
            // Устанавливаем кеширование в ОЗУ
            command = protocol.SetPrintModeCommand(fonttype, 0);
            result = result.Concat(command).ToArray();

            // Второй тип шрифта (высокий)
            SpecialChar[] chars = fiscalization.Symbols.SpecialChars.Where(ch => ch.PrinterType == temp).ToArray();
            // Each matching character adds a define command and its mask at the chosen height. If
            // nothing matches, the result still holds the init, language and print-mode commands.
            foreach (SpecialChar spch in chars)
            {
                // загружаем кастом метку в память принтера
                command = protocol.LoadCustomCharCommand((byte)spch.Code, 3, height);
                result = result.Concat(command).ToArray();
                command = protocol.PrepareCharMask(spch, height, 0);
                result = result.Concat(command).ToArray();
            }
            return result;
        }

        public override string TemplateName
        {
            get { return "Epson"; }
        }

        public override byte[] GetTotalPrintCommand(string text, FiscalContext context)
        {
            if (fiscalization == null || template == null)
                return null;

            // This uses the same condition as GetLoadCustomCharsCommand, so printing uses the font
            // the characters were loaded for.
            PrinterFontType fonttype = _leftMarging > 0 ? PrinterFontType.First : PrinterFontType.Second;

            // Рассчет строк
            int width = template.Width;
            if (width == 0)
                width = 42;

            byte[] command = null, buffer;
            byte[] left = null;
            byte[] right = null;

            byte[] result = new byte[0];

            // Устанавливаем полный шрифт и кешируем его
            command = protocol.SetPrintModeCommand(fonttype, 0);
            result = result.Concat(command).ToArray();

            // Устанавливаем использование меток
            command = protocol.EnableCustomCharCommand(true);
            result = result.Concat(command).ToArray();

            // Устанавливаем левое поле печати template.LeftMarging (1 симв = 8 пикселей)
            byte[] setlm = new byte[] { 0x1D, (byte)'L', (byte)(_leftMarging > 0 ? 8*_leftMarging : 0), 0x00 };
            command = setlm;
            result = result.Concat(command).ToArray();

            // Отрпавляем заголовок
            command = protocol.PrinterEncoding.GetBytes(text);
            result = result.Concat(command).ToArray();
            
            // Unlike the other builders, this one enables custom characters once before the loop
            // rather than on every line.
            foreach (Line info in template.Lines)
            {
                // Подбираем шрифт с аттрибутами
                PrinterFontAttrs attr = PrinterFontAttrs.None;
                if (info.FontAttr == "bold" || info.FontAttr == "b")
                    attr |= PrinterFontAttrs.Bold;
                if (info.Height == "double" || info.Height == "d")
                    attr |= PrinterFontAttrs.Double_H;
                if (info.Width == "double" || info.Width == "d")
                    attr |= PrinterFontAttrs.Double_W;

                // Every line sends the chosen font again with that line's own attributes, so
                // attributes never carry over from one line to the next.
                command = protocol.SetPrintModeCommand(fonttype, (byte)attr);
                result = result.Concat(command).ToArray();

                if (info.Items != null)
                {
                    bool delim = false;
                    right = new byte[0]; left = new byte[0];
                    foreach (Item item in info.Items)
                    {
                        // "$SPACE" emits nothing; the items after it go to right.
                        if (item.Text.ToUpper() == "$SPACE")
                        {
                            delim = true;
                            continue;
                        }

                        buffer = EvalToken(item, context);
                        if (buffer != null)
                        {
                            if (!delim)
                                left = left.Concat(buffer).ToArray();
                            else
                                right = right.Concat(buffer).ToArray();
                        }
                    }
                    if (delim)
                    {
                        // Вычисляем сколько пробелов нужно вставить, чтобы выравнять содержимое
                        int count = 0;

                        // Если строка с удвоенной шириной
                        if ((attr & PrinterFontAttrs.Double_W) > 0)
                            count = (width - (left.Length + right.Length) * 2) / 2;
                        else
                            count = width - left.Length - right.Length;

                        buffer = GetSpaces(count);
                        result = result.Concat(left).Concat(buffer).Concat(right).ToArray();
                    }
                    else
                    {
                        // Without "$SPACE" the line gets no padding.
                        result = result.Concat(left).ToArray();
                    }
                }
                // Перенос строки
                result = result.Concat(new byte[] { 0x0A }).ToArray();
            }
            return result;
        }
        #endregion
    }
}
