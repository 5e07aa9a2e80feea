/*
 * Counts items of eleven denominations, from 1 to 5000, and derives their total value and a text
 * summary.
 */
namespace Encashments
{
    public class EncashmentFullInfo
    {
        public int Money1 { get; set; }
        public int Money2 { get; set; }
        public int Money5 { get; set; }
        public int Money10 { get; set; }
        public int Money50 { get; set; }
        public int Money100 { get; set; }
        public int Money500 { get; set; }
        public int Money1000 { get; set; }
        public int Money5000 { get; set; }
        public int Money200 { get; set; }
        public int Money2000 { get; set; }

        /// <summary>
        /// The hex literals 0x3e8, 0x1388 and 0x7d0 are 1000, 5000 and 2000. For example, two 1000s
        /// and one 200 give 2200. The int sum wraps on overflow in an unchecked context.
        /// </summary>
        public virtual int TotalSumm =>
            (((((((((((this.Money1 + (this.Money2 * 2)) + (this.Money5 * 5)) + (this.Money10 * 10)) + (this.Money50 * 50)) + (this.Money100 * 100)) + (this.Money500 * 500)) + (this.Money1000 * 0x3e8)) + (this.Money5000 * 0x1388)) + (this.Money200 * 200)) + (this.Money2000 * 0x7d0)));

        public override string ToString()
        {
            // M200 and M2000 come last in the text, after M5000.
            return string.Format("M1-{0}, M2-{1}, M5-{2}, M10-{3}, M50-{4}, M100-{5}, M500-{6}, M1000-{7}, M5000-{8}, M200-{9}, M2000-{10}", new object[] { this.Money1, this.Money2, this.Money5, this.Money10, this.Money50, this.Money100, this.Money500, this.Money1000, this.Money5000, this.Money200, this.Money2000 });
        }
    }
}
