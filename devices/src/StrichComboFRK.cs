using System.IO.Ports;
using devices.HardBinding;
using pelranix.Fiscal;

namespace devices
{
	/// <summary>
	/// Класс, используемый для работы с устройством Штрих Комбо ФР-К.
	/// </summary>
	public class StrichComboFRK : BaseYarusDevice
	{
		/// <summary>
		/// Инициализирует обертку устройства
		/// </summary>
		/// <param name="pname">Имя порта</param>
		/// <param name="settings">Параметры порта</param>
		/// <param name="fiscalization">Энтити фискализации устройства</param>
		public StrichComboFRK(string pname, PortSettings settings = null, Fiscalization fiscalization = null)
			: base(pname)
		{
			DeviceCode = 9;
			// Supplied settings replace the defaults entirely; the early return skips the baud
			// rate, DTR and timeouts below.
			if (settings != null)
			{
				PortSettingsSetter.SetPortSettings(CPort, settings);
				return;
			}

			// Defaults used only when no settings are passed: 115200 baud with DTR on and 100 ms
			// read and write timeouts.
			CPort.BaudRate = 115200;
			CPort.DtrEnable = true;
			CPort.ReadTimeout = 100;
			CPort.WriteTimeout = 100;
		}

		/// <summary>
		/// Проверка на принадлежность последовательного порта текущей обертке
		/// </summary>
		/// <param name="sp">Последовательный порт</param>
		/// <param name="about">Выходной параметр с инфоромацией об устройстве</param>
		/// <returns></returns>
		public static bool ItsYou(SerialPort sp, out string about)
		{
			// The probe changes the port it is given to the same baud rate and DTR as the defaults
			// before asking the device to identify itself.
			sp.BaudRate = 115200;
			sp.DtrEnable = true;
			return RecognizeDevice(sp, out about);
		}
	}
}
