/*
 * Coin acceptor that rebuilds its inhibit mask from the channel table read by GetCoinValues. It
 * maps a channel to a nominal from that table first and falls back to fixed Armenian channel
 * layouts chosen by the static BuildCode.
 */
using System.IO.Ports;
using ClientServer;
using devices.HardBinding;
using pelranix;

namespace devices
{
    public class CoinSolveMicrocoinSP : BaseCCTalkDevice
    {
        /// <summary>
        /// The base runs without settings, so its defaults are applied first and then replaced here
        /// when settings are given.
        /// </summary>
        public CoinSolveMicrocoinSP(string pName, Country country, PortSettings settings = null) : base(pName, country)
        {
            needOverrideMask = true;
            if (settings == null)
            {
                CPort.BaudRate = 9600;
                CPort.ReadTimeout = 500;
                CPort.WriteTimeout = 500;
                CPort.StopBits = StopBits.One;
                CPort.Parity = Parity.None;
                CPort.DtrEnable = false;
            }
            else
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }
        }

        protected override int GetNominalByChannel(int channel)
        {
            int nominal = 0;

            // если есть прочитанная с девайса информация - используем ее
            if (mCoinValues != null && mCoinValues.Count > 0)
            {
                // A 0 entry, from a label that did not parse, falls through to the fixed layout.
                if (mCoinValues.TryGetValue(channel, out nominal))
                {
                    if (nominal > 0)
                        return nominal;
                }
            }

            if (mCountry == Country.Armenia) // заполняем соответствие канал - номинал для Армении
            {
                // BuildCode comes from the last detection and is static, so every instance uses
                // the same layout. Example: channel 14 gives 2 with this revision and 5 with any
                // other.
                if (BuildCode == "4V1-5.32")
                {
                    if ((channel == 8) || (channel == 13))
                        nominal = 1;
                    else if ((channel == 9) || (channel == 14))
                        nominal = 2;
                    else if ((channel == 10) || (channel == 15))
                        nominal = 5;
                    else if ((channel == 11) || (channel == 16))
                        nominal = 10;
                }
                else
                {
                    if ((channel == 6) || (channel == 12))
                        nominal = 1;
                    else if ((channel == 2) || (channel == 7) || (channel == 13))
                        nominal = 2;
                    else if ((channel == 3) || (channel == 8) || (channel == 14))
                        nominal = 5;
                    else if ((channel == 9) || (channel == 15))
                        nominal = 10;
                }
            }


            // Outside Armenia, a channel without a table entry gives 0 and adds nothing to the sum
            // in CheckForEvents.
            return nominal;
        }
    }
}
