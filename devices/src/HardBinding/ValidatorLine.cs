using System;

namespace devices.HardBinding
{
    /// <summary>
    /// Класс, описывающий линию купюроприемника
    /// </summary>
    [Serializable]
    public class ValidatorLine : DeviceLine
    {
        public ValidatorModel Model { get; set; }
    }
}
