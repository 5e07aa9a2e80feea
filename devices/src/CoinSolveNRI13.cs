/*
 * Configures a coin acceptor on top of BaseCCTalkDevice for one country and maps its channel
 * numbers to coin nominals.
 */
using System.IO.Ports;
using pelranix;
using ClientServer;

namespace devices
{
    using HardBinding;

    public class CoinSolveNRI13 : BaseCCTalkDevice
    {
        /// <summary>
        /// Belarus gets a mask of two 255 bytes, and Russia gets one whose first byte is 254, with
        /// the lowest bit cleared. Other countries keep whatever mask the base class set. The port
        /// defaults apply only when no settings are passed.
        /// </summary>
        public CoinSolveNRI13(string pName, Country country, PortSettings settings = null)
            : base(pName, country)
        {
            if (country == Country.Belarus)
            {
                mInhibitMask = new byte[] { 255, 255 };
            }
            else if (country == Country.Russia)
            {
                mInhibitMask = new byte[] { 254, 255 };
            }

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

        /// <summary>
        /// For Belarus a positive entry configured in mCoinValues wins; otherwise, and always for
        /// Russia, the fixed table decides. Example: Belarus channel 12 with no configured value
        /// gives 10, and Russia channel 8 gives 20. Channels outside the table and other countries
        /// give 0. The exception is a configured value of zero or below: it is kept when the
        /// channel is not in the table.
        /// </summary>
        protected override int GetNominalByChannel(int channel)
        {
            int result = 0;

            if (mCountry == Country.Belarus)
            {
                if (mCoinValues != null && mCoinValues.Count > 0)
                { 
                    if (mCoinValues.TryGetValue(channel, out result))
                    {
                        if (result > 0) 
                            return result;
                    }
                }
                   
                if (channel == 1 || channel == 2 || channel == 9) result = 1;
                else if (channel == 3 || channel == 4 || channel == 10) result = 2;
                else if (channel == 5 || channel == 6 || channel == 11) result = 5;
                else if (channel == 7 || channel == 8 || channel == 12 || channel == 13 || channel == 14) result = 10;
            }
            else if (mCountry == Country.Russia)
            {
                if (channel == 1)
                    result = 5;
                else if (channel == 2 || channel == 6 || channel == 7)
                    result = 10;
                else if (channel == 3 || channel == 8)
                    result = 20;
                else if (channel == 4 || channel == 9)
                    result = 50;
                else if (channel == 5)
                    result = 100;
            }

            return result;
        }
    }
}
