using System.IO;
using pelranix;
using Xunit;

namespace Tests.Pelranix
{
    [Collection("WorkDir")]
    public class NumberRecognitionTests
    {
        [Fact]
        public void OperatorIsFoundByRangeAndPortedNumberByBdpn()
        {
            string dir = WorkDir.Fresh();
            string phones = Path.Combine(dir, "config", "phones.xml");
            File.WriteAllText(phones, "<phones><range from='9160000000' to='9169999999' serviceId='100'/>" +
                "<range from='9030000000' to='9039999999' serviceId='101'/></phones>");
            IPhoneBase pb = new PhoneBase(phones);
            Assert.Equal("100", pb.GetId("+7 (916) 123-45-67"));
            Assert.Equal("101", pb.GetId("89031234567"));
            Assert.Equal(string.Empty, pb.GetId("9991234567"));
            Assert.Equal(string.Empty, pb.GetId("916123"));

            File.WriteAllLines(Path.Combine(dir, "bdpn.txt"), new[] { "79161234567;101", "broken line", "9037654321;100" });
            BDPN.Instanse.Load();
            string serviceId;
            Assert.True(BDPN.Instanse.TryToGetId("8 916 123 45 67", out serviceId));
            Assert.Equal("101", serviceId);
            Assert.True(BDPN.Instanse.TryToGetId("+79037654321", out serviceId) && serviceId == "100");
            Assert.False(BDPN.Instanse.TryToGetId("9161111111", out serviceId));
        }

        [Fact]
        public void MissingBasesRecognizeNothing()
        {
            string dir = WorkDir.Fresh();
            Assert.ThrowsAny<IOException>(() => new PhoneBase(Path.Combine(dir, "config", "phones.xml")));
            BDPN.Instanse.Load();
            string serviceId;
            Assert.False(BDPN.Instanse.TryToGetId("79161234567", out serviceId));
        }
    }
}
