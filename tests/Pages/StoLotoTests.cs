using System;
using Pages.Banner.StoLoto.Helpers;
using Xunit;

namespace Tests.PageHelpers
{
    public class StoLotoTests
    {
        [Fact]
        public void NewGameTakesTheDrawAndDropsThePreviousTicket()
        {
            SLGlobalValues.StartNewGame(StoLotoGame.RusLoto, 1100, new DateTime(2026, 1, 1));
            SLGlobalValues.TicketNumber = "12 34";
            SLGlobalValues.SumToPay = 150;
            SLGlobalValues.PhoneNumber = "9161234567";
            SLGlobalValues.DrawsCount = 3;
            SLGlobalValues.Multiplier = 2;

            var drawTime = new DateTime(2026, 2, 1, 20, 0, 0);
            SLGlobalValues.StartNewGame(StoLotoGame.Joker, 42, drawTime);

            Assert.Equal(StoLotoGame.Joker, SLGlobalValues.GameType);
            Assert.Equal(42, SLGlobalValues.DrawNumber);
            Assert.Equal(drawTime, SLGlobalValues.DrawTime);
            Assert.Equal(string.Empty, SLGlobalValues.TicketNumber);
            Assert.Equal(0, SLGlobalValues.SumToPay);
            Assert.Equal(string.Empty, SLGlobalValues.PhoneNumber);
            Assert.Equal(1, SLGlobalValues.DrawsCount);
            Assert.Equal(1, SLGlobalValues.Multiplier);
        }
    }
}
