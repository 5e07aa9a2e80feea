/*
 * Builds the byte stream for an AV268 printer that emulates a fiscal receipt. One method uploads
 * the special characters whose PrinterType equals TemplateName into printer memory. The other
 * writes a header text and then every template line, with font attributes and optional padding
 * that pushes part of a line to the right edge. Both return null until the base class holds both a
 * fiscalization and a template. The print output enables custom characters, which are the ones the
 * load method uploads. Commands come from the shared protocol object and are joined by repeated
 * Concat, which makes a new array at each step.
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
    public class AV268FakeFiscal_CommandBuilder : BaseFakeFiscalCommandBuilder
    {
        public AV268FakeFiscal_CommandBuilder(IPrinterProtocol _protocol, Fiscalization _fiscalization) :
            base(_protocol, _fiscalization)
        {
        }

        #region IFiscalCommandBuilder Members

        /// <summary>
        /// Each matching character adds a define command with height 8, followed by the mask that
        /// PrepareCharMask builds for height 8. If no characters match, the result is an empty
        /// array, not null.
        /// </summary>
        public override byte[] GetLoadCustomCharsCommand()
        {
            if (fiscalization == null || template == null)
                return null;

            byte[] result = new byte[0];
            byte[] command = null;

            // Второй тип шрифта (высокий)
            SpecialChar[] chars = fiscalization.Symbols.SpecialChars.Where(ch => ch.PrinterType == TemplateName).ToArray();

            foreach (SpecialChar spch in chars)
            {
                // загружаем кастом метку в память принтера
                command = protocol.LoadCustomCharCommand((byte)spch.Code, 3, 8);
                result = result.Concat(command).ToArray();
                command = protocol.PrepareCharMask(spch, 8, 0);
                result = result.Concat(command).ToArray();
            }
            return result;
        }

        /// <summary>
        /// The load method also uses TemplateName to filter special characters, so changing this
        /// string changes which characters are uploaded.
        /// </summary>
        public override string TemplateName
        {
            get { return "AV268"; }
        }

        public override byte[] GetTotalPrintCommand(string text, FiscalContext context)
        {
            if (fiscalization == null || template == null)
                return null;

            // A template width of 0 falls back to 42 columns; the width is used only for the
            // padding calculation below.
            int width = template.Width;
            if (width == 0)
                width = 42;

            byte[] command = null;
            // Вычисляем строку
            byte[] buffer;

            byte[] result = protocol.EnableCustomCharCommand(true);

            // Устанавливаем куркоблок на печает текста
            command = protocol.SetPrintModeCommand(PrinterFontType.Second, 0);
            result = result.Concat(command).ToArray();

            // Отрпавляем заголовок
            command = protocol.PrinterEncoding.GetBytes(text);
            result = result.Concat(command).ToArray();

            // Custom characters and the print mode are sent again for every line, so each line
            // starts from a known state whatever the previous line's tokens emitted.
            foreach (Line info in template.Lines)
            {
                // Всегда разрешаем метки
                command = protocol.EnableCustomCharCommand(true);
                result = result.Concat(command).ToArray();

                // Подбираем шрифт с аттрибутами
                PrinterFontAttrs attr = PrinterFontAttrs.None;
                // Only these exact lowercase spellings match; values such as "Bold" or "D" leave
                // the attribute off.
                if (info.FontAttr == "bold" || info.FontAttr == "b")
                    attr |= PrinterFontAttrs.Bold;
                if (info.Height == "double" || info.Height == "d")
                    attr |= PrinterFontAttrs.Double_H;
                if (info.Width == "double" || info.Width == "d")
                    attr |= PrinterFontAttrs.Double_W;
                command = protocol.SetPrintModeCommand(PrinterFontType.Second, (byte)attr);
                result = result.Concat(command).ToArray();

                if (info.Items != null)
                {
                    bool delim = false;
                    byte[] items = new byte[0]; byte[] delimitems = new byte[0];
                    foreach (Item item in info.Items)
                    {
                        // A "$SPACE" item produces no output of its own. It sends all later items
                        // to the right-hand part, and a second "$SPACE" changes nothing.
                        if (item.Text.ToUpper() == "$SPACE")
                        {
                            delim = true; // Выравнять по краям
                            continue;
                        }

                        // Null tokens are skipped. The lengths used below count the bytes
                        // EvalToken returns, not visible characters.
                        buffer = EvalToken(item, context);
                        if (buffer != null)
                        {
                            if (!delim)
                                items = items.Concat(buffer).ToArray();
                            else
                                delimitems = delimitems.Concat(buffer).ToArray();
                        }
                    }
                    if (delim)
                    {
                        // Вычисляем сколько пробелов нужно вставить, чтобы выравнять содержимое
                        int count = 0;
                        // Example: width 42, with 10 bytes on the left and 6 on the right, gives
                        // 26 spaces. With double width it gives (42 - 16*2)/2 = 5, because each
                        // character and each space takes two columns.
                        if ((attr & PrinterFontAttrs.Double_W) > 0)
                            count = (width - (items.Length + delimitems.Length) * 2) / 2;
                        else
                            count = width - items.Length - delimitems.Length;
                        // Создаем строку пробелов
                        buffer = GetSpaces(count);
                        result = result.Concat(items).Concat(buffer).Concat(delimitems).ToArray();
                    }
                    else // не требуется выравнивания
                    {
                        // Without "$SPACE" the items are printed as they are, with no padding.
                        result = result.Concat(items).ToArray();
                    }
                }
                // Перенос строки
                result = result.Concat(new byte[] { 0x0D, 0x0A }).ToArray();
            }
            
            return result;
        }


        #endregion
    }
}
