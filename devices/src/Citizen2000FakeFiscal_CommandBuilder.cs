/*
 * Builds the fake-fiscal command sequences for a printer model that uses the "Citizen2000"
 * template. Character loading adds a language command and a fixed byte table after init, and it
 * loads each special char for two fonts rather than three. Receipt printing follows the base
 * layout of text and then template lines, but with a different preamble, fewer per-line commands
 * and CR LF line endings. EvalToken and GetSpaces come from the base class.
 */
using System;
using System.Linq;
using System.Text;
using ClientServer;
using devices.Protocols;
using pelranix.Fiscal;

namespace devices
{
    public class Citizen2000FakeFiscal_CommandBuilder : BaseFakeFiscalCommandBuilder
    {
        public Citizen2000FakeFiscal_CommandBuilder(IPrinterProtocol _protocol, Fiscalization _fiscalization) 
            : base(_protocol, _fiscalization)
        {
        }

        /// <summary>
        /// Returns null if the template named by this class was not found. Each special char whose
        /// PrinterType is "Any" is loaded twice: once after selecting the second font and once
        /// after selecting the first. The load and mask commands get different numeric arguments
        /// each time, including a non-zero last mask argument for the first font.
        /// </summary>
        public override byte[] GetLoadCustomCharsCommand()
        {
            if (fiscalization == null || template == null)
                return null;

            var res_cmd = protocol.InitCommand();
           
            var setLangCmd = protocol.SetLangCommand();
            res_cmd = res_cmd.Concat(setLangCmd).ToArray();
 
            // Set Char map
            var setCharMap = new byte[]
            {
                0x1B, 0x4D, 0x00, 0x1B, 0x33, 0x28, 0x1B, 0x44,
                0x14, 0x14, 0x14, 0x14, 0x14, 0x14, 0x14, 0x14,
                0x14, 0x14, 0x14, 0x14, 0x14, 0x14, 0x14, 0x14,
                0x14, 0x14, 0x14, 0x14, 0x14, 0x14, 0x14, 0x14,
                0x14, 0x14, 0x14, 0x14, 0x14, 0x14, 0x14, 0x14, 0x00
            };
            // The fixed table is appended verbatim after the language command and before any char
            // is loaded; its bytes are not built through the protocol.
            res_cmd = res_cmd.Concat(setCharMap).ToArray();

            var fchars = fiscalization.Symbols.SpecialChars.Where(ch => ch.PrinterType == "Any").ToArray();
            foreach (var ch in fchars)
            {
                byte[] tmp_cmd = protocol.SetCharacterFontCommand(PrinterFontType.Second);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.LoadCustomCharCommand((byte)ch.Code, 3, 9);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.PrepareCharMask(ch, 9, 0);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();



                tmp_cmd = protocol.SetCharacterFontCommand(PrinterFontType.First);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.LoadCustomCharCommand((byte)ch.Code, 3, 12);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.PrepareCharMask(ch, 12, 2);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();
            }
 
            return res_cmd;
        }

        /// <summary>
        /// Selects the template that the base constructor looks up.
        /// </summary>
        public override string TemplateName { get { return "Citizen2000"; } }

        /// <summary>
        /// Unlike the base, this begins with no init or retract command. Left justify, line spacing
        /// argument 40 and the first font are set once, and then the text is appended. No CPI mode
        /// command is sent.
        /// </summary>
        public override byte[] GetTotalPrintCommand(string text, FiscalContext context)
        {
            if (fiscalization == null || template == null)
                return null;

            byte[] tmp_cmd = null;
            byte[] ins_cmd = null;
            byte[] str1 = null;
            byte[] str2 = null;

            var res_cmd = new byte[0];
            tmp_cmd = protocol.JustifyCommand(PrintJustify.Left);
            res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

            tmp_cmd = protocol.LineSpaceCommand(40);
            res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

            tmp_cmd = protocol.SetCharacterFontCommand(PrinterFontType.First);
            res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

            tmp_cmd = protocol.PrinterEncoding.GetBytes(text);
            res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

            // Uses the same default as the base: a width of 0 means 42 columns.
            int constWidth = template.Width;
            if (constWidth == 0)
                constWidth = 42;

            foreach (var line in template.Lines)
            {
                PrintJustify al = PrintJustify.Left;
                if (line.Align == "right" || line.Align == "r")
                    al = PrintJustify.Right;
                else if (line.Align == "center" || line.Align == "c")
                    al = PrintJustify.Center;

                tmp_cmd = protocol.JustifyCommand(al);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                // On each line, custom chars are enabled and reverse printing is disabled before
                // the font attributes are set. SetCharacterFontCommand is not sent again per line.
                tmp_cmd = protocol.EnableCustomCharCommand(true);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.EnableReverseCommand(false);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                PrinterFontAttrs font_attr = PrinterFontAttrs.None;
                if (line.FontAttr == "bold" || line.FontAttr == "b")
                    font_attr |= PrinterFontAttrs.Bold;
                if (line.Height == "double" || line.Height == "d")
                    font_attr |= PrinterFontAttrs.DoubleHeight;
                if (line.Width == "double" || line.Width == "d")
                    font_attr |= PrinterFontAttrs.DoubleWidth;

                tmp_cmd = protocol.SetPrintModeCommand(PrinterFontType.Second, (byte)font_attr);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                if (line.Items != null)
                {
                    // Items split at "$SPACE" exactly as in the base: items before the marker go
                    // into str1, and items after it go into str2.
                    bool isSpaceAdded = false;
                    str1 = new byte[0];
                    str2 = new byte[0];
                    foreach (var item in line.Items)
                    {

                        if (item.Text.ToUpper() == "$SPACE")
                        {
                            isSpaceAdded = true;
                            continue;
                        }

                        ins_cmd = EvalToken(item, context);
                        if (ins_cmd != null)
                        {
                            if (!isSpaceAdded)
                                str1 = str1.Concat(ins_cmd).ToArray();
                            else
                                str2 = str2.Concat(ins_cmd).ToArray();
                        }
                    }

                    if (isSpaceAdded == true)
                    {
                        int countSpaces = 0;

                        // With width 42 and parts of 12 and 8 bytes, normal width pads 22 spaces
                        // and double width pads (42 - 40) / 2 = 1. When the parts are too long,
                        // the count goes negative and GetSpaces adds none.
                        if ((byte)(font_attr & PrinterFontAttrs.DoubleWidth) > 0)
                            countSpaces = (constWidth - (str1.Length + str2.Length) * 2) / 2;
                        else
                            countSpaces = constWidth - str1.Length - str2.Length;

                        ins_cmd = GetSpaces(countSpaces);
                        res_cmd = res_cmd.Concat(str1).Concat(ins_cmd).Concat(str2).ToArray();
                    }
                    else
                    {
                        res_cmd = res_cmd.Concat(str1).ToArray();
                    }
                }

                // Lines here end with CR LF, where the base ends them with LF only.
                res_cmd = res_cmd.Concat(new byte[] { (byte)ComCharCode.CR, (byte)ComCharCode.LF }).ToArray();
            }

            return res_cmd;
        }
    }
}
