using System;

namespace devices.HardBinding
{
    /// <summary>
    /// Класс, описывающий линию хоппера
    /// </summary>
    [Serializable]
    public class HopperLine : DeviceLine
    {
        public HopperModel Model { get; set; }
    }
}
