/*
 * Talks to a modem over a serial port with AT commands, using one short-lived connection per
 * public call. Each public method builds a fresh port with GetSerialPort, opens it, sends a
 * command through SendATCommand (or writes raw text), collects the reply with ReadAnswer, parses
 * it, and closes the port in a finally block through CloseSerialPort. As a result, no port stays
 * open between calls and the calls do not depend on each other's order. Every reply is also kept
 * in LastAnswer, and GetProvider also keeps its reply in ProviderName. Port errors are mostly
 * caught inside each method and turned into a fallback result such as false, an empty string or a
 * default code.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using pelranix;

namespace devices
{
    public class ATModemWrapper
    {
        /// <summary>
        /// Fixed at construction and used for every connection this class opens, except CheckPort,
        /// which takes its own name.
        /// </summary>
        string ComPortName { get; set; }
        /// <summary>
        /// Raw text of the most recent ReadAnswer call. It is overwritten on every read, including
        /// each of the repeated reads in GetNetworks and SendSMS.
        /// </summary>
        public string LastAnswer { get; private set; }
        /// <summary>
        /// Written after each command to end it, both by SendATCommand and directly by GetCUSD.
        /// </summary>
        byte EndSignal = 0x0D;

        public ATModemWrapper(string portName)
        {
            ComPortName = portName;
        }

        /// <summary>
        /// Builds a new, unopened port with 9600 baud, no parity and RTS on. Callers must open it
        /// themselves and hand it to CloseSerialPort when they are done.
        /// </summary>
        SerialPort GetSerialPort()
        {
            return new SerialPort(ComPortName)
            {
                Parity = Parity.None,
                BaudRate = 9600,
                RtsEnable = true
            };
        }

        /// <summary>
        /// Closes and disposes the port and ignores null. If Close throws, a second attempt only
        /// disposes, and any further error is dropped, so callers in finally blocks never get an
        /// exception from here.
        /// </summary>
        void CloseSerialPort(SerialPort sp)
        {
            try
            {
                if (sp != null)
                {
                    sp.Close();
                    sp.Dispose();
                }
            }
            catch
            {
                try
                {
                    sp.Dispose(); 
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Writes "AT", then the command text, then EndSignal, with pauses of 20, 20 and 50 ms. An
        /// empty command therefore sends just "AT" plus the terminator, which PING relies on.
        /// Command strings must not start with "AT" themselves, since the prefix is always added.
        /// </summary>
        void SendATCommand(string atCommand, SerialPort cport)
        {
            cport.Write("AT");
            System.Threading.Thread.Sleep(20);

            cport.Write(atCommand);
            System.Threading.Thread.Sleep(20);

            cport.BaseStream.WriteByte(EndSignal);
            System.Threading.Thread.Sleep(50);            
        }

        /// <summary>
        /// Waits for the reply to stop growing before reading it, polling every 50 ms while no
        /// bytes are buffered or the count differs from the previous sample, and gives up after
        /// about 3 seconds. Example: if one check sees 8 bytes and the next sees 20, the loop runs
        /// again; it ends once two checks 50 ms apart both see 20, then reads those 20 bytes. On
        /// timeout it reads whatever is buffered, possibly nothing, which gives an empty string.
        /// </summary>
        string ReadAnswer(SerialPort cport)
        {
            DateTime started = DateTime.Now;

            // basm holds the count from the previous check, so the loop condition compares one
            // sample with the next.
            int basm = cport.BytesToRead;
            while (cport.BytesToRead == 0 || basm != cport.BytesToRead)
            {
                basm = cport.BytesToRead;

                System.Threading.Thread.Sleep(50);

                // Checked after each sleep, so a silent modem costs a little over 3 seconds per
                // read.
                if (DateTime.Now.Subtract(started) > TimeSpan.FromSeconds(3))
                    break;
            }

            // Only the count seen here is read; bytes arriving later stay in the buffer for the
            // next read.
            int ctr = cport.BytesToRead;

            byte[] buf = new byte[ctr];
            cport.Read(buf, 0, ctr);

            LastAnswer = Encoding.Default.GetString(buf);
            return LastAnswer;
        }

        /// <summary>
        /// Only tests whether the named port can be opened with default settings, independently of
        /// ComPortName. Nothing is sent, and the port is closed again in every case.
        /// </summary>
        public bool CheckPort(string pname)
        {
            SerialPort sp = new SerialPort(pname);

            try
            {
                sp.Open();

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                CloseSerialPort(sp);
            }
        }

        /// <summary>
        /// Sends a bare "AT" and treats any non-empty reply within the read window as alive,
        /// whatever its content. Any exception gives false.
        /// </summary>
        public bool PING()
        {
            SerialPort spo = GetSerialPort();
            try
            {
                spo.Open();

                SendATCommand("", spo);
                string ir = ReadAnswer(spo);
                return string.IsNullOrEmpty(ir) ? false : true;
            }
            catch
            { }
            finally
            {
                CloseSerialPort(spo);
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the +GMM reply contains "OK". modemName is parsed separately from
        /// the result and starts as "Unknown Modem", so it can be filled even when the result is
        /// false. It keeps the default when parsing finds nothing.
        /// </summary>
        public bool ItsUour(out string modemName)
        {
            SerialPort spo = GetSerialPort();
            bool ret = false;

            modemName = "Unknown Modem";

            try
            {
                spo.Open();

                SendATCommand("+GMM", spo);
                string ir = ReadAnswer(spo);
                if (!string.IsNullOrEmpty(ir))
                {
                    if (ir.Contains("OK"))
                    {
                        ret = true;
                    }
                }

                try
                { 
                    if(!string.IsNullOrEmpty(ir)) 
                    {
                        // The name starts after the echoed "+GMM" (4 characters), or at the first
                        // line break when there is no echo. Example: "AT+GMM\r\nXYZ\r\n\r\nOK"
                        // gives from = 2 + 4 = 6, and trimming the slice up to "OK" leaves "XYZ".
                        int startChr = 4;

                        int from = ir.IndexOf("+GMM");
                        if (from == -1)
                        {
                            from = ir.IndexOf(Environment.NewLine);
                            startChr = 0;
                        }

                        int to = ir.IndexOf("OK");
                        if (from!=-1 && to!=-1)
                        {
                            from += startChr;
                            // Skips extraction when "OK" lies before the start position, which
                            // would otherwise give a negative length.
                            if (to>from)
                                modemName = ir.Substring(from, to - from).Trim();
                        }
                    }
                }
                catch { }
            }
            catch
            { }
            finally
            {
                CloseSerialPort(spo);
            }

            return ret;
        }

        /// <summary>
        /// Sends the +CFUN=1,1 command and returns true only when the reply contains "OK". An empty
        /// reply or a port error gives false.
        /// </summary>
        public bool Reset()
        {
            SerialPort spo = GetSerialPort();
            try
            {
                spo.Open();

                SendATCommand("+CFUN=1,1", spo);
                System.Threading.Thread.Sleep(100);

                string holder = ReadAnswer(spo);
                if (holder.Contains("OK"))
                {
                    return true;
                }
            }
            catch
            { }
            finally
            {
                CloseSerialPort(spo);
            }

            return false;
        }

        /// <summary>
        /// Removes spaces from the reply and returns the single digit right after the first comma
        /// that follows "+CREG". It returns 7 when a reply arrived but could not be parsed that
        /// way, and 6 for an empty reply or an exception. Example: "+CREG: 0,1\r\n\r\nOK" becomes
        /// "+CREG:0,1..." and yields 1. Only one character is read, so a two-digit value returns
        /// its first digit.
        /// </summary>
        public int ItsRegistrated()
        {
            SerialPort spo = GetSerialPort();
            try
            {
                spo.Open();

                SendATCommand("+CREG?", spo);

                System.Threading.Thread.Sleep(100);
                
                string holder = ReadAnswer(spo);
                if (!string.IsNullOrEmpty(holder))
                {
                    holder = holder.Trim().Replace(" ", "");
                    if (holder.Contains("+CREG"))
                    {
                        int pos = holder.IndexOf("+CREG");
                        if (pos != -1)
                        {
                            pos = holder.IndexOf(",", pos);
                            if (pos != -1)
                            {
                                // If the comma is the last character, this index throws outside
                                // the inner try, and the outer catch turns that into 6.
                                char ch = holder[pos + 1];
                                try
                                {
                                    int rz = int.Parse(ch.ToString());
                                    return rz;
                                }
                                catch
                                {
                                    return 7;
                                }
                            }
                            return 7;
                        }
                        return 7;
                    }
                    return 7;

                }
            }
            catch
            { }
            finally
            {
                CloseSerialPort(spo);
            }

            return 6;
        }

        /// <summary>
        /// Takes the first number of the +CSQ reply (rssi) and maps it to a level from 0 to 5 in
        /// steps of five, with percent = truncate(rssi × 3.22). A value of 99 gives level 0 and 0
        /// percent; any other value outside 0..31, or an unparsable reply, gives 7 and 0 percent.
        /// Example: rssi 17 falls in 15..19, so the method returns 3 with percent truncate(54.74) =
        /// 54; rssi 31 returns 5 with 99 percent.
        /// </summary>
        public int SignalLevel(out double percent)
        {
            string holder = string.Empty;

            SerialPort spo = GetSerialPort();
            try
            {
                spo.Open();

                SendATCommand("+CSQ", spo);

                System.Threading.Thread.Sleep(500);
                
                holder = ReadAnswer(spo);
                double rssi = 0;

                string reply = holder;
 
                try
                {
                    // Stripping line breaks, the echo, "OK" and the +CSQ prefix leaves text like
                    // "17,99", whose part before the comma is rssi.
                    reply = reply.Replace("\r", "");
                    reply = reply.Replace("\n", "");
                    reply = reply.Replace("AT", "");
                    reply = reply.Replace("OK", "");
                    reply = reply.Replace("+CSQ: ", "");
                    reply = reply.Replace("+CSQ", "");
                   
                    try
                    {
                        rssi = Math.Round(double.Parse(reply.Split(',')[0].Trim()));
                    }
                    catch
                    {
                        try
                        {
                            // The second attempt reads the whole remainder as one number, with the
                            // comma turned into a decimal point, when the first field alone did
                            // not parse.
                            rssi = Math.Round(double.Parse(reply.Replace(",", ".")));
                        }
                        catch
                        {
                            percent = 0;
                            return 7;
                        }
                    }

                    if (rssi >= 0 && rssi < 5)
                    {
                        percent = Math.Truncate(rssi * 3.22);
                        return 0;
                    }

                    if (rssi >= 5 && rssi < 10)
                    {
                        percent = Math.Truncate(rssi * 3.22);
                        return 1;
                    }

                    if (rssi >= 10 && rssi < 15)
                    {
                        percent = Math.Truncate(rssi * 3.22);
                        return 2;
                    }

                    if (rssi >= 15 && rssi < 20)
                    {
                        percent = Math.Truncate(rssi * 3.22);
                        return 3;
                    }

                    if (rssi >= 20 && rssi < 25)
                    {
                        percent = Math.Truncate(rssi * 3.22);
                        return 4;
                    }

                    if (rssi >= 25 && rssi < 32) 
                    {
                        percent = Math.Truncate(rssi * 3.22);
                        return 5;
                    }

                    if (rssi == 99)
                    {
                        percent = 0;
                        return 0;
                    }

                    percent = 0;
                    return 7;
                }
                catch (Exception)
                {
                    // Reached only if the string cleanup itself throws. Execution then falls
                    // through to the result of 7 below.
                    rssi = 0;
                }
            }
            catch
            {
            }
            finally
            {
                CloseSerialPort(spo);
            }

            // Also the result when opening or reading the port throws.
            percent = 0;
            return 7;
        }

        /// <summary>
        /// Holds the whole lower-cased +COPS? reply from the last GetProvider call, not just an
        /// operator name. It keeps its previous value if the call fails before a reply is read.
        /// </summary>
        public string ProviderName { get; private set; }

        /// <summary>
        /// Matches substrings of the lower-cased +COPS? reply against fixed names and codes. The
        /// first group of checks only assigns, so a reply matching two of them gets the provider of
        /// the later check. The last four checks return at once and override everything before
        /// them. With no match, or when the port fails before the checks, the result is
        /// SimProvider.Uncknown.
        /// </summary>
        public SimProvider GetProvider()
        {
            SerialPort spo = GetSerialPort();
            SimProvider selectedProvider = SimProvider.Uncknown;
            try
            {
                spo.Open();

                SendATCommand("+COPS?", spo);

                System.Threading.Thread.Sleep(100);
                
                string holder = ReadAnswer(spo);

                holder = holder.ToLower();

                ProviderName = holder;

                Logs.AddToProgrammerLog("SIM PROVIDER: " + holder);

                if (holder.Contains("megafon")) selectedProvider = SimProvider.Megafon;
                    
                if (holder.Contains("beeline")) selectedProvider = SimProvider.Beeline;
                    
                if (holder.Contains("obmeno-rus")) selectedProvider = SimProvider.OBMENO;
                    
                if (holder.Contains("bwc") || holder.Contains("rf far east"))  selectedProvider = SimProvider.BWC;
                    
                if (holder.Contains("motiv") || holder.ToLower().Contains("scs rus") || holder.ToLower().Contains("tele2")) 
                    selectedProvider = SimProvider.TELE2;
                    
                if (holder.Contains("cc 250 nc 03"))
                    selectedProvider = SimProvider.NSS;

                if (holder.Contains("kcell"))
                    selectedProvider = SimProvider.KCELL;

                if (holder.Contains("activ"))
                    selectedProvider = SimProvider.ACTIV;

                if (holder.Contains("cc 250 nc 35"))
                    selectedProvider = SimProvider.Motiv;

                if (holder.Contains("k-mobile"))
                    return SimProvider.Beeline;

                if (holder.Contains("uraltel"))
                    return SimProvider.RosTelecom;

                if (holder.Contains("obmeno tm") || holder.Contains("obmeno-tm"))
                    return SimProvider.TMMTS;

                if (holder.Contains("43801"))
                    return SimProvider.TMCELL;
            }
            catch
            { }
            finally
            {
                CloseSerialPort(spo);
            }

            return selectedProvider;
        }

        /// <summary>
        /// Sends +WS46=12 and reports whether the reply contains "OK". A missing reply or a port
        /// error gives false.
        /// </summary>
        public bool SetGPRS_GSM_Mode()
        {
            SerialPort spo = GetSerialPort();
            try
            {
                spo.Open();

                SendATCommand("+WS46=12", spo);

                System.Threading.Thread.Sleep(100);
               
                string holder = ReadAnswer(spo);
                if (holder.Contains("OK"))
                {
                    return true;
                }
            }
            catch
            { }
            finally
            {
                CloseSerialPort(spo);
            }

            return false;
        }

        /// <summary>
        /// Parses the comma-separated fields after the "^smonc:" tag in this order: MCC, MNC, LAC
        /// (hex), cell ID (hex), one skipped field, then the channel (decimal). Returns true only
        /// when all five convert and neither the cell ID nor the LAC is zero. The outputs start at
        /// 0 and keep whatever was converted before a failure.
        /// </summary>
        public bool GetMONC(out long CellID, out long Channel, out long LAC, out long MCC, out long MNC)
        { 
            SerialPort spo = null;

            CellID = 0;
            Channel = 0;
            LAC = 0;
            MCC = 0;
            MNC = 0;

            try
            {
                spo = GetSerialPort();
                spo.Open();

                SendATCommand("^SMONC", spo);

                System.Threading.Thread.Sleep(1000);

                string result = ReadAnswer(spo);

                result = result.ToLower();

                #region Анализируем ответ

                string cmd = "^smonc:";

                int holder = result.IndexOf(cmd);
                if (holder != -1)
                {
                    holder = holder + cmd.Length;

                    result = result.Substring(holder, result.Length - holder);
 
                    result = result.Trim();

                    // Example: "^smonc: 250,01,1a2b,00c3,x,512,..." gives MCC 250, MNC 1, LAC
                    // 0x1a2b = 6699, cell ID 0xc3 = 195 and channel 512. Every field read must be
                    // followed by a comma; if one is missing, IndexOf returns -1, Substring
                    // throws, and the method returns false.
                    int fromIndex = 0;

                    int pos = result.IndexOf(",");

                    string mcc;
                    mcc = result.Substring(fromIndex, pos - fromIndex); 

                    int fromPos = pos+1;
                    
                    #region MNC

                    pos = result.IndexOf(",", fromPos);
                 
                    string mnc;
                    mnc = result.Substring(fromPos, pos- fromPos); 
                    
                    #endregion

                    fromPos = pos+1;
                    
                    #region LAC

                    pos = result.IndexOf(",", fromPos);
                   
                    string lac;
                    lac = result.Substring(fromPos, pos - fromPos); 
                  

                    #endregion

                    fromPos = pos+1;
                    
                    #region CELLD

                    pos = result.IndexOf(",", fromPos);
                  
                    string celld;
                    celld = result.Substring(fromPos, pos - fromPos);
                   
                    #endregion

                    fromPos = pos + 1;

                    pos = result.IndexOf(",", fromPos);

                    fromPos = pos + 1;
                    pos = result.IndexOf(",", fromPos);

                    string channel;
                    channel = result.Substring(fromPos, pos - fromPos);


                    // The conversions run in this order, so a bad channel text leaves CellID
                    // already set while LAC, MCC and MNC stay 0.
                    CellID = Convert.ToInt64(celld, 16);

                    Channel = Convert.ToInt64(channel, 10);

                    LAC = Convert.ToInt64(lac, 16);

                    MCC = Convert.ToInt64(mcc, 10);

                    MNC = Convert.ToInt64(mnc, 10);

                    // A zero cell ID or LAC makes the result false, although the outputs already
                    // hold the parsed values.
                    if (CellID == 0 || LAC == 0)
                        return false;

                    return true;
                }
                #endregion
            }
            catch
            { }
            finally
            {
                CloseSerialPort(spo);

            }

            return false;
        }

        /// <summary>
        /// Sends the +COPS=? query and returns the raw collected reply text, or an empty string if
        /// the port fails.
        /// </summary>
        public string GetNetworks()
        {
            SerialPort spo = null;
            string holder = string.Empty;
            try
            {
                spo = GetSerialPort();
                spo.Open();

                SendATCommand("+COPS=?", spo);

                System.Threading.Thread.Sleep(100);

                holder = ReadAnswer(spo);

                // The list query is slow, so reading goes on until the final result code arrives.
                int tempCounter = 20;
                // Each extra ReadAnswer can wait about 3 seconds, so 20 tries can stretch the call
                // to roughly a minute. The text gathered so far is returned even if neither result
                // code ever appears.
                while (!holder.Contains("OK") && !holder.Contains("ERROR") && tempCounter > 0)
                {
                    holder += ReadAnswer(spo);
                    tempCounter--;
                }

                return holder;
            }
            catch
            { }
            finally
            {
                CloseSerialPort(spo);
            }

            return string.Empty;
        }

        /// <summary>
        /// Writes ATD with the quoted number and a trailing semicolon directly instead of through
        /// SendATCommand, because that method would add a second "AT" prefix. After the terminator
        /// it waits a fixed 10 seconds and returns a single read of the reply. Both the number and
        /// the reply are logged, and any exception gives an empty string.
        /// </summary>
        public string GetCUSD(string NumberToCall)
        {
            SerialPort spo = GetSerialPort();
            try
            {
                Logs.AddToProgrammerLog("CUSD NUMBER: "+NumberToCall);
                 
                spo.Open();

                string Answer = string.Empty;

                string CCUD_Request = "ATD\"" + NumberToCall + "\";";

                spo.Write(CCUD_Request);
                System.Threading.Thread.Sleep(20);

                spo.BaseStream.WriteByte(EndSignal);
                System.Threading.Thread.Sleep(10000);
                
                Answer = ReadAnswer(spo);

                Logs.AddToProgrammerLog("CUSD ANSWER: " + Answer);

                return Answer;
            }
            catch
            { }
            finally
            {
                CloseSerialPort(spo);
            }

            return string.Empty;
        }

        /// <summary>
        /// Sends Text to each number in turn, opening the port anew for each one. +CSMS=0, +CMGF=1
        /// and +CNMI=0,0,0,0,1 must each answer "OK" before the next step; then +CMGS with the
        /// number is sent, the method waits for the "&gt;" prompt, and writes the text followed by
        /// the ctrlZ byte. A number whose setup fails is skipped. The result reflects only the last
        /// number that reached the send step: true if its reply holds "OK" or echoes the text. It
        /// is false for an empty list.
        /// </summary>
        public bool SendSMS(string Text, string[] NumbersToSend)
        {
 
            string holder = string.Empty;
            bool sended = false;
            byte[] ctrlZ = {0x1A};
            SerialPort spo = null;

            try
            {
                spo = GetSerialPort();
                // A null NumbersToSend throws here; the catch below logs it, and the result is
                // false.
                foreach (string number in NumbersToSend) 
                {
 
                    // Each iteration opens the port here and closes it at the end of the loop
                    // body, so the next number starts with a fresh open.
                    spo.Open(); //Процедура отправки сообщения
                    
                    #region Устанавливаем режим работы

                    SendATCommand("+CSMS=0", spo);
                    System.Threading.Thread.Sleep(200);

                    holder = ReadAnswer(spo);
                    System.Threading.Thread.Sleep(20);

                    #endregion

                    if (holder.Contains("OK"))
                    {
                        #region Переводим в текстовый вид

                        SendATCommand("+CMGF=1", spo);

                        System.Threading.Thread.Sleep(100);

                        holder = ReadAnswer(spo);
                        System.Threading.Thread.Sleep(20);
                        #endregion

                        if (holder.Contains("OK"))
                        {
                            #region Устанавливаем параметры ввода
  
                            SendATCommand("+CNMI=0,0,0,0,1", spo);

                            System.Threading.Thread.Sleep(200);

                            holder = ReadAnswer(spo);
                            System.Threading.Thread.Sleep(20);
                            #endregion

                            if (holder.Contains("OK"))
                            {
                                #region Устанавливаем номер телефона

                                SendATCommand("+CMGS=" + number, spo);

                                System.Threading.Thread.Sleep(500);

                                holder = ReadAnswer(spo);
                                System.Threading.Thread.Sleep(20);


                                int tempCounter = 20;
                                
                                // Each pass replaces holder with a new read instead of appending.
                                // The loop stops on ">", on "OK", or after 20 more reads, and the
                                // text is written in every case.
                                while (!holder.Contains(">") && tempCounter > 0)
                                {
                                    holder = ReadAnswer(spo);
                                    System.Threading.Thread.Sleep(200);
                                    tempCounter --;
                                    
                                    if (holder.Contains("OK"))
                                        break;
                                }

                                #endregion

                                #region Отправляем сообщение

                                try
                                {
                                    spo.Write(Text);
                                    spo.Write(ctrlZ, 0, 1);
                               
                                    System.Threading.Thread.Sleep(200);

                                    holder = ReadAnswer(spo);
               
                                    System.Threading.Thread.Sleep(20);
                                }
                                catch
                                { }
                                finally
                                {
                                    // The port is closed right after the text is sent, so the
                                    // success check below sees only the reply read before closing.
                                    CloseSerialPort(spo);
                                }

                                if (holder.Contains("OK") || holder.Contains(Text))
                                {
                                    sended = true;
                                }
                                else
                                {
                                    sended = false;
                                }

                                System.Threading.Thread.Sleep(500);


                                #endregion
                            }
                        }
                    }
                    // Also runs for numbers that failed a setup step. For numbers that reached the
                    // send step, the port is already closed here, which CloseSerialPort absorbs.
                    CloseSerialPort(spo);
                }
            }
            catch (Exception Exc)
            {
                Logs.AddToProgrammerLog("Ошибка в блоке отправки СМС!");
                Logs.AddToExceptionLog(Exc);
            }
            finally
            {
                CloseSerialPort(spo);
            }

            return sended;
        }        
    }
}
