using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using ClientServer;
using devices;
using Xunit;

namespace Tests.Devices
{
    /// <summary>
    /// Stand-in GSM modem: OK to AT commands, the "> " prompt to AT+CMGS, +CMGS after the text
    /// (ended by Ctrl+Z), and a +CUSD reply with the balance to a USSD dial; ERROR to the first
    /// command when RefuseFirst is set.
    /// </summary>
    internal class ModemStandIn
    {
        public readonly List<string> Received = new List<string>();
        public bool RefuseFirst;

        public void Step(SerialPort p)
        {
            var line = new StringBuilder();
            int b;
            while ((b = p.ReadByte()) != 0x0D && b != 0x1A)
                line.Append((char)b);
            var text = line.ToString();
            lock (Received)
                Received.Add(text);
            string reply = RefuseFirst ? "\r\nERROR\r\n"
                : b == 0x1A ? "\r\n+CMGS: 7\r\n\r\nOK\r\n"
                : text.StartsWith("AT+CMGS=") ? "\r\n> "
                : text.StartsWith("ATD\"*100#\"") ? "\r\nOK\r\n\r\n+CUSD: 0,\"Balance:150.50r\",15\r\n"
                : "\r\nOK\r\n";
            RefuseFirst = false;
            p.Write(reply);
        }
    }

    public class ModemTests
    {
        [Fact]
        public void SmsIsSentAndBalanceReplyParsed()
        {
            var modem = new ModemStandIn();
            var culture = Thread.CurrentThread.CurrentCulture;
            using (var pair = new PtyPair(modem.Step))
                try
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
                    var wrapper = new ATModemWrapper(pair.DriverPort);
                    Assert.True(wrapper.SendSMS("Terminal 4711: no paper", new[] { "+79990000001" }));
                    Assert.Equal(new[] { "AT+CSMS=0", "AT+CMGF=1", "AT+CNMI=0,0,0,0,1", "AT+CMGS=+79990000001", "Terminal 4711: no paper" }, modem.Received);

                    var answer = wrapper.GetCUSD("*100#");
                    Assert.Equal(150.50m, new BalanceParser().GetBalance(SimProvider.Megafon, answer, Country.RU));
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
        }

        /// <summary>
        /// The modem refuses the setup for the first number; the message still goes to the second.
        /// </summary>
        [Fact]
        public void SmsGoesToNextNumberAfterRefusedSetup()
        {
            var modem = new ModemStandIn { RefuseFirst = true };
            using (var pair = new PtyPair(modem.Step))
            {
                var wrapper = new ATModemWrapper(pair.DriverPort);
                Assert.True(wrapper.SendSMS("Terminal 4711: no paper", new[] { "+79990000001", "+79990000002" }));
                Assert.Equal(new[] { "AT+CSMS=0", "AT+CSMS=0", "AT+CMGF=1", "AT+CNMI=0,0,0,0,1", "AT+CMGS=+79990000002", "Terminal 4711: no paper" }, modem.Received);
            }
        }

        /// <summary>
        /// A balance reply in UCS2 (hex digits, coding 72) is decoded to its last character.
        /// </summary>
        [Fact]
        public void UcsBalanceReplyIsParsed()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
                string hex = string.Concat("Balance:150.50r".Select(c => ((int)c).ToString("X4")));
                Assert.Equal(150.50m, new BalanceParser().GetBalance(SimProvider.Megafon, "\r\n+CUSD: 0,\"" + hex + "\",72\r\n", Country.RU));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
