/*
 * Splits a fixed-layout barcode string into named fields. Each BarCodeRule gives a key, a start
 * position and a length, and ApplyString copies the matching substring into every rule's Value.
 * The rules are kept in a dictionary keyed by rule key, so callers read the parsed fields back
 * through Rules. Clear resets the values to null between scans.
 */
using System.Collections.Generic;
namespace WinClient.Helpers
{
    public class BarCode
    {
        private int maxLen;
        /// <summary>
        /// Keys must be unique: the constructor adds with Dictionary.Add, which throws
        /// ArgumentException on a repeated key.
        /// </summary>
        private Dictionary<string,BarCodeRule> rules = new Dictionary<string, BarCodeRule>();

        public int MaxLen { get { return maxLen; } }
        public Dictionary<string, BarCodeRule> Rules { get { return rules; } }

        /// <summary>
        /// maxLen is only stored and exposed through MaxLen; each rule passed in is added under its
        /// own Key.
        /// </summary>
        public BarCode(int maxLen, params BarCodeRule[] rules)
        {
            this.maxLen = maxLen;
            foreach (BarCodeRule rule in rules)
            {
                this.rules.Add(rule.Key, rule);
            }
        }

        /// <summary>
        /// Заполняет вход. параметры по штрихкоду
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public bool ApplyString(string barcode)
        {
            bool success = false;
            try
            {
                foreach (KeyValuePair<string, BarCodeRule> rule in rules)
                {
                    // Example: a rule with BeginPos 2 and Len 4 applied to "AB1234CD" gets "1234".
                    // A barcode too short for a rule makes Substring throw, which ends the loop;
                    // rules already visited keep their new values and the rest keep their old
                    // ones.
                    rule.Value.Value = barcode.Substring(rule.Value.BeginPos, rule.Value.Len);
                }
                success = true;
            }
            catch { }

            // False for a null or too-short barcode; with no rules at all the loop does nothing
            // and the result is true.
            return success;
        }

        /// <summary>
        /// Очестить вход. парам.
        /// </summary>
        public void Clear()
        {
            if (rules != null)
            {
                foreach (KeyValuePair<string, BarCodeRule> rule in rules)
                {
                    // Only the parsed values are reset; each rule's key, position and length stay
                    // as built.
                    rule.Value.Value = null;
                }
            }
        }
    }
}
