using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Pages.Banner.SpeedTrader.Helpers;
using Tests.Pelranix;
using Xunit;

namespace Tests.Integrator
{
    [Collection("WorkDir")]
    public class TraderDataTests
    {
        // trader.bin: логин строкой, пароль - защищенный DPAPI этой машины (base64), не открытым текстом
        [Fact]
        public void TraderPasswordIsNotWrittenInPlainText()
        {
            string dir = WorkDir.Fresh();
            Directory.CreateDirectory(Path.Combine(dir, "SpeedTrader", "config"));
            TraderData.WriteData("9001234567", "trader-secret");

            string[] lines = File.ReadAllLines(Path.Combine(dir, "SpeedTrader", "config", "trader.bin"));
            Assert.Equal("9001234567", lines[0]);
            Assert.DoesNotContain("trader-secret", string.Join("\n", lines));
            Assert.Equal("trader-secret", Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(lines[1]), null, DataProtectionScope.LocalMachine)));
        }
    }
}
