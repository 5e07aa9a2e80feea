/*
 * Immutable description of one HID device. The path and descriptive strings are stored as given,
 * while the vendor and product IDs become 'VID_' and 'PID_' followed by four hex digits.
 */
#region using

using System;

#endregion

namespace devices.WatchDogs.UsbHid
{
    public class HIDInfo
    {
        #region Свойства

        /// <summary>
        /// Путь к устройству
        /// </summary>
        public string Path { get; private set; }
        /// <summary>
        /// Идентификатор производителя
        /// </summary>
        public string Vid { get; private set; }
        /// <summary>
        /// Идентификатор устройства
        /// </summary>
        public string Pid { get; private set; }
        /// <summary>
        /// Продукт
        /// </summary>
        public string Product { get; private set; }
        /// <summary>
        /// Производитель
        /// </summary>
        public string Manufacturer { get; private set; }
        /// <summary>
        /// Серийный номер
        /// </summary>
        public string SerialNumber { get; private set; }


        #endregion

        #region Конструктор

        /// <summary>
        /// X4 prints the 16-bit value as four upper-case hex digits: vid 255 gives 'VID_00FF', and
        /// a negative Int16 such as -1 gives 'VID_FFFF'.
        /// </summary>
        public HIDInfo(string product, string serial, string manufacturer, string path, Int16 vid, Int16 pid)
        {
            this.Product = product;
            this.SerialNumber = serial;
            this.Manufacturer = manufacturer;
            this.Path = path;
            this.Vid = string.Format("VID_{0:X4}", vid);
            this.Pid = string.Format("PID_{0:X4}", pid);
        }

        #endregion

    }
}
