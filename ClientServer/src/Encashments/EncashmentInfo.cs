/*
 * Counts notes of nine denominations, from 5 to 5000, and derives their total value and a text
 * summary. There are no counts for 1 or 2.
 */
namespace Encashments
{
    public class EncashmentInfo
    {
        public int Money10 { get; set; }
        public int Money100 { get; set; }
        public int Money1000 { get; set; }
        public int Money200 { get; set; }
        public int Money2000 { get; set; }
        public int Money5 { get; set; }
        public int Money50 { get; set; }
        public int Money500 { get; set; }
        public int Money5000 { get; set; }

        /// <summary>
        /// Uses the same weighting as EncashmentFullInfo without the 1 and 2 terms. For example,
        /// one 5000 and two 50s give 5100.
        /// </summary>
        public virtual int TotalSumm =>
            (((((((((this.Money5 * 5) + (this.Money10 * 10)) + (this.Money50 * 50)) + (this.Money100 * 100)) + (this.Money500 * 500)) + (this.Money1000 * 0x3e8)) + (this.Money5000 * 0x1388)) + (this.Money200 * 200)) + (this.Money2000 * 0x7d0));

        public override string ToString()
        {
            // Values print in the listed order, not in declaration order.
            return string.Format("M5-{0}, M10-{1}, M50-{2}, M100-{3}, M500-{4}, M1000-{5}, M5000-{6}, M200-{7}, M2000-{8}", new object[] { this.Money5, this.Money10, this.Money50, this.Money100, this.Money500, this.Money1000, this.Money5000, this.Money200, this.Money2000 });
        }
    }
}
