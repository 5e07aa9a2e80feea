using System;
using Comissions;
using Xunit;

namespace Tests.ClientServerTests
{
    public class CommissionRulesTests
    {
        // Everyone pays 2% (not less than 10, coins 1% more); provider 100 pays 5 flat; provider 200 pays nothing.
        const string Xml = @"<commissions defaultProfile='1'>
  <profile id='1' name='Общий' coinCommissionPercent='1'>
    <subprofile order='1' fromAmount='1' toAmount='15000' percentCommission='2' minCommission='10'/>
  </profile>
  <profile id='2' name='МТС'><subprofile order='1' fromAmount='1' toAmount='15000' fixedCommission='5'/></profile>
  <provider serviceId='100' profile='2'/>
  <provider serviceId='200' noCommission='true'/>
</commissions>";

        static readonly DateTime Noon = new DateTime(2024, 3, 1, 12, 0, 0);

        [Fact]
        public void AmountsFollowTheProvidersProfile()
        {
            var c = new Commission(Xml);
            Assert.Equal(980m, c.Get_Amount_To(1000, "999", Noon, 0));
            Assert.Equal(90m, c.Get_Amount_To(100, "999", Noon, 0));
            Assert.Equal(979m, c.Get_Amount_To(1000, "999", Noon, 100));
            Assert.Equal(995m, c.Get_Amount_To(1000, "100", Noon, 0));
            Assert.Equal(1000m, c.Get_Amount_To(1000, "200", Noon, 0));

            Assert.Equal(1000m, c.Get_Amount_From(980, "999", Noon));
            Assert.Equal(1005m, c.Get_Amount_From(1000, "100", Noon));
            Assert.Equal(1000m, c.Get_Amount_From(1000, "200", Noon));
        }

        [Fact]
        public void NoRuleMeansNoCommissionAndABrokenRuleIsRefused()
        {
            var c = new Commission(Xml);
            Assert.Equal(20000m, c.Get_Amount_To(20000, "999", Noon, 0));
            Assert.Equal(500m, new Commission("<commissions></commissions>").Get_Amount_To(500, "999", Noon, 0));
            Assert.Equal(500m, new Commission().Get_Amount_From(500, "999", Noon));
            Assert.Throws<FormatException>(() => new Commission(Xml.Replace("profile='2'/>", "profile='3'/>")));
        }
    }
}
