/*
 * Sets up a ccTalk coin acceptor on top of BaseCCTalkDevice: its own port defaults or the given
 * settings, a set needOverrideMask flag, and a coin value lookup by channel.
 */
using System.IO.Ports;
using pelranix;
using ClientServer;



namespace devices
{
    public class CoinSolveICT : BaseCCTalkDevice
    {
        #region Constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="pName">Имя порта. Например: "COM1"</param>
        public CoinSolveICT(string pName, ClientServer.Country country, devices.HardBinding.PortSettings settings = null)
            : base(pName, country, null)
        {
            // Set before the port setup; it applies whether or not settings are given.
            needOverrideMask = true;
            // Настройка порта управления устройством
            if (settings == null)
            {
                // Defaults used only without settings: 9600 baud, one stop bit, no parity, DTR off
                // and 500 ms timeouts.
                this.CPort.BaudRate = 9600;
                this.CPort.ReadTimeout = 500;
                this.CPort.WriteTimeout = 500;
                this.CPort.StopBits = StopBits.One;
                this.CPort.Parity = Parity.None;
                this.CPort.DtrEnable = false;
            }
            else
            {
                devices.HardBinding.PortSettingsSetter.SetPortSettings(this.CPort, settings);
            }
        }
        #endregion
        /// <summary>
        /// Определение номинала канала
        /// </summary>
        /// <param name="channel">Канал</param>
        /// <returns>Номинал в копейках</returns>
        protected override int GetNominalByChannel(int channel)
        {
            // Returns the value mapped to the channel, or 0 when the map is null, empty or lacks
            // the channel. For example, a channel mapped to 500 gives 500. A found value of zero
            // or below is returned as stored, because both return paths hand back nominal.
            int nominal = 0;
            if ((mCoinValues != null) &&
                (mCoinValues.Count > 0) &&
                (mCoinValues.TryGetValue(channel, out nominal)) &&
                (nominal > 0))
            {
                return nominal;
            }
            return nominal;            
        }
    }
}
