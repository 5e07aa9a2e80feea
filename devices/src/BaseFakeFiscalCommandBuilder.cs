/*
 * Builds printer byte sequences for a fake-fiscal receipt: one command loads special characters
 * into the printer, and the other prints given text followed by a footer laid out from a named
 * template. The constructor looks up the template through the virtual TemplateName, so each
 * subclass picks its own template by overriding that property. Both build methods return null when
 * no template was found. Footer lines are assembled from template items, each turned into bytes by
 * EvalToken, and all text is encoded through the protocol's PrinterEncoding. Subclasses reuse
 * EvalToken and GetSpaces and override the build methods for other printer models.
 */
using System;
using System.Linq;
using System.Text;
using ClientServer;
using devices.Protocols;
using pelranix.Fiscal;

namespace devices
{
    public class BaseFakeFiscalCommandBuilder : IFakeFiscalCommandBuilder
    {
        /// <summary>
        /// Supplies every command fragment and the text encoding; all output is concatenated from
        /// its results.
        /// </summary>
        protected IPrinterProtocol protocol;
        protected Fiscalization fiscalization;
        protected FiscalTemplate template;

        public BaseFakeFiscalCommandBuilder(IPrinterProtocol _protocol, Fiscalization _fiscalization)
        {
            protocol = _protocol;
            fiscalization = _fiscalization;
            // TemplateName is virtual and is called from the constructor, so C# dispatches to the
            // subclass override before the subclass constructor body runs. An override must
            // therefore not depend on subclass fields.
            template = _fiscalization.GetTemplateByName(this.TemplateName);
        }

        /// <summary>
        /// Turns one template item into bytes, or returns null when it yields nothing. A
        /// "$CHAR_CODE" item whose Value parses as a byte (0-255) gives that single raw byte. Any
        /// other "$"-prefixed text names a public property of the context, read by reflection on
        /// its runtime type, and plain text is encoded as it stands. A missing property or a null
        /// property value returns null, and callers then skip the item.
        /// </summary>
        protected byte[] EvalToken(Item item, FiscalContext context)
        {
            byte numVal = 0;
            string token = String.Empty;
            string val = String.Empty;

            // Checked before the general "$" case. If Value is absent or is not a byte, the item
            // falls through to a property lookup named CHAR_CODE.
            if (item.Text == "$CHAR_CODE" && item.Value != null && Byte.TryParse(item.Value, out numVal))
                return new byte[] { numVal };

            if (item.Text.StartsWith("$"))
            {
                // Drops the leading "$", so "$Total" looks up a property named Total; GetProperty
                // matches the name case-sensitively.
                token = item.Text.Substring(1, item.Text.Length - 1);
                var prop = context.GetType().GetProperty(token);
                if (prop != null)
                {
                    var _val = prop.GetValue(context, null);
                    if (_val != null)
                    {
                        if (item.Format != null)
                        {
                            // Builds a composite format such as "{0:0.00}". String.Format uses the
                            // current culture, so a value of 12.5 in a comma-decimal culture gives
                            // "12,50", and the Replace turns it into "12.50". Every comma is
                            // replaced, including group separators.
                            var str_format = "{0:" + item.Format + "}";
                            val = String.Format(str_format, _val).Replace(",", ".");
                        }
                        else
                        {
                            val = _val.ToString();
                        }
                        return protocol.PrinterEncoding.GetBytes(val);
                    }
                }
            }
            else
            {
                return protocol.PrinterEncoding.GetBytes(item.Text);
            }
            
            // Reached only for a "$" item whose property is missing or holds null.
            return null;
        }

        protected byte[] GetSpaces(int n)
        {
            // A negative n, from a line's text wider than the template width, gives no spaces.
            return protocol.PrinterEncoding.GetBytes(new string(' ', Math.Max(n, 0)));
        }

        #region IFakeFiscalCommandBuilder Members

        /// <summary>
        /// Name of the template fetched in the constructor; subclasses override it to use their own
        /// template.
        /// </summary>
        public virtual string TemplateName { get { return "Vkp80"; } }

        /// <summary>
        /// Starts with the init command. For each special char whose PrinterType is exactly "Any",
        /// it repeats the same five steps for the first, second and third font: select CPI mode,
        /// select the font, clear print attributes, then send the load command and the char's mask,
        /// with numeric arguments that differ per font. With no matching chars, only the init
        /// command is returned.
        /// </summary>
        public virtual byte[] GetLoadCustomCharsCommand()
        {
            if (fiscalization == null || template == null)
                return null;

            var res_cmd = protocol.InitCommand();
            byte[] tmp_cmd = null;
            
            var fchars = fiscalization.Symbols.SpecialChars.Where(ch => ch.PrinterType == "Any").ToArray();
            foreach (var ch in fchars)
            {
                tmp_cmd = protocol.CpiModeCommand(PrinterFontType.First);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.SetCharacterFontCommand(PrinterFontType.First);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.SetPrintModeCommand(PrinterFontType.First, (byte)PrinterFontAttrs.None);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.LoadCustomCharCommand((byte)ch.Code, 3, 10);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.PrepareCharMask(ch, 10, 0);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.CpiModeCommand(PrinterFontType.Second);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.SetCharacterFontCommand(PrinterFontType.Second);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.SetPrintModeCommand(PrinterFontType.Second, (byte)PrinterFontAttrs.None);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.LoadCustomCharCommand((byte)ch.Code, 3, 14);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.PrepareCharMask(ch, 14, 0);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.CpiModeCommand(PrinterFontType.Third);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.SetCharacterFontCommand(PrinterFontType.Third);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.SetPrintModeCommand(PrinterFontType.Third, (byte)PrinterFontAttrs.None);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.LoadCustomCharCommand((byte)ch.Code, 3, 18);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.PrepareCharMask(ch, 18, 0);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();
            }

            return res_cmd;
        }

        /// <summary>
        /// Prints the given text and then one output line per template line. Before the text it
        /// retracts, left-aligns, sets line spacing and selects the first font with no attributes.
        /// Each template line then gets its own alignment, custom-char enable, font and attribute
        /// commands, followed by its items and a trailing LF.
        /// </summary>
        public virtual byte[] GetTotalPrintCommand(string text, FiscalContext context)
        {
            if (fiscalization == null || template == null)
                return null;

            byte[] tmp_cmd = null;
            byte[] ins_cmd = null;
            byte[] str1 = null;
            byte[] str2 = null;

            var res_cmd = protocol.RetractCheckCommand();
            tmp_cmd = protocol.JustifyCommand(PrintJustify.Left);
            res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

            tmp_cmd = protocol.LineSpaceCommand(1);
            res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

            tmp_cmd = protocol.CpiModeCommand(PrinterFontType.First);
            res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

            tmp_cmd = protocol.SetCharacterFontCommand(PrinterFontType.First);
            res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

            tmp_cmd = protocol.SetPrintModeCommand(PrinterFontType.Second, (byte)PrinterFontAttrs.None);
            res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

            tmp_cmd = protocol.PrinterEncoding.GetBytes(text);
            res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

            // A template width of 0 is treated as unset and replaced with 42 columns.
            int constWidth = template.Width;
            if (constWidth == 0)
                constWidth = 42;

            foreach (var line in template.Lines)
            {
                PrintJustify al = PrintJustify.Left;
                // Alignment strings are compared case-sensitively; anything else, including null,
                // stays left.
                if (line.Align == "right" || line.Align == "r")
                    al = PrintJustify.Right;
                else if (line.Align == "center" || line.Align == "c")
                    al = PrintJustify.Center;

                tmp_cmd = protocol.JustifyCommand(al);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.LineSpaceCommand(1);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.EnableCustomCharCommand(true);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.CpiModeCommand(PrinterFontType.First);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.SetCharacterFontCommand(PrinterFontType.First);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                // Attributes combine as flags, so a bold double-height line carries both bits.
                PrinterFontAttrs font_attr = PrinterFontAttrs.None;
                if (line.FontAttr == "bold" || line.FontAttr == "b")
                    font_attr |= PrinterFontAttrs.Bold;
                if (line.Height == "double" || line.Height == "d")
                    font_attr |= PrinterFontAttrs.DoubleHeight;
                if (line.Width == "double" || line.Width == "d")
                    font_attr |= PrinterFontAttrs.DoubleWidth;

                tmp_cmd = protocol.SetPrintModeCommand(PrinterFontType.Second, (byte)font_attr);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.EnableReverseCommand(false);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();


                if (line.Items != null)
                {
                    // A "$SPACE" item, matched case-insensitively, splits the line: items before
                    // it go to str1, items after it go to str2, and the marker itself produces no
                    // bytes. A second "$SPACE" changes nothing, and its later items still go to
                    // str2.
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

                        // Lengths are byte counts of the encoded parts. With width 42, str1 of 10
                        // bytes and str2 of 6, normal width gives 42 - 16 = 26 spaces. Double
                        // width counts each byte twice, so (42 - 32) / 2 = 5 spaces, and 10 + 5 +
                        // 6 = 21 cells fill 42 columns. Integer division drops an odd leftover.
                        if ((byte)(font_attr & PrinterFontAttrs.DoubleWidth) > 0)
                            countSpaces = (constWidth - (str1.Length + str2.Length) * 2) / 2;
                        else
                            countSpaces = constWidth - str1.Length - str2.Length;

                        ins_cmd = GetSpaces(countSpaces);
                        res_cmd = res_cmd.Concat(str1).Concat(ins_cmd).Concat(str2).ToArray();
                    }
                    else
                    {
                        // Without "$SPACE", the parts are written with no padding, and placement
                        // comes only from the justify command.
                        res_cmd = res_cmd.Concat(str1).ToArray();
                    }
                }

                // Every template line ends with LF, including one with no items, which gives an
                // empty line.
                res_cmd = res_cmd.Concat(new byte[] { (byte)ComCharCode.LF }).ToArray();
            }

            return res_cmd;
        }

        #endregion
    }
}
