/*
 * Scores a reel combination against a fixed paytable of symbols a to h that pays for 3, 4 or 5
 * matches. LineHelper first cuts the combination into paylines, and each line is then priced by a
 * lookup in the shared Items table, keyed by symbol and exact count. WinCombinationBase counts
 * every occurrence of a symbol anywhere on the line, while WinCombinationBase2 counts only
 * unbroken runs from the left and right ends, with 'g' filling in for other symbols, and pays the
 * better end. Both return the total credits and report the paying line numbers and the biggest
 * single-line payout through out parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SLotControl.Algorithms
{
    public class WinCombinationBase : IWinCombinationBase
    {
        /// <summary>
        /// Shared by all instances and subclasses; it is filled once by the static constructor and
        /// searched with FirstOrDefault, so the first entry for a symbol and count is the one used.
        /// </summary>
        protected static List<WinCombination> Items { get; set; }


        /// <summary>
        /// Runs once before the class is first used; for each count, credits rise from 'a' up to
        /// 'h'.
        /// </summary>
        static WinCombinationBase()
        {
            Items = new List<WinCombination>();

            Items.Add(new WinCombination { Symbol = "a", Count = 3, WinCredits = 2 });
            Items.Add(new WinCombination { Symbol = "a", Count = 4, WinCredits = 3 });
            Items.Add(new WinCombination { Symbol = "a", Count = 5, WinCredits = 10 });
            Items.Add(new WinCombination { Symbol = "b", Count = 3, WinCredits = 3 });
            Items.Add(new WinCombination { Symbol = "b", Count = 4, WinCredits = 5 });
            Items.Add(new WinCombination { Symbol = "b", Count = 5, WinCredits = 20 });
            Items.Add(new WinCombination { Symbol = "c", Count = 3, WinCredits = 5 });
            Items.Add(new WinCombination { Symbol = "c", Count = 4, WinCredits = 10 });
            Items.Add(new WinCombination { Symbol = "c", Count = 5, WinCredits = 50 });
            Items.Add(new WinCombination { Symbol = "d", Count = 3, WinCredits = 10 });
            Items.Add(new WinCombination { Symbol = "d", Count = 4, WinCredits = 30 });
            Items.Add(new WinCombination { Symbol = "d", Count = 5, WinCredits = 100 });
            Items.Add(new WinCombination { Symbol = "e", Count = 3, WinCredits = 20 });
            Items.Add(new WinCombination { Symbol = "e", Count = 4, WinCredits = 50 });
            Items.Add(new WinCombination { Symbol = "e", Count = 5, WinCredits = 200 });
            Items.Add(new WinCombination { Symbol = "f", Count = 3, WinCredits = 30 });
            Items.Add(new WinCombination { Symbol = "f", Count = 4, WinCredits = 100 });
            Items.Add(new WinCombination { Symbol = "f", Count = 5, WinCredits = 500 });
            Items.Add(new WinCombination { Symbol = "g", Count = 3, WinCredits = 100 });
            Items.Add(new WinCombination { Symbol = "g", Count = 4, WinCredits = 500 });
            Items.Add(new WinCombination { Symbol = "g", Count = 5, WinCredits = 2000 });
            Items.Add(new WinCombination { Symbol = "h", Count = 3, WinCredits = 200 });
            Items.Add(new WinCombination { Symbol = "h", Count = 4, WinCredits = 1000 });
            Items.Add(new WinCombination { Symbol = "h", Count = 5, WinCredits = 5000 });
        }

        /// <summary>
        /// Sums credits over all selected lines; maxWin is the largest single table entry matched,
        /// and linesWin holds 1-based positions in LineHelper's list.
        /// </summary>
        public virtual int GetWin(string combination, LineCount lc, out List<int> linesWin, out int maxWin)
        {
            int win = 0;
            var Lines = new LineHelper().GetLines(combination, lc);
            var lineNumber = 0;
            linesWin = new List<int>();
            maxWin = 0;
            foreach (var line in Lines)
            {
                lineNumber++;
                var symArray = line.ToCharArray();
                List<char> handledList = new List<char>();

                for (var i = 0; i < line.Length; i++)
                {
                    var symbol = line[i];
                    // handledList stops a symbol from being scored again at its later positions.
                    if (!handledList.Contains(symbol))
                    {
                        handledList.Add(symbol);
                        // Counts matches anywhere on the line, not only adjacent ones: 'abaca' has
                        // three 'a' and pays 2.
                        var count = symArray.Count(x => symbol == x);
                        var wincomb = Items.FirstOrDefault(x => x.Symbol == symbol.ToString() && x.Count == count);
                        if (wincomb != null)
                        {
                            win += wincomb.WinCredits;
                            if(wincomb.WinCredits > maxWin){
                                maxWin = wincomb.WinCredits;
                            }
                            // With five symbols per line, at most one symbol can reach a count of
                            // 3, so each line number is added at most once.
                            linesWin.Add(lineNumber);
                        }
                    }
                }
            }
            return win;
        }
    }

    /// <summary>
    /// Pays for runs anchored at either end of a line instead of scattered counts.
    /// </summary>
    public class WinCombinationBase2 : WinCombinationBase
    {
        public override int GetWin(string combination, LineCount lc, out List<int> linesWin, out int maxWin)
        {
            int win = 0;
            var Lines = new LineHelper().GetLines(combination, lc);
            linesWin = new List<int>();
            var lineNumber = 0;
            maxWin = 0;
            foreach (var line in Lines)
            {
                lineNumber++;
                // The anchor is the first non-'g' character; an all-'g' line is scored as 'g'
                // itself, so 'ggggg' counts five and pays 2000.
                char left = GetLeft(line);
                int leftCount = 0;
                for (var charNumber = 0; charNumber < line.Length; charNumber++)
                {
                    // The run stops at the first character that is neither the anchor nor a 'g';
                    // 'g' fills in for any anchor except 'h' and 'i', so 'ggccd' counts 4 for 'c'.
                    if (line[charNumber] != left && !(line[charNumber] == 'g' && left != 'h' && left != 'i'))
                    {
                        break;
                    }
                    leftCount++;
                }
                char right = GetRight(line);
                int rightCount = 0;
                // When the left run already spans the whole line with the same symbol, the right
                // scan is skipped and rightCount stays 0, which matches no table entry.
                if ((right != left) || (right == left && leftCount < 5)) // Костыль, костылище. Чтобы не умножались 5 плохой выигрыш
                {
                    for (var charNumber = line.Length - 1; charNumber >= 0; charNumber--)
                    {
                        if (line[charNumber] != right && !(line[charNumber] == 'g' && right != 'h' && right != 'i'))
                        {
                            break;
                        }
                        rightCount++;
                    }
                }


                var winL = 0;
                var winR = 0;
                // The lookup needs the exact run length, so runs shorter than 3 find nothing.
                var wincomb = Items.FirstOrDefault(x => x.Symbol == left.ToString() && x.Count == leftCount);
                if (wincomb != null)
                {
                    winL = wincomb.WinCredits;
                    
                    linesWin.Add(lineNumber);
                }

                var wincombR = Items.FirstOrDefault(x => x.Symbol == right.ToString() && x.Count == rightCount);
                if (wincombR != null)
                {
                    winR = wincombR.WinCredits;
                    // Keeps the line number from being listed twice when both ends pay.
                    if(!linesWin.Contains(lineNumber)){
                        linesWin.Add(lineNumber);
                    }
                }

                if (winL + winR > 0)
                {
                    // Only the better end is paid, and ties go to the right: 'ccgdd' gives c×3 = 5
                    // on the left and d×3 = 10 on the right, so the line adds 10.
                    if (winL > winR)
                    {
                        win += winL;
                        if(winL > maxWin) {                            
                            maxWin = winL;
                        }
                    }
                    else
                    {
                        win += winR;
                        if(winR > maxWin) {
                            maxWin = winR;
                        }
                    }
                }
            }
            return win;
        }

        /// <summary>
        /// Throws ApplicationException for null or empty input; the lines that GetWin passes in
        /// always have five characters.
        /// </summary>
        protected virtual char GetLeft(string combination)
        {
            if (string.IsNullOrEmpty(combination))
            {
                throw new ApplicationException("IsNullOrEmpty");
            }

            foreach (var symbol in combination)
            {
                if (symbol != 'g')
                {
                    return symbol;
                }
            }
            return 'g';
        }

        /// <summary>
        /// Mirror of GetLeft that scans from the end, so 'aabgg' yields 'b'.
        /// </summary>
        protected virtual char GetRight(string combination)
        {
            if (string.IsNullOrEmpty(combination))
            {
                throw new ApplicationException("IsNullOrEmpty");
            }
            for (var symbolNumber = combination.Length - 1; symbolNumber >= 0; symbolNumber--)
            {
                if (combination[symbolNumber] != 'g')
                {
                    return combination[symbolNumber];
                }
            }
            return 'g';
        }
    }

    /// <summary>
    /// One paytable row: Symbol is compared with a line character through ToString, Count is the
    /// exact run or occurrence count, and WinCredits is the payout; the setters are internal, so
    /// rows can only be built inside this assembly.
    /// </summary>
    public class WinCombination
    {
        public string Symbol { get; internal set; }
        public int Count { get; internal set; }
        public int WinCredits { get; internal set; }
    }
}
