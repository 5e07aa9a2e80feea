/*
 * Represents a playing card as a rank and a suit code. The suit code picks an image folder under
 * the working directory, and the rank names the file. Cards compare with each other by rank alone.
 */
using System;
using UISlotControl.Properties;

namespace UISlotControl
{
    public class Card
    {
        public int Weight { get; set; }

        public Byte CardType { get; set; }

        private readonly string PATH = System.Environment.CurrentDirectory + @"\Rent\Loto\cards\";

        public string Image
        {
            get
            {
                // Suit codes 1, 2 and 3 each pick their own folder, and every other value, 0 and 4
                // included, falls to the last folder. Example: CardType 2 with Weight 7 gives PATH
                // plus chervi\7.png.
                if (CardType == 1)
                {
                    return PATH + @"bubi\" + Weight  + ".png";
                }
                else
                    if (CardType == 2)
                    {
                        return PATH + @"chervi\" + Weight + ".png";
                    }
                    else
                        if (CardType == 3)
                        {
                            return PATH + @"kresti\" + Weight + ".png";
                        }
                        else
                        {
                            return PATH + @"piki\" + Weight + ".png";
                        }
            }
        }

        /// <summary>
        /// Only Weight is compared, so cards of different suits with equal rank count as equal.
        /// Both operands must be non-null, because Weight is read directly.
        /// </summary>
        public static bool operator == (Card left, Card right)
        {
            return left.Weight == right.Weight;
        }

        public static bool operator != (Card left, Card right)
        {
            return left.Weight != right.Weight;
        }

        public static bool operator >  (Card left, Card right)
        {
            return left.Weight > right.Weight;
        }

        public static bool operator <  (Card left, Card right)
        {
            return left.Weight < right.Weight;
        }
    }
}
