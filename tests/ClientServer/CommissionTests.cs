using System;
using System.Collections.Generic;
using System.Linq;
using Comissions;
using Xunit;

namespace Tests.ClientServerTests
{
    public class CommissionTests
    {
        // 08:00-19:59: up to 1000 at 2% + 5 (not less than 10, not more than 15); above, 1%. 20:00-23:59: 3%.
        private static ProfileItem Profile()
        {
            var p = new ProfileItem(1);
            p.AddSubprofile(new SubProfileItem(1, 8, 0, 19, 59, 1, 1000, 2, 5, 10, 15));
            p.AddSubprofile(new SubProfileItem(2, 8, 0, 19, 59, 1000, 15000, 1, 0, null, null));
            p.AddSubprofile(new SubProfileItem(3, 20, 0, 23, 59, 1, 15000, 3, 0, null, null));
            return p;
        }

        [Theory]
        [InlineData("12:00", 100, 10)]     // 2 + 5 = 7 is raised to the minimum
        [InlineData("12:00", 400, 13)]
        [InlineData("12:00", 900, 15)]     // 23 is cut to the maximum
        [InlineData("12:00", 1000, 15)]    // the edge value belongs to the first matching row
        [InlineData("19:59:59", 5000, 50)]
        [InlineData("23:59:30", 500, 15)]
        public void ProviderCommissionComesFromItsProfile(string time, int amount, int commission)
        {
            var provider = new LimitedProvider { ServiceID = "100", Profile = Profile() };
            var at = DateTime.Parse("2024-03-01 " + time);
            var row = provider.Profile.ExecuteSubprofile(amount, at);
            Assert.Equal(commission, row.GetCommission(amount));
            Assert.Same(provider.Profile, row.ProfileItem);
        }

        [Fact]
        public void NoRowOutsideRangesOrHours()
        {
            var p = Profile();
            Assert.Null(p.ExecuteSubprofile(500, DateTime.Parse("2024-03-01 07:59:59")));
            Assert.Null(p.ExecuteSubprofile(20000, DateTime.Parse("2024-03-01 12:00")));
            Assert.Null(p.ExecuteSubprofile(0.5m, DateTime.Parse("2024-03-01 12:00")));
            p.Subprofiles = null;
            Assert.Null(p.ExecuteSubprofile(500, DateTime.Parse("2024-03-01 12:00")));
        }

        [Fact]
        public void AmountToPayIsFoundFromAmountToCredit()
        {
            var min = new MinProvider { ServiceID = "7b", Profile = Profile() };
            SubProfileItem row = min.Profile.Subprofiles[1];
            Assert.Equal(1000m, new SubProfileItem(1, 0, 0, 23, 59, 0, 9999, 3, 0, null, null).GetAmountFrom(970));
            Assert.Equal(2030.30m, row.GetAmountFrom(2010));               // 2010 / 0.99, rounded to kopecks
            Assert.Equal(110m, min.Profile.Subprofiles[0].GetAmountFrom(100));   // commission raised to 10
            Assert.Equal(515m, min.Profile.Subprofiles[0].GetAmountFrom(500));   // capped at 15
        }

        [Theory]
        [InlineData("7b", 15)]
        [InlineData("1", 15)]
        [InlineData("71", 15.15)]
        public void SpecialProvidersTakeWholeCommission(string serviceId, decimal expected)
        {
            var provider = new Provider { ServiceID = serviceId };
            decimal commission = Profile().ExecuteSubprofile(505, DateTime.Parse("2024-03-01 21:00")).GetCommission(505);   // 3% = 15.15
            Assert.Equal(expected, new SpecialCommissionCorecter().GetSumm(commission, provider.ServiceID));
        }

        [Fact]
        public void CommissionIsDescribedToTheCustomer()
        {
            var rows = Profile().Subprofiles;
            Assert.Equal("составляет 2% + 5 р, но не менее 10 р и не более 15 р", ParserTests.InRussian(() => rows[0].Commission()));
            Assert.Equal("составляет 1%", rows[1].Commission());
            Assert.Equal("не взымается, но не более 3 р", new SubProfileItem { MaxCommission = 3 }.Commission());
            Assert.Equal("составляет 5 р", new SubProfileItem { FixedCommission = 5 }.Commission());
            var range = ParserTests.InRussian(() => new CommissionTextDescription(100, 500.5m, "1%"));
            Assert.True(range.PaymentSummExists);
            Assert.Equal("от 100 до 500,5", range.Ps);
            Assert.False(new CommissionTextDescription("без комиссии").PaymentSummExists);
        }

        [Fact]
        public void ProvidersSortByNameAndRowsByOrder()
        {
            var list = new List<Provider> { new Provider { Name = "Мегафон" }, new Provider { Name = "Билайн" }, new Provider { Name = "МТС" } };
            list.Sort();
            Assert.Equal(new[] { "Билайн", "Мегафон", "МТС" }, list.Select(p => p.Name));
            var rows = Profile().Subprofiles.Reverse().ToList();
            rows.Sort();
            Assert.Equal(new[] { 1, 2, 3 }, rows.Select(r => r.Order));
        }
    }
}
