using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ClientServer;
using devices;
using pelranix.Fiscal;
using Tests.Pelranix;
using Xunit;

namespace Tests.Devices
{
    [Collection("WorkDir")]
    public class CustomPrinterTests
    {
        private static byte[] Bytes(params object[] parts)
        {
            return parts.SelectMany(p => p as byte[] ?? Encoding.GetEncoding(866).GetBytes((string)p)).ToArray();
        }

        /// <summary>
        /// One template line: justify, line spacing, custom chars on, font A, print mode, no reverse, text, LF
        /// </summary>
        private static byte[] Line(byte justify, byte mode, string text)
        {
            return Bytes(new byte[] { 0x1B, 0x61, justify, 0x1B, 0x32, 0x1B, 0x25, 1, 0x1B, 0x4D, 0, 0x1B, 0x21, mode, 0x1D, 0x42, 0 }, text + "\n");
        }

        /// <summary>
        /// The receipt template comes from the shipped template file; the stand-in printer records every byte.
        /// </summary>
        [Fact]
        public void FakeFiscalReceiptIsPrintedFromTemplate()
        {
            string dir = WorkDir.Fresh();
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "FiscalTemplate.xml"), Path.Combine(dir, "config", "FiscalTemplate.xml"));
            Assert.True(FiscalTemplateLoader.IsTemplateExists);
            Fiscalization fiscalization = new FiscalTemplateLoader().LoadTemplate();

            var received = new List<byte>();
            using (var pair = new PtyPair(p => { var b = (byte)p.ReadByte(); lock (received) received.Add(b); }))
            {
                IFakeFiscalPrinter printer = new CustomTG2480(pair.DriverPort, null, fiscalization);
                var context = new FiscalContext { INN = 7700000000, CHECK_NUMBER = 15, DOC_DATE = new DateTime(2026, 12, 14, 10, 30, 0), SUM = 150.5m };
                printer.PrintFakeFiscal(printer.Protocol.CommandBuilder.GetTotalPrintCommand("Спасибо\n", context));

                var expected = Bytes(new byte[] { 0x1D, 0x65, 0x02, 0x1B, 0x61, 0, 0x1B, 0x32, 0x1B, 0x4D, 0, 0x1B, 0x21, 0 }, "Спасибо\n",
                    Line(1, 0x08, "КАССОВЫЙ ЧЕК"),
                    Line(0, 0, "ИНН" + new string(' ', 29) + "7700000000"),
                    Line(0, 0, "ЧЕК №" + new string(' ', 35) + "15"),
                    Line(0, 0, "ДАТА" + new string(' ', 24) + "14.12.26 10:30"),
                    Line(0, 0x20, "ИТОГ" + new string(' ', 11) + "150.50"),
                    new byte[] { 0x1B, 0x64, 0x05, 0x0A, 0x1B, 0x69, 0x0C, 0x10, 0x04, 0x04 });
                for (int i = 0; i < 100 && received.Count < expected.Length; i++)
                    Thread.Sleep(50);
                lock (received)
                    Assert.Equal(expected, received.ToArray());
            }
        }

        /// <summary>
        /// The printers answer a status request a little later: the answer is read after it has come,
        /// and paper out with the ready bit set is reported as paper out.
        /// </summary>
        [Fact]
        public void PrinterStatusIsReadWhenItComesAndPaperOutOutranksReady()
        {
            var last = new List<byte>();
            using (var pair = new PtyPair(p =>
            {
                last.Add((byte)p.ReadByte());
                if (last.Count >= 3 && last.Skip(last.Count - 3).SequenceEqual(new byte[] { 0x1B, 0x05, 0x01 }))
                {
                    Thread.Sleep(20);
                    p.Write(new byte[] { 3 }, 0, 1);
                }
            }))
            {
                var statuses = new List<PrinterStatus>();
                var swecoin = new Swecoin2010(pair.DriverPort);
                swecoin.OnChangePrinterStatus = (s, e) => statuses.Add(e.Status);
                swecoin.Print("Чек");
                Assert.Equal(PrinterStatus.NotPaper, Assert.Single(statuses));
                swecoin.Dispose();
            }

            using (var pair = new PtyPair(p =>
            {
                if (p.ReadByte() == 0x76)
                    p.Write(new byte[] { 0x05 }, 0, 1);
            }))
            {
                var statuses = new List<PrinterStatus>();
                var citizen = new CitizenPPU231(pair.DriverPort);
                citizen.OnChangePrinterStatus = (s, e) => statuses.Add(e.Status);
                citizen.Get_State();
                Assert.Equal(PrinterStatus.NotPaper, Assert.Single(statuses));
                citizen.Dispose();
            }
        }
    }
}
