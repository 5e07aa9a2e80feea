/*
 * Turns a 15-character reel combination into the symbol strings of the selected paylines, five
 * characters per line, one from each reel. Positions run three per reel, so reel k holds indices
 * 3k to 3k+2, row 1 to row 3. Each larger line count builds on the list of the next smaller one,
 * so line order, and with it the 1-based line numbers reported by scoring, stays the same across
 * line counts.
 */
using System.Collections.Generic;

namespace SLotControl.Algorithms
{
    class LineHelper
    {
        /// <summary>
        /// The private builders read the combination from here instead of taking it as a parameter,
        /// so GetLines must set it before dispatching.
        /// </summary>
        string Combination { get; set; }

        /// <summary>
        /// The combination needs at least 15 characters or indexing throws; any LineCount other
        /// than the five listed returns null.
        /// </summary>
        public List<string> GetLines(string comb, SLotControl.LineCount lc)
        {
            Combination = comb;
            switch (lc)
            {
                case SLotControl.LineCount.Line1:
                    return GetLines1();

                case SLotControl.LineCount.Line3:
                    return GetLines3();

                case SLotControl.LineCount.Line5:
                    return GetLines5();

                case SLotControl.LineCount.Line7:
                    return GetLines7();

                case SLotControl.LineCount.Line9:
                    return GetLines9();

                default:
                    return null;
            }
        }

        /// <summary>
        /// Middle row: offset 1 on each reel.
        /// </summary>
        private List<string> GetLines1()
        {
            return new List<string>
            {
                Combination[1].ToString() + Combination[4].ToString() + Combination[7].ToString() + Combination[10].ToString() + Combination[13].ToString()
            };
        }

        private List<string> GetLines3()
        {
            //2 строка
            var list = GetLines1();

            list.Add(Combination[0].ToString() + Combination[3].ToString() + Combination[6].ToString() + Combination[9].ToString() + Combination[12].ToString()); //1 строка        
            list.Add(Combination[2].ToString() + Combination[5].ToString() + Combination[8].ToString() + Combination[11].ToString() + Combination[14].ToString()); //3 строка

            return list;

        }

        private List<string> GetLines5()
        {
            var list = GetLines3();

            // V shapes across the reels: rows 1, 2, 3, 2, 1 and rows 3, 2, 1, 2, 3.
            list.Add(Combination[0].ToString() + Combination[4].ToString() + Combination[8].ToString() + Combination[10].ToString() + Combination[12].ToString());
            list.Add(Combination[2].ToString() + Combination[4].ToString() + Combination[6].ToString() + Combination[10].ToString() + Combination[14].ToString());

            return list;
        }

        private List<string> GetLines7()
        {
            var list = GetLines5();

            // Rows 1, 1, 2, 1, 1 and rows 3, 3, 2, 3, 3: the outer rows dip to the middle on reel
            // 3.
            list.Add(Combination[0].ToString() + Combination[3].ToString() + Combination[7].ToString() + Combination[9].ToString() + Combination[12].ToString());
            list.Add(Combination[2].ToString() + Combination[5].ToString() + Combination[7].ToString() + Combination[11].ToString() + Combination[14].ToString());

            return list;
        }

        private List<string> GetLines9()
        {
            var list = GetLines7();

            // Rows 2, 1, 1, 1, 2 and rows 2, 3, 3, 3, 2.
            list.Add(Combination[1].ToString() + Combination[3].ToString() + Combination[6].ToString() + Combination[9].ToString() + Combination[13].ToString());
            list.Add(Combination[1].ToString() + Combination[5].ToString() + Combination[8].ToString() + Combination[11].ToString() + Combination[13].ToString());

            return list;
        }
    }
}
