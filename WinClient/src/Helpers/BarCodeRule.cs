/*
 * Describes one field of a fixed-layout barcode by key, start position and length, and holds the
 * substring last cut out for it. SummBarCodeRule adds conversion of that field into a money
 * amount. Position and length are fixed at construction, and only Value changes afterwards.
 */
namespace WinClient.Helpers
{
    public class BarCodeRule
    {
        protected string key;
        protected int beginPos;
        protected int len;
        /// <summary>
        /// Protected so SummBarCodeRule can read the parsed text directly.
        /// </summary>
        protected string value;

        public string Key { get { return key; } }
        public int BeginPos { get { return beginPos; } }
        public int Len { get { return len; } }
        public string Value { get { return value; } set { this.value = value; } }

        public BarCodeRule(string key, int beginPos, int length)
        {
            this.key = key;
            this.beginPos = beginPos;
            this.len = length;
        }
    }

    public class SummBarCodeRule : BarCodeRule
    {
        /// <summary>
        /// Divisor for the parsed digits; 100 unless the four-argument constructor sets another.
        /// </summary>
        private int moneyUnit = 100;

        public SummBarCodeRule(string key, int beginPos, int len) : base(key, beginPos, len) { }
        public SummBarCodeRule(string key, int beginPos, int len, int moneyUnit) : base(key, beginPos, len)
        {
            this.moneyUnit = moneyUnit;
        }

        public decimal GetSummValue()
        {
            decimal summ;            
            // Example: Value "12345" with moneyUnit 100 gives 123.45. Null, empty or unparsable
            // text yields 0 rather than an error; parsing follows the current culture's number
            // format.
            if (!string.IsNullOrEmpty(value) && decimal.TryParse(value, out summ))
                return (summ / moneyUnit);
            return 0M;
        }
    }
}
