/*
 * Builds receipt output for printers that use the "Other" template: plain encoded text and
 * template lines, with no justification, font or attribute commands. Custom characters are not
 * loaded at all. Items are still resolved through the base EvalToken and padded with GetSpaces.
 */
using System;
using System.Linq;
using System.Text;
using ClientServer;
using devices.Protocols;
using pelranix.Fiscal;

namespace devices
{
    public class OtherFakeFiscal_CommandBuilder : BaseFakeFiscalCommandBuilder
    {
        public OtherFakeFiscal_CommandBuilder(IPrinterProtocol _protocol, Fiscalization _fiscalization) 
            : base(_protocol, _fiscalization)
        {
        }

        /// <summary>
        /// Always returns null, so no special characters are loaded for this model.
        /// </summary>
        public override byte[] GetLoadCustomCharsCommand()
        {
            return null;
        }

        public override string TemplateName { get { return "Other"; } }

        /// <summary>
        /// Starts with the init command followed by the text, then writes each template line's
        /// items and a CR LF. Returns null if the template was not found.
        /// </summary>
        public override byte[] GetTotalPrintCommand(string text, FiscalContext context)
        {
            if (fiscalization == null || template == null)
                return null;

            byte[] ins_cmd = null;
            byte[] str1 = null;
            byte[] str2 = null;

            var text_cmd = protocol.PrinterEncoding.GetBytes(text);

            // The row width is fixed at 40 and template.Width is not read, so a width set in the
            // template has no effect here.
            int constWidth = 40;

            var res_cmd = protocol.InitCommand();
            res_cmd = res_cmd.Concat(text_cmd).ToArray();
            foreach (var line in template.Lines)
            {
                if (line.Items != null)
                {
                    bool isSpaceAdded = false;
                    str1 = new byte[0];
                    str2 = new byte[0];
                    foreach (var item in line.Items)
                    {
                        // Uses the same split as the base: "$SPACE", in any letter case, moves
                        // later items to the right-hand part.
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

                        // Font attributes are never applied here, so no double-width halving is
                        // done. If the parts are longer than 40 bytes, no padding is added.
                        countSpaces = Math.Max(0, constWidth - str1.Length - str2.Length);

                        ins_cmd = GetSpaces(countSpaces);
                        res_cmd = res_cmd.Concat(str1).Concat(ins_cmd).Concat(str2).ToArray();
                    }
                    else
                    {
                        res_cmd = res_cmd.Concat(str1).ToArray();
                    }
                }

                // A line with no items still produces an empty CR LF line.
                res_cmd = res_cmd.Concat(new byte[] { (byte)ComCharCode.CR, (byte)ComCharCode.LF }).ToArray();
            }

            return res_cmd;
        }
    }
}
