/*
 * Counts coins of four denominations and derives their total value.
 */
namespace Encashments
{
    public class EncashmentCoinInfo
    {
        public int Money1 { get; set; }
        public int Money2 { get; set; }
        public int Money5 { get; set; }
        public int Money10 { get; set; }

        /// <summary>
        /// Multiplies each count by its face value. For example, 3, 2, 1 and 1 coins give 3 + 4 + 5
        /// + 10 = 22.
        /// </summary>
        public virtual int TotalSumm =>
            ((((this.Money1 + (this.Money2 * 2)) + (this.Money5 * 5)) + (this.Money10 * 10)));

        public override string ToString()
        {
            return string.Format("M1-{0}, M2-{1}, M5-{2}, M10-{3}", this.Money1, this.Money2, this.Money5, this.Money10);
        }
    }
}
