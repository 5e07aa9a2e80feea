/*
 * Builds the byte stream for a Citizen printer that emulates a fiscal receipt. The load method
 * initialises the printer and sets the language. It then uploads every special character marked
 * "Any" twice, once under each font select. The print method sets left alignment and line spacing
 * and sends the header in the first font. For each template line it sets the alignment, enables
 * custom characters, turns reverse printing off and applies font attributes. It then writes the
 * line, padding between the left and right parts when a "$SPACE" item is present. Both methods
 * return null until the base class holds both a fiscalization and a template.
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
    public class CitizenPPU700FakeFiscal_CommandBuilder : BaseFakeFiscalCommandBuilder
    {
        public CitizenPPU700FakeFiscal_CommandBuilder(IPrinterProtocol _protocol, Fiscalization _fiscalization) :
            base(_protocol, _fiscalization)
        {
        }

        #region IFiscalCommandBuilder Members

        /// <summary>
        /// Unlike the other builders, this filter uses the fixed string "Any" rather than
        /// TemplateName.
        /// </summary>
        public override byte[] GetLoadCustomCharsCommand()
        {
            if (fiscalization == null || template == null)
                return null;

            byte[] result = protocol.InitCommand();
            byte[] command = protocol.SetLangCommand();

            result = result.Concat(command).ToArray();

            // Второй тип шрифта (высокий)
            SpecialChar[] chars = fiscalization.Symbols.SpecialChars.Where(ch => ch.PrinterType == "Any").ToArray();

            // Each definition comes right after a font select: height 9 with mask argument 0 goes
            // with the second font, and height 12 with mask argument 2 goes with the first.
            foreach (SpecialChar spch in chars)
            {
                // выбираем 2ой шрифт печати
                command = protocol.SetCharacterFontCommand(devices.PrinterFontType.Second);
                result = result.Concat(command).ToArray();
                // загружаем кастом метку в память принтера
                command = protocol.LoadCustomCharCommand((byte)spch.Code, 3, 9);
                result = result.Concat(command).ToArray();
                command = protocol.PrepareCharMask(spch, 9, 0);
                result = result.Concat(command).ToArray();

                // выбираем 1ый шифт печати
                command = protocol.SetCharacterFontCommand(devices.PrinterFontType.First);
                result = result.Concat(command).ToArray();
                // загружаем кастом метку в память принтера
                command = protocol.LoadCustomCharCommand((byte)spch.Code, 3, 12);
                result = result.Concat(command).ToArray();
                command = protocol.PrepareCharMask(spch, 12, 2);
                result = result.Concat(command).ToArray();
            }
            // If no characters match, the result still holds the init and language commands.
            return result;
        }


        /// <summary>
        /// This name is not used to filter special characters in this class; the load method
        /// filters on "Any".
        /// </summary>
        public override string TemplateName
        {
            get { return "Citizen2000"; }
        }

        public override byte[] GetTotalPrintCommand(string text, FiscalContext context)
        {
            if (fiscalization == null || template == null)
                return null;

            byte[] result = null, commandpart;
            byte[] left = null;
            byte[] right = null;

            result = new byte[0];
            // Выставляем межстрочный интервал
            commandpart = protocol.JustifyCommand(PrintJustify.Left);
            result = result.Concat(commandpart).ToArray();
            commandpart = protocol.LineSpaceCommand(40);
            result = result.Concat(commandpart).ToArray();
            // Устанавливаем куркоблок на печает текста
            commandpart = protocol.SetCharacterFontCommand(PrinterFontType.First);
            result = result.Concat(commandpart).ToArray();
            // Отрпавляем заголовок
            commandpart = protocol.PrinterEncoding.GetBytes(text);
            result = result.Concat(commandpart).ToArray();

            // Рассчет строк
            int width = template.Width;
            if (width == 0)
                width = 42;

            foreach (Line info in template.Lines)
            {
                // Выравнивание строки
                PrintJustify justify = PrintJustify.Left;
                // Any value other than the exact right or centre spellings, including null, leaves
                // the line left-aligned.
                if (info.Align == "right" || info.Align == "r")
                    justify = PrintJustify.Right;
                else
                    if (info.Align == "center" || info.Align == "c")
                        justify = PrintJustify.Center;
                commandpart = protocol.JustifyCommand(justify);
                
                result = result.Concat(commandpart).ToArray();

                // Перса (метки)
                commandpart = protocol.EnableCustomCharCommand(true);
                result = result.Concat(commandpart).ToArray();

                // Разрешаем печать в обратном цвете
                commandpart = protocol.EnableReverseCommand(false);
                result = result.Concat(commandpart).ToArray();

                // Подбираем шрифт с аттрибутами
                PrinterFontAttrs attr = PrinterFontAttrs.None;
                if (info.FontAttr == "bold" || info.FontAttr == "b")
                    attr |= PrinterFontAttrs.Bold;
                if (info.Height == "double" || info.Height == "d")
                    attr |= PrinterFontAttrs.Double_H;
                if (info.Width == "double" || info.Width == "d")
                    attr |= PrinterFontAttrs.Double_W;
                commandpart = protocol.SetPrintModeCommand(PrinterFontType.Second, (byte)attr);
                result = result.Concat(commandpart).ToArray();

                if (info.Items != null)
                {
                    bool delim = false;
                    right = new byte[0]; left = new byte[0];
                    foreach (Item item in info.Items)
                    {
                        // "$SPACE" emits nothing and moves the items after it into right; a second
                        // "$SPACE" changes nothing.
                        if (item.Text.ToUpper() == "$SPACE")
                        {
                            delim = true;
                            continue;
                        }

                        // commandpart is reused here as the token buffer, and null tokens are
                        // skipped.
                        commandpart = EvalToken(item, context);
                        if (commandpart != null)
                        {
                            if (!delim)
                                left = left.Concat(commandpart).ToArray();
                            else
                                right = right.Concat(commandpart).ToArray();
                        }
                    }

                    if (delim)
                    {
                        // Вычисляем сколько пробелов нужно вставить, чтобы выравнять содержимое
                        int count = 0;
                        // Example: width 42, with 12 bytes on the left and 6 on the right, gives
                        // 24 spaces. With double width it gives (42 - 18*2)/2 = 3.
                        if ((attr & PrinterFontAttrs.Double_W) > 0)
                            count = (width - (left.Length + right.Length) * 2) / 2;
                        else
                            count = width - left.Length - right.Length;

                        // Создаем строку пробелов
                        commandpart = GetSpaces(count);

                        // Объединяем часть с пробелами со всеми остальными
                        result = result.Concat(left).Concat(commandpart).Concat(right).ToArray();
                    }
                    else // не требуется выравнивания
                    {
                        // Lines with no "$SPACE" print their tokens directly and rely on the
                        // justification set earlier for this line.
                        result = result.Concat(left).ToArray();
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
