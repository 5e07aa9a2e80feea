using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ClientServer;
using ProfilesOfProviders;
using Xunit;

namespace Tests.ClientServerTests
{
    public class SecurityTests
    {
        private static string Md5(string s) { return Security.Get_MD5(s); }

        [Fact]
        public void PaymentSignIsTheServersFormulaInAnyCulture()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Md5("abc"));
            var at = new DateTime(2024, 3, 1);
            var plain = new Payment(5, "100", "9161234567", 100.5m, 98, 11, at, 77);
            var safe = new SafePayment(5, "100", "9161234567", 100.5m, 98, 11, at, 77, "s", "Иванов");
            string fields = Md5("login") + Md5("pwd") + "77" + "9161234567" + "100" + Md5("5") + "100,5" + "98";
            Assert.Equal(Md5(fields), Security.GetSignForPayment("login", "pwd", "77", plain));
            Assert.Equal(Md5(fields + "Иванов" + "1"), Security.GetSignForPayment("login", "pwd", "77", safe));
            Assert.Equal(Md5(fields), ParserTests.InRussian(() => Security.GetSignForPayment("login", "pwd", "77", plain)));
        }

        [Fact]
        public void KeysAndPasswordsHaveTheirShape()
        {
            Assert.Equal(Md5("sign" + Md5("pwd")).Substring(0, 31), Security.PasswordForPrivateKey("sign", "pwd"));
            string r = Security.GetRandomBigPassword();
            Assert.InRange(r.Length, 12, 14);
            Assert.True(r.All(c => char.IsDigit(c) || (c >= 'a' && c <= 'z')));
            Assert.NotEqual(r, Security.GetRandomBigPassword());
            Assert.Equal(Md5(Md5(Md5(Md5("p") + Md5("l")) + Md5("s")) + Md5("0") + Md5("1,5") + Md5("2")), Security.GetSignForResponse("p", "l", "0", "1,5", "2", "s"));
        }

        [Fact]
        public void TerminalKeyIsHashedFromHardwareIds()
        {
            using (var md5 = MD5.Create())
            {
                string ids = UniqueKey.GetProcessorID() + UniqueKey.GetSerialNumberOS();
                string hex = string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(ids)).Select(b => b.ToString("x2")));
                // Version 1 keeps 16 of the 32 hex characters: those after the first 16.
                Assert.Equal(Encoding.ASCII.GetBytes(hex.Substring(16)), UniqueKey.GetUniqueKey(1));
                string all = UniqueKey.GetMotherBoardID() + UniqueKey.GetHardDriveID() + ids + "SALT_PLACEHOLDER";
                Assert.Equal(md5.ComputeHash(Encoding.ASCII.GetBytes(all)), UniqueKey.GetUniqueKey(4));
            }
            Assert.Null(UniqueKey.GetUniqueKey(5));
        }
    }
}
