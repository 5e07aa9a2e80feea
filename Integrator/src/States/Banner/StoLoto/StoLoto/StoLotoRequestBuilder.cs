/*
 * Builds the query strings sent for lottery draws, ticket reservation and ticket purchase. Draw
 * and reservation requests are built from arguments. The purchase request reads every value from
 * the static SLGlobalValues, so those values must be set before BuyTicketRequest is called.
 */
using System;
using Pages.Banner.StoLoto.Helpers;

namespace Integrator.States.Banner.StoLoto.StoLoto
{
    public static class StoLotoRequestBuilder
    {
        /// <summary>
        /// Counts whole seconds since 1970-01-01 by subtracting from UtcNow. The cast drops the
        /// fraction, so 90.7 seconds gives 90.
        /// </summary>
        private static long UnixTimeNow()
        {
            return (long)((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds);
        }

        #region Request Build

        public static string DrawGameRequest(StoLotoGame game, long drawNumber)
        {
            // The enum is sent as its integer value. A game valued 5 with draw 123 gives
            // "GAME_ID=5&DRAW_ID=123".
            return string.Format("GAME_ID={0}&DRAW_ID={1}", (int)game, drawNumber);
        }

        public static string RusLotoDrawGameXmlRequest()
        {
            // Unlike DrawGameRequest, this takes no game argument. The game id is a literal, and
            // the draw is always 0 with version 1.
            return string.Format("GAME_ID={0}&DRAW_ID=0&VERSION=1", 7103);
        }

        public static string ReserveTicketRequest(StoLotoGame game)
        {
            // Only FourFromTwenty builds a request, asking for three tickets. Every other game
            // gets an empty string, which callers must handle.
            if (game == StoLotoGame.FourFromTwenty)
            {
                var ticketsCount = 3;

                return string.Format("GAME_ID={0}&N_TICKETS_TO_RESERVE={1}&N_PREFERRED=0", (int)game, ticketsCount);
            }
            return string.Empty;
        }

        public static string BuyTicketRequest()
        {
            int betFlags = 0;

            // BET_FLAGS is 8 only for FourFromTwenty and 0 for every other game.
            if ((int)SLGlobalValues.GameType == (int)StoLotoGame.FourFromTwenty)
                betFlags = 8;

            return string.Format("REQUEST_TIME={0}&GAME_ID={1}&BET=\"{2}\"&BET_FLAGS={3}&PRICE_REQUESTED={4}&PLAYER_INFO_ID=1&PLAYER_INFO=\"{5}\"&TZ=\"{6}\"&DRAWS_NUMBER={7}&BET_MULTIPLIER={8}&PREFERRED_DRAW={9}",
                UnixTimeNow(),
                (int)SLGlobalValues.GameType,
                SLGlobalValues.TicketNumber,
                betFlags,
                SLGlobalValues.SumToPay * 100,
                "7" + SLGlobalValues.PhoneNumber,
                "+0",
                SLGlobalValues.DrawsCount,
                SLGlobalValues.Multiplier,
                SLGlobalValues.DrawNumber);
        }

        #endregion
    }
}
