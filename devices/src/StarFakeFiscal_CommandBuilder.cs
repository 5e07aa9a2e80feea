/*
 * Builds fake-fiscal commands for the "Star" template and overrides only character loading.
 * Receipt printing uses the base GetTotalPrintCommand, with its preamble and LF line endings.
 */
using System.Linq;
using ClientServer;
using devices.Protocols;
using pelranix.Fiscal;

namespace devices
{
    public class StarFakeFiscal_CommandBuilder : BaseFakeFiscalCommandBuilder
    {
        public StarFakeFiscal_CommandBuilder(IPrinterProtocol _protocol, Fiscalization _fiscalization)
            : base(_protocol, _fiscalization)
        {
        }

        /// <summary>
        /// After init and the language command, each special char whose PrinterType is "Any" gets
        /// one load command and one mask. No font is selected, where the base sends one pair per
        /// font.
        /// </summary>
        public override byte[] GetLoadCustomCharsCommand()
        {
            if (fiscalization == null || template == null)
                return null;

            var res_cmd = protocol.InitCommand();

            var setLangCmd = protocol.SetLangCommand();
            res_cmd = res_cmd.Concat(setLangCmd).ToArray();
            
            var fchars = fiscalization.Symbols.SpecialChars.Where(ch => ch.PrinterType == "Any").ToArray();
            foreach (var ch in fchars)
            {
                var tmp_cmd = protocol.LoadCustomCharCommand((byte)ch.Code, 3, 16);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();

                tmp_cmd = protocol.PrepareCharMask(ch, 16, 0);
                res_cmd = res_cmd.Concat(tmp_cmd).ToArray();
            }

            return res_cmd;
        }

        public override string TemplateName { get { return "Star"; } }
    }
}
