/*
 * Drives a modem on a serial port with text AT commands: it sends text messages, reads signal
 * strength and the operator, and dials fixed strings whose replies are parsed for a balance
 * figure. Each exchange writes a command ending in a carriage return, sleeps a fixed time, then
 * takes only the bytes already buffered, so the sleeps decide how much of each reply is seen. The
 * provider field is set only by GetOperatorName. Together with IsTranslitMessage it selects both
 * the string getbalance dials and the parsing rules GetBalanceFromString applies. The constructor
 * opens the port, so the other methods assume it is open, and GetOperatorName must run before the
 * balance methods.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace devices
{
    public class SimensMC35i : IDisposable
    {
        /// <summary>
        /// GetOperatorName sets this to true when the extra dial after operator detection answers
        /// OK. GetBalanceFromString then cuts the reply at the first 'r' instead of at the first
        /// '@'.
        /// </summary>
        bool IsTranslitMessage = false;
        /// <summary>
        /// Returns the input unchanged when it contains ERROR, has no quote, has a coding field
        /// without "72", or when any step throws, such as more than 4096 digits overrunning the
        /// buffer. Otherwise the quoted hex digits are replaced by the decoded bytes. Example: X:
        /// 0,"0041",72 gives head X: 0, and tail ",72 with coding 72, and the group 0041 becomes
        /// the byte 0x41.
        /// </summary>
        public string DecodeString(string sSrc)
        {
            try
            {
                if (sSrc.Contains("ERROR")) return sSrc;
                string decoded = string.Empty;
                // head is everything before the first quote and quoted starts just after it. tail
                // starts at the closing quote and keeps it and everything after it. coding is the
                // text after the first quote-comma pair inside quoted.
                string head = sSrc.Substring(0, sSrc.IndexOf("\""));
                string quoted = sSrc.Substring(sSrc.IndexOf("\"") + 1, sSrc.Length - sSrc.IndexOf("\"") - 1);
                string tail = quoted.Substring(quoted.IndexOf("\""), quoted.Length - quoted.IndexOf("\""));

                string coding = quoted.Substring(quoted.IndexOf("\",") + 2, quoted.Length - quoted.IndexOf("\",") - 2);

                // Keeps the quoted content and drops the closing quote.
                quoted = quoted.Substring(0, quoted.IndexOf("\""));

                // padded appends one NUL character after the hex digits. The loop runs only to
                // quoted.Length, so it reads the same characters as quoted.
                byte[] nul = new byte[1];
                byte[] bytes = new byte[1024];
                int count = 0;
                string padded = quoted + Encoding.Default.GetString(nul);
                if (coding.Contains("72"))
                {
                    byte value = 0;
                    int i, place;

                    for (place = 3, i = 0; i < quoted.Length; i++)
                    {
                        if (place == 3)
                        {
                            place = 2;
                            // A character below 'A' maps to its digit value by subtracting 48, and
                            // any other character maps by subtracting 55, so '7' gives 7 and 'C'
                            // gives 12.
                            value = (byte)((padded[i] < 'A' ? (byte)padded[i] - 48 : padded[i] - 48 - 7) * 0x1000);
                            continue;
                        }

                        if (place == 2)
                        {
                            place = 1;
                            value += (byte)((padded[i] < 'A' ? padded[i] - 48 : padded[i] - 48 - 7) * 0x100);
                            continue;
                        }

                        if (place == 1)
                        {
                            place = 0;
                            value += (byte)((padded[i] < 'A' ? padded[i] - 48 : padded[i] - 48 - 7) * 0x10);
                            continue;
                        }

                        place = 3;
                        value += (byte)(padded[i] < 'A' ? padded[i] - 48 : padded[i] - 48 - 7);
                        // Each group of four hex digits yields one output byte. bytes holds 1024
                        // bytes, so the quoted part may be up to 4096 digits long.
                        bytes[count++] = value;
                    }

                    // The whole 1024-byte buffer is decoded, so every unused entry becomes a NUL
                    // character, which the final Replace removes.
                    string text = Encoding.Default.GetString(bytes);
                    decoded = head + text + tail;
                }
                else
                {
                    return sSrc;
                }

                return decoded.Replace("\0", "");
            }
            catch
            {
                return sSrc;
            }
        }

        public enum SimProvider
        {
            Uncknown,
            Beeline,
            OBMENO,
            Megafon
        };
        /// <summary>
        /// This stays Uncknown until GetOperatorName recognises the operator. Both balance methods
        /// branch on it.
        /// </summary>
        SimProvider provider = SimProvider.Uncknown;

        private SerialPort cport;
        /// <summary>
        /// The carriage return that ends every command written by SendATCommand, CallCommand and
        /// the dial steps.
        /// </summary>
        byte EndSignal = (byte)13;

        /// <summary>
        /// Opens the port at once at 115200 baud with no parity and leaves other settings at their
        /// defaults. A failure to open is thrown from the constructor.
        /// </summary>
        public SimensMC35i(string portname)
        {
            cport = new SerialPort(portname);
            cport.BaudRate = 115200;
            cport.Parity = Parity.None;
            cport.Open();
        }

        /// <summary>
        /// Close and open errors are swallowed, so callers cannot tell whether the port state
        /// changed.
        /// </summary>
        public void ClosePort()
        {
            try { cport.Close(); }
            catch (Exception) { };
        }

        public void OpenPort()
        {
            try { cport.Open(); }
            catch (Exception) { }
        }

        /// <summary>
        /// Extracts the balance text from a dial reply and returns an empty string when nothing
        /// matches or parsing throws. A reply containing both "(" and "101" returns "101" before
        /// the provider is checked. After that check, an Uncknown provider returns empty.
        /// </summary>
        public string GetBalanceFromString(string balance)
        {
            if (balance.Contains("(") && balance.Contains("101"))
            {
                return "101";
            }
            switch (provider)
            {
                case SimProvider.Megafon:
                    #region Megafon
                    try
                    {
                        if (IsTranslitMessage)
                        {
                            // An 'r' at index 0 counts as no match. After the cut at the first
                            // 'r', the backward scan passes the trailing digits, one separator and
                            // the digits before it, and stops at the second non-digit. Example:
                            // Sum 12.50r becomes Sum 12.50, the scan stops at the space at index
                            // 3, and 12.50 is returned.
                            if (balance.IndexOf("r") > 0)
                            {
                                balance = balance.Remove(balance.IndexOf("r"));
                                string foundString = "";
                                bool readString = true;
                                int firstIndex = 0;
                                for (int i = balance.Length - 1; i > 0; i--)
                                {
                                    if (!char.IsDigit(balance[i]))
                                    {
                                        if (readString)
                                        {
                                            readString = false;
                                        }
                                        else
                                        {
                                            firstIndex = i;
                                            break;
                                        }
                                    }
                                }

                                int lastIndex = balance.Length;
                                // A minus sign at the stop position is kept, so Sum -12.50r gives
                                // -12.50. If fewer than two non-digits are found after index 0,
                                // firstIndex stays 0 and the text is returned from index 1, or
                                // from index 0 when that character is a minus.
                                if (balance[firstIndex] == '-')
                                    foundString = balance.Substring(firstIndex, lastIndex - firstIndex);
                                else
                                    foundString = balance.Substring(firstIndex + 1, lastIndex - firstIndex - 1);

                                return foundString;
                            }
                            else
                                return string.Empty;
                        }
                        else
                        {
                            // Uses the same backward scan but cuts at the first '@' and has no
                            // minus-sign handling. Example: Sum 7.25@ returns 7.25.
                            if (balance.Contains("@"))
                            {
                                string b0 = balance.Remove(balance.IndexOf("@"));
                                string b2 = "";
                                bool br = true;
                                int b3 = 0;
                                for (int i = b0.Length - 1; i > 0; i--)
                                {
                                    if (!char.IsDigit(b0[i]))
                                    {
                                        if (br) { br = false; }
                                        else { b3 = i; break; }
                                    }
                                }

                                int b4 = b0.Length;
                                b2 = b0.Substring(b3 + 1, b4 - b3 - 1);

                                return b2;
                            }
                            else
                                return string.Empty;
                        }
                    }
                    catch
                    {
                        return string.Empty;
                    }
                #endregion Megafon
                // Uses the same extraction as the first case, in both the 'r' and the '@' forms.
                case SimProvider.OBMENO:
                    #region OBMENO
                    try
                    {
                        if (IsTranslitMessage)
                        {
                            if (balance.IndexOf("r") > 0)
                            {
                                string foundString = balance.Remove(balance.IndexOf("r"));
                                string tempString = "";
                                bool readString = true;
                                int firstIndex = 0;
                                for (int i = foundString.Length - 1; i > 0; i--)
                                {
                                    if (!char.IsDigit(foundString[i]))
                                    {
                                        if (readString)
                                        {
                                            readString = false;
                                        }
                                        else
                                        {
                                            firstIndex = i;
                                            break;
                                        }
                                    }
                                }

                                int lastIndex = foundString.Length;
                                if (foundString[firstIndex] == '-')
                                    tempString = foundString.Substring(firstIndex, lastIndex - firstIndex);
                                else
                                    tempString = foundString.Substring(firstIndex + 1, lastIndex - firstIndex - 1);

                                return tempString;
                            }
                            else
                                return string.Empty;
                        }
                        else
                        {
                            if (balance.Contains("@"))
                            {
                                string firstPart = balance.Remove(balance.IndexOf("@"));
                                string tempString = "";
                                bool readString = true;
                                int firstIndex = 0;
                                for (int i = firstPart.Length - 1; i > 0; i--)
                                {
                                    if (!char.IsDigit(firstPart[i]))
                                    {
                                        if (readString) { readString = false; }
                                        else { firstIndex = i; break; }
                                    }
                                }

                                int lastIndex = firstPart.Length;
                                tempString = firstPart.Substring(firstIndex + 1, lastIndex - firstIndex - 1);

                                return tempString;
                            }
                            else
                                return string.Empty;
                        }
                    }
                    catch
                    {
                        return string.Empty;
                    }
                #endregion OBMENO
                case SimProvider.Beeline:
                    #region Beeline
                    // Commas are searched only when the reply has no dot at all. A separator whose
                    // previous character is not a digit is skipped. The first separator that
                    // follows a digit yields the run of digits and separators around it, so 1.2.3
                    // is returned whole. The search gives up after 100 tries.
                    string sbal;

                    //если встречается в строке точка
                    if (balance.Contains("."))
                    {
                        int i1 = 0;
                        int i3 = 0;
                        while (i3 < 100)
                        {
                            i3++;
                            try
                            {
                                int u1 = balance.IndexOf('.', i1);
                                if (u1 == -1)
                                {
                                    break;
                                }
                                if (!char.IsDigit(balance[u1 - 1]))
                                {
                                    i1 = u1 + 1;
                                    continue;
                                }

                                // u2 walks back to the first non-digit, or to -1, and u3 collects
                                // digits and dots forward from the next index. Example: a.b 45.60
                                // r skips the dot at index 1 and returns 45.60. An exception, such
                                // as a dot at index 0 or a number that runs to the end of the
                                // string, ends the search with an empty result.
                                int u2 = u1 - 1;
                                for (; u2 >= 0; u2--)
                                    if (!char.IsDigit(balance[u2])) break;

                                sbal = string.Empty;
                                int u3 = u2 + 1;
                                while (true)
                                {
                                    if (balance[u3] != '.' && !char.IsDigit(balance[u3])) break;
                                    sbal += balance[u3];
                                    u3++;
                                }

                                return sbal;
                            }
                            catch
                            {
                                break;
                            }

                        }
                    }
                        //если встречается в строке запятая
                    else if (balance.Contains(","))
                    {
                        int i1 = 0;
                        int i3 = 0;
                        while (i3 < 100)
                        {
                            i3++;
                            try
                            {
                                int u1 = balance.IndexOf(',', i1);
                                if (u1 == -1)
                                {
                                    break;
                                }
                                if (!char.IsDigit(balance[u1 - 1]))
                                {
                                    i1 = u1 + 1;
                                    continue;
                                }

                                int u2 = u1 - 1;
                                for (; u2 >= 0; u2--)
                                    if (!char.IsDigit(balance[u2])) break;

                                sbal = string.Empty;
                                int u3 = u2 + 1;
                                while (true)
                                {
                                    if (balance[u3] != ',' && !char.IsDigit(balance[u3])) break;
                                    sbal += balance[u3];
                                    u3++;
                                }

                                return sbal;
                            }
                            catch
                            {
                                break;
                            }

                        }
                    }

                    return string.Empty;
                #endregion Beeline
                default:
                    return string.Empty;
            }

        }

        /// <summary>
        /// Returns the outcome of the last number that reached the text-sending step. Numbers of
        /// nine characters or fewer, and numbers whose setup replies lack OK, are skipped and leave
        /// the result unchanged. A closed port or an array with no usable number gives false.
        /// </summary>
        public bool SendSMS(string Text, String[] NumbersToSend)
        {
            string res = string.Empty;
            bool result = false;
            byte[] CtrlZ = new byte[1];
            CtrlZ[0] = 26;
            if (cport.IsOpen)
            {
                foreach (string num in NumbersToSend)
                {
                    if (num.Length <= 9)
                        continue;

#region ATCommand_Phase

                    // The full setup sequence repeats for each number. A reply without OK at any
                    // step moves on to the next number.
                    SendATCommand("+CSMS=0");
                    Thread.Sleep(200);

                    res = ReadAnswer();

                    Thread.Sleep(20);

                    if (res.Contains("OK"))
                    {
                        SendATCommand("+CMGF=1");
                        Thread.Sleep(100);
                        res = ReadAnswer();

                        Thread.Sleep(20);
                    }
                    else
                        continue;

                    if (res.Contains("OK"))
                    {
                        SendATCommand("+CNMI=0,0,0,0,1");

                        Thread.Sleep(200);

                        res = ReadAnswer();

                        Thread.Sleep(20);
                    }
                    else
                        continue;

#endregion ATCommand_Phase

#region SMS_Phase

                    if (res.Contains("OK"))
                    {
                        SendATCommand("+CMGS=?");
                        Thread.Sleep(100);

                        res = ReadAnswer();
                        Thread.Sleep(20);
                    }
                    else
                        continue;

                    if (res.Contains("OK"))
                    {
                        // The reply is first read 500 ms after the send request, before polling
                        // for the prompt.
                        SendATCommand("+CMGS=" + num);

                        Thread.Sleep(500);
                        res = ReadAnswer();
                        Thread.Sleep(20);

                        int t = 20;

                        // Polls up to 20 times at 200 ms for the '>' prompt and also stops on OK.
                        // The text is written whether or not the prompt arrived.
                        while (!res.Contains(">") && t > 0)
                        {
                            res = ReadAnswer();
                            Thread.Sleep(200);
                            t--;

                            if (res.Contains("OK"))
                                break;
                        }
                        cport.Write(Text);
                        // Byte 26 (Ctrl-Z) ends the message body. Success is judged by OK, or by
                        // the text echoed back, in the reply read 200 ms later.
                        cport.Write(CtrlZ, 0, CtrlZ.Length);

                        Thread.Sleep(200);
                        res = ReadAnswer();
                        Thread.Sleep(20);
                        if (res.Contains("OK") || res.Contains(Text))
                            result = true;
                        else
#endregion SMS_Phase
                            result = false;

                        // Waits 5 seconds after each sent message before moving to the next
                        // number.
                        Thread.Sleep(5000);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true only when the reply read 100 ms after sending contains OK.
        /// </summary>
        public bool Reset()
        {
            SendATCommand("+CFUN=1,1");
            Thread.Sleep(100);
            string answer = ReadAnswer();
            if (answer.Contains("OK"))
                return true;
            return false;
        }

        /// <summary>
        /// Probes any serial port with a bare AT and a carriage return, then waits 500 ms. Write
        /// and read errors are swallowed, so a silent or failing port gives false. The instance
        /// port is not used.
        /// </summary>
        public static bool ItsYour(SerialPort sp)
        {
            string Answer = "";
            try
            {
                string test = "";
                sp.Write("AT");
                Thread.Sleep(20);
                sp.Write(test);
                Thread.Sleep(20);
                sp.BaseStream.WriteByte(13);
                Thread.Sleep(500);
            }
            catch (Exception) { }

            try
            {
                Answer = sp.ReadExisting();
            }
            catch (Exception) { }

			
            if (Answer.Contains("OK"))
                return true;

            return false;
        }

        /// <summary>
        /// Callers pass the command without its AT prefix. The prefix, the command and the carriage
        /// return go out as three writes with 20 ms gaps, followed by a 50 ms pause.
        /// </summary>
        void SendATCommand(string atCommand)
        {
            cport.Write("AT");
            Thread.Sleep(20);
            cport.Write(atCommand);
            Thread.Sleep(20);
            cport.BaseStream.WriteByte(EndSignal);
            Thread.Sleep(50);
        }


        /// <summary>
        /// Writes the fixed dial prefix, the argument and a carriage return, and does not wait for
        /// a reply.
        /// </summary>
        void CallCommand(string callCommand)
        {
            string str = "ATD\"\";";
            cport.Write(str);
            Thread.Sleep(20);
            cport.Write(callCommand);
            Thread.Sleep(20);
            cport.BaseStream.WriteByte(EndSignal);
        }

        /// <summary>
        /// Reads only what is buffered at this moment, without waiting. An empty buffer yields an
        /// empty string, and any bytes that arrive later stay in the buffer for the next call.
        /// </summary>
        string ReadAnswer()
        {
            int c = cport.BytesToRead;
            byte[] Bytes = new byte[c];
            cport.Read(Bytes, 0, c);
            return Encoding.Default.GetString(Bytes);
        }

             
        /// <summary>
        /// Runs three commands in order, each only after the previous reply contained OK. Returns 0
        /// when the last reply contains READY. Otherwise it returns 1, 2 or 3 for the step that
        /// failed.
        /// </summary>
        public int Init()
        {
            string answer = string.Empty;

            SendATCommand("Z");
            Thread.Sleep(100);
            answer = ReadAnswer();

            if (answer.Contains("OK"))
            {
                SendATCommand("E0");
                Thread.Sleep(100);
                answer = ReadAnswer();

                if (answer.Contains("OK"))
                {
                    SendATCommand("+CPIN?");
                    Thread.Sleep(100);
                    answer = ReadAnswer();

                    if (answer.Contains("READY"))
                        return 0;
                    else
                        return 3;
                }
                else
                    return 2;
            }
            else
                return 1;
        }

        public int SignalLevel()
        {
            string answer = string.Empty;

            SendATCommand("+CSQ");
            Thread.Sleep(500);
            answer = ReadAnswer();

            double value = 0;

            // Example: a reply of +CSQ: 18,99 followed by OK is stripped to 18,99. The part before
            // the comma gives 18, which the buckets below turn into 3. A reply that cannot be
            // parsed counts as 0.
            try
            {
                string temp = "";

                temp = answer;
                temp = temp.Replace("\r", "");
                temp = temp.Replace("\n", "");
                temp = temp.Replace("AT", "");
                temp = temp.Replace("OK", "");
                temp = temp.Replace("+CSQ: ", "");
                temp = temp.Replace("+CSQ", "");
                value = Math.Round(double.Parse(temp.Split(',')[0]));
            }
            catch (Exception)
            {
                value = 0;
            }
			
            // Buckets the reading into levels 0 to 5. Example: 12 gives 2. A reading of 0, 99
            // (not known), or anything above 100, also gives 0.
            int signalLevel = 0;
            if (value > 0 && value <= 5)
            {
                signalLevel = 0;
            }
            if (value > 5 && value <= 10)
            {
                signalLevel = 1;
            }
            if (value > 10 && value <= 15)
            {
                signalLevel = 2;
            }
            if (value > 15 && value <= 25)
            {
                signalLevel = 3;
            }
            if (value > 25 && value <= 50)
            {
                signalLevel = 4;
            }
            if (value > 50 && value <= 100 && value != 99)
            {
                signalLevel = 5;
            }

            return signalLevel;
        }

        /// <summary>
        /// Once the provider is known, it is returned without touching the port; while it is
        /// Uncknown, every call queries again. The reply is lowercased before matching, and the
        /// name checks are independent, so when several match, the last one sets provider.
        /// </summary>
        public SimProvider GetOperatorName()
        {
            if (provider != SimProvider.Uncknown) return provider;

            SendATCommand("+COPS?");

            Thread.Sleep(100);

            string answer = ReadAnswer();

            answer = answer.ToLower();

            if (answer.Contains("megafon"))
            {
                provider = SimProvider.Megafon;
                #region Megafon
                // A fixed string is dialed. If the reply read after 5 seconds contains OK,
                // IsTranslitMessage is set and the method blocks a further 65 seconds, then reads
                // and discards whatever came in, so one call can take about 70 seconds. Errors
                // here are swallowed and provider stays set.
                try
                {
                    string s = string.Empty;
                    string ATS = "*149*1#";

                    string str = "ATD\"" + ATS + "\";";
                    cport.Write(str);
                    Thread.Sleep(20);
                    cport.BaseStream.WriteByte(EndSignal);

                    Thread.Sleep(5000);
                    s = ReadAnswer();
                    if (s.Contains("OK"))
                    {
                        IsTranslitMessage = true;
                        Thread.Sleep(65000);
                        ReadAnswer();
                    }
                }
                catch { }
                #endregion Megafon
            }
            if (answer.Contains("beeline"))
            {
                provider = SimProvider.Beeline;
            }
            if (answer.Contains("OBMENO-RUS") || answer.Contains("obmeno-rus"))
            {
                provider = SimProvider.OBMENO;
                #region OBMENO
                // Follows the same dial-and-wait sequence as the first operator, with its own dial
                // string.
                try
                {
                    string ss = string.Empty;
                    string ATS = "*111*6*2#";

                    string str = "ATD\"" + ATS + "\";";
                    cport.Write(str);
                    Thread.Sleep(20);
                    cport.BaseStream.WriteByte(EndSignal);

                    Thread.Sleep(5000);
                    ss = ReadAnswer();
                    if (ss.Contains("OK"))
                    {
                        IsTranslitMessage = true;
                        Thread.Sleep(65000);
                        ReadAnswer();
                    }
                }
                catch { }

                #endregion OBMENO
            }

            return provider;
        }

        /// <summary>
        /// The dial string depends on provider, which only GetOperatorName sets, and an Uncknown
        /// provider uses the same string as the first case. The method waits 10 seconds, then logs
        /// and returns the raw reply without parsing it.
        /// </summary>
        public string getbalance()
        {
            string answer = string.Empty;
            string PhoneNumber = string.Empty;
            switch (provider)
            {
                case SimProvider.Beeline:
                    {
                        PhoneNumber = "*102#";
                        break;
                    }
                case SimProvider.Megafon:
                    {
                        PhoneNumber = "*100#";
                        break;
                    }
                case SimProvider.OBMENO:
                    {
                        PhoneNumber = "*100#";
                        break;
                    }
                default:
                    {
                        PhoneNumber = "*102#";
                        break;
                    }
            }

            pelranix.Logs.AddToProgrammerLog("SIM BALANCE NUMBER: " + PhoneNumber);

            string str = "ATD\"" + PhoneNumber + "\";";
            cport.Write(str);
            Thread.Sleep(20);
            cport.BaseStream.WriteByte(EndSignal);

            Thread.Sleep(10000);

            answer = ReadAnswer();

            pelranix.Logs.AddToProgrammerLog("SIM BALANCE ANSWER: " + answer);

            return answer;
        }

        /// <summary>
        /// Errors from closing or disposing the port are swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.cport.Close();
                this.cport.Dispose();
            }
            catch { }
        }
    }
}
