using ClientServer;
using System;
using System.Text;

namespace devices
{
    /// <summary>
    /// Extracts a numeric balance from an operator USSD reply; each provider has its own reply
    /// layout and encoding.
    /// </summary>
    public class BalanceParser
    {
        /// <summary>
        /// Returns -1000 when nothing can be parsed, so callers can tell a failed read from a real
        /// zero or negative balance. Any exception inside is swallowed into that value.
        /// </summary>
        public decimal GetBalance(SimProvider provider, string notDecodedBalance, Country country)
        {
            decimal result = -1000;

            try
            {
                string balanceString = "";
                if (provider == SimProvider.OBMENO)
                {
                    // OBMENO replies are first decoded whole; if that yields no number, the text
                    // after the +CUSD header is decoded instead.
                    balanceString = GetBalanceOBMENO(DecodeString(notDecodedBalance));

                    if (!CheckValue(balanceString))
                    {
                        balanceString = this.GetBalanceOBMENO(DecodeString(SplitCUSD(notDecodedBalance)));
                    }
                }
                if (provider == SimProvider.Beeline)
                {
                    if (country == Country.Russia)
                    {
                        balanceString = GetBalanceBeeline(DecodeString(SplitCUSD(notDecodedBalance)));
                    }
                    if (country == Country.Kazahstan)
                        balanceString = this.GetBalanceBeelineKZ(SplitCUSD(notDecodedBalance));
                }
                if (provider == SimProvider.Megafon)
                {
                    // Megafon tries three shapes in turn: the whole reply decoded, the +CUSD part
                    // decoded, then the +CUSD part as plain text. Each step runs only when the
                    // previous result does not parse.
                    balanceString = this.GetBalanceMegafon(DecodeString(notDecodedBalance));

                    if (!CheckValue(balanceString))
                    {
                        balanceString = this.GetBalanceMegafon(DecodeString(SplitCUSD(notDecodedBalance)));
                    }

                    if (!CheckValue(balanceString))
                    {
                        balanceString = this.GetBalanceMegafon(SplitCUSD(notDecodedBalance));
                    }
                }
                if (provider == SimProvider.TELE2)
                {
                    if (country == Country.Russia)
                    {
                        balanceString = this.GetBalanceTELE2(DecodeString(notDecodedBalance));
                    }
                    if (country == Country.Kazahstan)
                        balanceString = this.GetBalanceTELE2KZ(notDecodedBalance);
                }
                if (provider == SimProvider.ACTIV)
                {
                    balanceString = this.GetBalanceActiv(SplitCUSD(notDecodedBalance));
                }
                if (provider == SimProvider.KCELL)
                {
                    balanceString = this.GetBalanceKCell(DecodeString(SplitCUSD(notDecodedBalance)));
                }
                if (provider == SimProvider.Motiv)
                {
                    balanceString = this.GetBalanceMotiv(SplitCUSD(notDecodedBalance));
                }
                if (provider == SimProvider.RosTelecom)
                {
                    balanceString = this.GetBalanceRostelecom(SplitCUSD(notDecodedBalance));
                }
                if (provider == SimProvider.TMCELL)
                {
                    balanceString = this.GetBalanceTMCELL(DecodeString(notDecodedBalance));
                }
                if (provider == SimProvider.TMMTS)
                {
                    balanceString = this.GetBalanceTMMTS(DecodeString(notDecodedBalance));
                }
                // Decimal separators are tried both ways because the current culture may expect
                // either a comma or a dot; for example "12.50" is first tried as "12,50".
                if (balanceString != "")
                {
                    try
                    {
                        result = decimal.Parse(balanceString.Replace(".", ","));
                    }
                    catch
                    {
                        try
                        {
                            result = decimal.Parse(balanceString.Replace(",", "."));
                        }
                        catch
                        { }
                    }
                }
            }
            catch
            { }

            return result;
        }

        /// <summary>
        /// Takes the text between the "balansynyz" marker plus one separator character and the
        /// character before "manat". A missing marker yields a bad range, the exception is
        /// swallowed and an empty string returned.
        /// </summary>
        private string GetBalanceTMCELL(string balance)
        {
            string res = string.Empty;
            try
            {
                balance = balance.ToLower();

                int start = balance.IndexOf("balansynyz");
                int tenge = balance.IndexOf("manat");
                start += 11;
                tenge -= 1;

                string last = balance.Substring(start, tenge - start);
                res = last.Trim();
            }
            catch
            { }
            return res;
        }

        private string GetBalanceTMMTS(string balance)
        {
            string res = string.Empty;
            try
            {
                balance = balance.ToLower();

                int start = balance.IndexOf("balans");
                int tenge = balance.IndexOf("man");
                start += 7;
                tenge -= 1;

                string last = balance.Substring(start, tenge - start);
                res = last.Trim();
            }
            catch
            { }
            return res;
        }

        private string GetBalanceBeelineKZ(string balance)
        {
            try
            {
                balance = balance.ToLower();

                string result = string.Empty;

                // The marker with a trailing space is tried first; if absent, the colon form is
                // tried. The number runs up to the next space after at least one character.
                string startKey = "balans ";
                int startPosition = balance.IndexOf(startKey);
                if (startPosition == -1)
                {
                    startKey = "balans: ";
                    startPosition = balance.IndexOf(startKey);
                }
                if (startPosition != -1)
                {
                    int end = startPosition + startKey.Length;
                    int endPosition = balance.IndexOf(" ", end + 1);
                    if (endPosition != -1)
                        return balance.Substring(end, endPosition - end).Trim();
                }

                return result;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Takes the last space-separated word before the "B3" marker; without the marker Substring
        /// throws and an empty string is returned.
        /// </summary>
        private string GetBalanceKCell(string balance)
        {
            string result;
            try
            {
                result = balance.Substring(0, balance.IndexOf("B3"));
                int index = result.LastIndexOf(" ") + 1;
                result = result.Substring(index, result.Length - index);
            }
            catch
            {
                result = string.Empty;
            }
            return result;
        }

        private string GetBalanceActiv(string balance)
        {
            // The reply is a run of four-digit hex code units; the ",72" suffix and quotes are
            // stripped so the length is a multiple of four. Each group gets a "%u" prefix so
            // UrlDecode turns, for example, "0031" into "1".
            balance = balance.Replace(",72", string.Empty).Replace("\"", string.Empty);

            try
            {
                if ((balance.Length % 4) == 0)
                {
                    string newbalance = string.Empty;
                    for (int i = 0; i < balance.Length; i++)
                    {
                        if (i == 0 || (i % 4) == 0)
                            newbalance += "%u";

                        newbalance += balance[i];
                    }

                    newbalance = System.Web.HttpUtility.UrlDecode(newbalance, Encoding.UTF8);

                    if (newbalance.Contains("Баланс:"))
                    {
                        int start = newbalance.IndexOf("Баланс:") + "Баланс:".Length;
                        int end = newbalance.IndexOf(" ", start);
                        return newbalance.Substring(start, end - start);
                    }
                }
            }
            catch
            { }

            return string.Empty;
        }

        private string GetBalanceKZ(string balance)
        {
            try
            {
                string result = string.Empty;

                int end = balance.IndexOf(" ");
                result = balance.Substring(0, end);
                result = result.Trim();

                return result;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Balance lies between "balans:" and "kz" in the lowercased reply.
        /// </summary>
        private string GetBalanceTELE2KZ(string balance)
        {
            try
            {
                string result = string.Empty;

                string key = "balans:";
                balance = balance.ToLower();

                int start = balance.IndexOf(key) + key.Length;
                int end = balance.IndexOf("kz");

                result = balance.Substring(start, end - start);
                result = result.Trim();

                return result;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Walks backwards from the first 'r' and stops at the second non-digit, so one separator
        /// such as a decimal point stays inside the number. A leading '-' is kept to preserve
        /// negative balances; for "Balans:-12.5r" the result is "-12.5".
        /// </summary>
        private string GetBalanceOBMENO(string balance)
        {
            try
            {
                if (balance.IndexOf("r") > 0)
                {
                    string tmp = balance.Remove(balance.IndexOf("r"));
                    string str = "";
                    bool first = true;
                    int temp = 0;
                    for (int i = tmp.Length - 1; i > 0; i--)
                    {
                        if (!char.IsDigit(tmp[i]))
                        {
                            if (first)
                            {
                                first = false;
                            }
                            else
                            {
                                temp = i;
                                break;
                            }
                        }
                    }
                    int n = tmp.Length;
                    if (tmp[temp] == '-')
                    {
                        str = tmp.Substring(temp, n - temp);
                    }
                    else
                    {
                        str = tmp.Substring(temp + 1, n - temp - 1);
                    }
                    return str;
                }
                else if (balance.Contains("A:"))
                {
                    int a = balance.IndexOf("A:") + 2;
                    int tenge = balance.IndexOf("@");
                    return balance.Substring(a, tenge - a);
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
        private string GetBalanceBeeline(string balance)
        {
            // A reply containing a parenthesis and "101" is reported as the value 101 directly.
            if (balance.Contains("(") && balance.Contains("101"))
                return "101";
            // Finds the first dot preceded by a digit and returns the run of digits and dots
            // around it. The 100 iterations bound the search; any index out of range ends it with
            // an empty result.
            if (balance.Contains("."))
            {
                int start = 0;

                for (int c = 0; c < 100; c++)
                {
                    try
                    {
                        int dotPosition = balance.IndexOf('.', start);
                        if (dotPosition == -1)
                            break;
                        if (!char.IsDigit(balance[dotPosition - 1]))
                        {
                            start = dotPosition + 1;
                            continue;
                        }

                        //1000 руб, действующих до

                        int beg = dotPosition - 1;

                        for (; beg >= 0; beg--)
                        {
                            if (!char.IsDigit(balance[beg]))
                                break;
                        }

                        string result = string.Empty;
                        for (int i = beg + 1; ; i++)
                        {
                            if ((!(balance[i] == '.') && !char.IsDigit(balance[i])))
                                break;

                            result += balance[i];
                        }

                        return result;
                    }
                    catch
                    {
                        break;
                    }
                }

            }
            else if (balance.Contains(","))
            {
                int start = 0;

                for (int c = 0; c < 100; c++)
                {
                    try
                    {
                        int dotPosition = balance.IndexOf(',', start);
                        if (dotPosition == -1)
                            break;
                        if (!char.IsDigit(balance[dotPosition - 1]))
                        {
                            start = dotPosition + 1;
                            continue;
                        }

                        //1000 руб, действующих до

                        int beg = dotPosition - 1;

                        for (; beg >= 0; beg--)
                        {
                            if (!char.IsDigit(balance[beg]))
                                break;
                        }

                        string result = string.Empty;
                        for (int i = beg + 1; ; i++)
                        {
                            if ((!(balance[i] == ',') && !char.IsDigit(balance[i])))
                                break;

                            result += balance[i];
                        }

                        return result;
                    }
                    catch
                    {
                        break;
                    }
                }
            }
            return string.Empty;
        }

        private string GetBalanceMegafon(string balance)
        {
            try
            {
                bool type_new = true;

                // Replies with "руб" or "p." use the older layout; the others are parsed by the
                // 'r' or '@' markers.
                if (balance.Contains("руб") || balance.Contains("p."))
                {
                    type_new = false;
                }
                try
                {
                    if (type_new)
                    {
                        if (balance.IndexOf("r") > 0)
                        {
                            string tmp = balance.Remove(balance.IndexOf("r"));

                            string str = "";
                            bool first = true;
                            int temp = 0;

                            for (int i = tmp.Length - 1; i > 0; i--)
                            {
                                if (!char.IsDigit(tmp[i]))
                                {
                                    if (first)
                                    {
                                        first = false;
                                    }
                                    else
                                    {
                                        temp = i;
                                        break;
                                    }
                                }
                            }
                            int n = tmp.Length;
                            if (tmp[temp] == '-')
                            {
                                str = tmp.Substring(temp, n - temp);
                            }
                            else
                            {
                                str = tmp.Substring(temp + 1, n - temp - 1);
                            }

                            return str;
                        }
                        if (balance.IndexOf("@.") != -1)
                        {
                            int tenge = balance.IndexOf("@.");
                            int beg = tenge - 1;

                            for (; beg >= 0; beg--)
                            {
                                if (!char.IsDigit(balance[beg]) && balance[beg] != '.')
                                    break;
                            }

                            return balance.Substring(beg + 1, tenge - beg - 1);

                        }
                        else
                        {
                            // Digits, separators and spaces before '@' are collected and spaces
                            // removed, so grouped amounts like "1 234,50" become "1234,50".
                            int tenge = balance.IndexOf("@");
                            int beg = tenge - 1;

                            for (; beg >= 0; beg--)
                            {
                                if (!char.IsDigit(balance[beg]) && balance[beg] != '.' && balance[beg] != ',' && balance[beg] != ' ')
                                    break;
                            }

                            return balance.Substring(beg + 1, tenge - beg - 1).Replace(" ", "");
                        }
                    }
                    else
                    {
                        if (balance.Contains("@"))
                        {
                            string tmp = balance.Remove(balance.IndexOf("@"));
                            string str = "";
                            bool first = true;
                            int temp = 0;
                            for (int i = tmp.Length - 1; i > 0; i--)
                            {
                                if (!char.IsDigit(tmp[i]))
                                {
                                    if (first)
                                    {
                                        first = false;
                                    }
                                    else
                                    {
                                        temp = i;
                                        break;
                                    }
                                }
                            }
                            int n = tmp.Length;

                            str = tmp.Substring(temp + 1, n - temp - 1);
                            return str;
                        }
                        else
                        {
                            int tenge = balance.IndexOf("p.");

                            if (tenge != -1)
                            {
                                int beg = balance.IndexOf("\"");
                                if (beg != -1)
                                {
                                    return balance.Substring(beg + 1, tenge - beg - 1);
                                }
                            }
                        }
                    }
                    return string.Empty;
                }
                catch
                {
                    return string.Empty;
                }
            }
            catch
            {
                return "";
            }
        }

        private string GetBalanceTELE2(string balance)
        {
            try
            {
                balance = balance.ToLower();

                #region decode balance
                // 041e0441044204300442043e043a003a00200032002e003600370020044004430431002e002)
                if (!balance.Contains("остаток") && !balance.Contains("octatok"))
                {

                    System.Collections.Generic.List<byte> res = new System.Collections.Generic.List<byte>();
                    for (int i = 0; i < balance.Length; i += 2)
                    {
                        string ch = balance.Substring(i, 2);
                        byte b = byte.Parse(ch, System.Globalization.NumberStyles.HexNumber);
                        if (b != 0)
                            res.Add(b);
                    }
                    balance = System.Text.Encoding.UTF8.GetString(res.ToArray()).ToLower();
                }
                #endregion

                int startIndex = balance.IndexOf("остаток");
                int endIndex = balance.IndexOf("p.");
                if (startIndex == -1)
                {
                    startIndex = balance.IndexOf("octatok");
                }
                // Skips the seven characters of the marker; the end is one character before "p.".
                startIndex += 7;
                endIndex -= 1;

                balance = balance.Substring(startIndex, endIndex - startIndex).Trim();

                return balance;
            }
            catch
            {
                return "";
            }
        }

        private string GetBalanceRostelecom(string balance)
        {
            try
            {
                return balance.Substring(balance.IndexOf("Balans:") + 7,
                  balance.IndexOf("rub.") - (balance.IndexOf("Balans:") + 7)).Trim();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds rubles and kopecks from digits before the "r" and "k " markers; missing kopecks
        /// become "00" and missing rubles "0", so "5k " gives "0,05".
        /// </summary>
        private string GetBalanceMotiv(string balance)
        {
            string result = string.Empty;
            try
            {
                int rPos = balance.IndexOf("r ");
                if (rPos == -1)
                    rPos = balance.IndexOf("r.");
                if (rPos == -1)
                    rPos = balance.IndexOf("r");

                int kPos = balance.IndexOf("k ");

                if (rPos != -1 || kPos != -1)
                {
                    for (int i = kPos - 1; i >= 0; i--)
                    {
                        if (!char.IsDigit(balance[i]))
                            break;
                        result = balance[i] + result;
                    }
                    if (string.IsNullOrEmpty(result))
                        result = "00";

                    result = ',' + result;

                    for (int i = rPos - 1; i >= 0; i--)
                    {
                        if (!char.IsDigit(balance[i]))
                            break;
                        result = balance[i] + result;
                    }

                    if (result[0] == ',')
                        result = '0' + result;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// For replies whose language field contains "72", every four hex characters of the quoted
        /// payload become one byte, keeping the text before and after the quotes. Other replies and
        /// replies containing "ERROR" pass through unchanged.
        /// </summary>
        private string DecodeString(string sSrc)
        {
            try
            {
                if (sSrc.Contains("ERROR"))
                {
                    return sSrc;
                }
                string start = string.Empty;
                string result = string.Empty;
                for (int i = 0; sSrc[i] != '"'; i++)
                {
                    start += sSrc[i];
                }
                string quoted = sSrc.Substring(sSrc.IndexOf("\"") + 1, sSrc.Length - sSrc.IndexOf("\"") - 1);
                string end = quoted.Substring(quoted.IndexOf("\""), quoted.Length - quoted.IndexOf("\""));
                string lang = quoted.Substring(quoted.IndexOf("\",") + 2, quoted.Length - quoted.IndexOf("\",") - 2);
                quoted = quoted.Substring(0, quoted.IndexOf("\""));


                byte[] nul = new byte[1];
                byte[] bytes = new byte[1024];
                int count = 0;
                string padded = quoted + System.Text.Encoding.Default.GetString(nul);
                if (lang.Contains("72"))
                {
                    byte value = 0;
                    int place = 3;
                    for (int i = 0; i < quoted.Length; i++)
                    {
                        if (place == 3)
                        {
                            // The casts to byte keep only the low eight bits, so of each
                            // four-digit group only the last two hex digits contribute to the
                            // byte.
                            place = 2;
                            value = (byte)((padded[i] < 'A' ? (byte)padded[i] - '0' : padded[i] - '0' - 7) * 0x1000);
                        }
                        else if (place == 2)
                        {
                            place = 1;
                            value += (byte)((padded[i] < 'A' ? padded[i] - '0' : padded[i] - '0' - 7) * 0x100);
                        }
                        else if (place == 1)
                        {
                            place = 0;
                            value += (byte)((padded[i] < 'A' ? padded[i] - '0' : padded[i] - '0' - 7) * 0x10);
                        }
                        else
                        {
                            place = 3;
                            value += (byte)(padded[i] < 'A' ? padded[i] - '0' : padded[i] - '0' - 7);
                            bytes[count++] = value;
                        }
                    }
                    string text = System.Text.Encoding.Default.GetString(bytes);
                    result = start + text + end;
                }
                else
                {
                    return sSrc;
                }

                // Nulls from the unused 1024-byte buffer are removed and dots become commas before
                // parsing.
                return result.Replace("\0", "").Replace(".", ",");
            }
            catch
            {
                return sSrc;
            }
        }

        /// <summary>
        /// Returns the reply from the first quote after "+CUSD", dropping the modem header;
        /// otherwise the input is returned unchanged.
        /// </summary>
        private string SplitCUSD(string cusd)
        {
            if (cusd.Contains("+CUSD"))
            {
                int ind = cusd.IndexOf("+CUSD");
                int ind2 = cusd.IndexOf("\"", ind);
                if (ind2 != -1)
                {
                    return cusd.Substring(ind2, cusd.Length - ind2);
                }
            }
            return cusd;
        }

        private bool CheckValue(string balanceString)
        {
            try
            {
                decimal val = decimal.Parse(balanceString.Replace(".", ","));
                return true;
            }
            catch
            {
                try
                {
                    decimal val = decimal.Parse(balanceString.Replace(",", "."));
                    return true;
                }
                catch
                { }
            }
            return false;
        }
    }
}
