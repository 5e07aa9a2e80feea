using System.IO.Ports;
using devices.HardBinding;
using pelranix.Fiscal;

namespace devices
{
	/// <summary>
	/// Класс, используемый для работы с устройством Ярус.01К.
	/// </summary>
	
	public class Yarus01K : BaseYarusDevice
	{
		/// <summary>
		/// Инициализирует обертку устройства
		/// </summary>
		/// <param name="pName">Имя порта</param>
		/// <param name="settings">Параметры порта</param>
		/// <param name="fiscalization">Энтити фискализации устройства</param>
		public Yarus01K(string pname,  PortSettings settings = null, Fiscalization fiscalization = null)
			: base(pname)
		{
			// Unlike StrichComboFRK, no default baud rate or timeouts are set when settings are
			// null; the base class values stay.
			DeviceCode = 0xF3;
			// Turned off for this model; presumably the base class reads it.
			m_NeedFeed = false;
			if (settings != null)
			{
				PortSettingsSetter.SetPortSettings(CPort, settings);
			}
		}

		/// <summary>
		/// Проверка на принадлежность последовательного порта текущей обертке
		/// </summary>
		/// <param name="sp">Последовательный порт</param>
		/// <param name="about">Выходной параметр с инфоромацией об устройстве</param>
		/// <returns></returns>
		public static bool ItsYou(SerialPort sp, out string about)
		{
            // The probe forces 115200 baud with DTR, even though the constructor sets no such
            // defaults.
            sp.BaudRate = 115200;
			sp.DtrEnable = true;
			return RecognizeDevice(sp, out about);
		}
	}
}
