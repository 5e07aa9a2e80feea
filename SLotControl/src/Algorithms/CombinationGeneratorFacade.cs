/*
 * Produces a spin result by drawing combinations from CombinationGenerator5 and scoring them with
 * WinCombinationBase2, redrawing until no single line pays 30 credits or more.
 */
using System;
using System.Collections.Generic;

namespace SLotControl.Algorithms
{
    public static class CombinationGeneratorFacade
    {
        private static Random RandomGenerator = new Random();



        public static string GetCombination(SLotControl.LineCount lines, out List<int> winLines, out int win)
        {
            ICombinationGenerator cg = new CombinationGenerator5();
            IWinCombinationBase c = new WinCombinationBase2();

            var comb = string.Empty;
            win = 0;
            var rand = 0;
            // rand receives the largest single-line payout, so a draw with a line paying 50 is
            // thrown away and redrawn.
            do
            {
                comb = cg.GetCombination();
                win = c.GetWin(comb, lines, out winLines, out rand);
            } while (rand >= 30);

            return comb;
        }
    }
}
