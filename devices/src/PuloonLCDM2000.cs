using pelranix;
using System;
using System.Linq;
using devices.HardBinding;

namespace devices
{
    /// <summary>
    /// Диспенсер Puloon LCDM 2000
    /// </summary>
    public class PuloonLCDM2000 : BasePuloon, IDispenser
    {

        #region constructors
        private string model = "LCDM2000";
        public PuloonLCDM2000(string pname, PortSettings settings = null)
            : base(pname, settings)
        {

        }
        #endregion

        #region IDispenser
        public string Model
        {
            get { return model; }
        }
        public int CassetCount
        {
            get { return 2; }
        }
        /// <summary>
        /// Тестовая выдача
        /// </summary>
        /// <param name="index">Номер кассеты [0..CassetCount)</param>
        /// <returns></returns>
        public override bool TestDispense(int index)
        {
            byte[] cmd = null, response = null;
            if (index == 0)
                cmd = new devices.Dispenser.PoolonCommadBuilder().TestUpperDispense();
            else if (index == 1)
                cmd = new devices.Dispenser.PoolonCommadBuilder().TestLowerDispense();
            else
                return false;
            bool res = BasePuloon.ExecuteCommand(CPort, cmd, out response);
            return res;
        }

        /// <summary>
        /// Выдача
        /// </summary>
        /// <param name="act">Действие</param>
        /// <param name="result">Результат</param>
        /// <returns></returns>
        public override bool Dispense(DispenseAction[] act, out DispenseResult[] result)
        {
            // Exactly two actions are required: index 0 is the upper cassette, index 1 the lower.
            result = null;
            if (act == null || act.Length != 2)
                throw new ArgumentException("Некорректное значение действия");

            byte[] cmd = new devices.Dispenser.PoolonCommadBuilder().DispenseUpperAndLower(act[0].Count, act[1].Count);

            byte[] response = null;

            bool res = BasePuloon.ExecuteCommand(CPort, cmd, out response);
            int tmp, tmp2;
            int lastError = 0;

            if (res)
            {
                // Counters in the reply are two ASCII digits each, so 48 is subtracted per digit;
                // for example "0" "7" gives 7. Result is null when the command fails.
                lastError = response[12]; // последняя ошибка устройства
                byte status1 = response[13];
                byte status2 = response[14];

                DispenseResult resU = new DispenseResult();
                tmp = response[4] - 48;
                tmp2 = response[5] - 48;
                resU.OutCount = tmp * 10 + tmp2;
                tmp = response[6] - 48;
                tmp2 = response[7] - 48;
                resU.UserCount = tmp * 10 + tmp2;
                tmp = response[15] - 48;
                tmp2 = response[16] - 48;
                resU.RejectCount = tmp * 10 + tmp2;

                DispenseResult resL = new DispenseResult();
                tmp = response[8] - 48;
                tmp2 = response[9] - 48;
                resL.OutCount = tmp * 10 + tmp2;
                tmp = response[10] - 48;
                tmp2 = response[11] - 48;
                resL.UserCount = tmp * 10 + tmp2;
                tmp = response[17] - 48;
                tmp2 = response[18] - 48;
                resL.RejectCount = tmp * 10 + tmp2;

                result = new DispenseResult[2] { resU, resL };
            }

            return res;
        }
        #endregion

    }
}
