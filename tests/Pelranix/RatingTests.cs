using ClientServer;
using pelranix;
using Xunit;

namespace Tests.Pelranix
{
    [Collection("WorkDir")]
    public class RatingTests
    {
        [Fact]
        public void ServerTopKeepsPlacesItLeavesEmpty()
        {
            WorkDir.Fresh();
            var top = new TopProvidersManager(Country.RU);
            Assert.Empty(top.TOP5);
            top.SetCustomTop(new long?[] { 10, 20, 30, 40, 50, 60, 70 });
            top.SetCustomTop(new long?[] { 11, null, null, null, null, null });

            var reloaded = new TopProvidersManager(Country.RU);
            Assert.Equal(new long[] { 11, 20, 30, 40, 50 }, reloaded.TOP5);
            Assert.Equal(new long[] { 11, 20, 30, 40, 50, 60, 70 }, reloaded.TOP8);
            Assert.Equal(reloaded.TOP12, TopProviders36.GetTotalTop());
        }

        [Fact]
        public void MenuRatingCountsChoices()
        {
            WorkDir.Fresh();
            MenuRatingService.IncrementCount(7);
            MenuRatingService.IncrementCount(5);
            MenuRatingService.IncrementCount(5);
            Assert.Equal(new long[] { 5, 7 }, MenuRatingService.GetTOP().GetRange(0, 2));
            Assert.Equal(2, MenuRatingService.GetItems()[5]);
        }
    }
}
