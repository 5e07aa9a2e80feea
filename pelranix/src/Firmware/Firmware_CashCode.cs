using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace pelranix.Firmware
{
    /// <summary>Ошибка подготовки или записи прошивки</summary>
    public class FirmwareException : Exception
    {
        public FirmwareException(string message) : base(message) { }
    }

    /// <summary>
    /// Прошивка купюроприёмника CashCode: файл Intel HEX (строки ":...") или двоичный образ.
    /// Compile() собирает образ и режет его на блоки по 128 байт для загрузки в валидатор.
    /// </summary>
    public class Firmware_CashCode
    {
        public const int SegmentSize = 128;
        readonly string path;

        public Firmware_CashCode(string path)
        {
            this.path = path;
            DataSegments = new List<byte[]>();
        }

        public List<byte[]> DataSegments { get; private set; }

        /// <summary>Образ собран без ошибок и не пуст</summary>
        public bool IsOk { get; private set; }

        public void Compile()
        {
            IsOk = false;
            DataSegments = new List<byte[]>();
            byte[] raw = File.ReadAllBytes(path);
            byte[] image = raw.Length > 0 && raw[0] == (byte)':' ? FromHex(File.ReadAllLines(path)) : raw;
            if (image.Length == 0)
                throw new FirmwareException("Файл прошивки пуст");
            for (int i = 0; i < image.Length; i += SegmentSize)
            {
                byte[] segment = Enumerable.Repeat((byte)0xFF, SegmentSize).ToArray();
                Array.Copy(image, i, segment, 0, Math.Min(SegmentSize, image.Length - i));
                DataSegments.Add(segment);
            }
            IsOk = true;
        }

        /// <summary>Записи данных (тип 00) Intel HEX по их адресам; пропуски заполняются FFh</summary>
        static byte[] FromHex(IEnumerable<string> lines)
        {
            var image = new SortedDictionary<long, byte>();
            long upper = 0;
            int n = 0;
            foreach (string l in lines.Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                n++;
                if (l[0] != ':' || l.Length < 11 || (l.Length - 1) % 2 != 0)
                    throw new FirmwareException("Неверная строка " + n + " файла прошивки");
                byte[] rec = Enumerable.Range(0, (l.Length - 1) / 2).Select(i => byte.Parse(l.Substring(1 + i * 2, 2), NumberStyles.HexNumber)).ToArray();
                if (rec.Length != rec[0] + 5 || rec.Aggregate(0, (s, b) => (s + b) & 0xFF) != 0)
                    throw new FirmwareException("Неверная контрольная сумма в строке " + n + " файла прошивки");
                int address = (rec[1] << 8) | rec[2];
                switch (rec[3])
                {
                    case 0x00:
                        for (int i = 0; i < rec[0]; i++) image[upper + address + i] = rec[4 + i];
                        break;
                    case 0x01:
                        return ToImage(image);
                    case 0x02:
                        upper = ((rec[4] << 8) | rec[5]) << 4;
                        break;
                    case 0x04:
                        upper = (long)((rec[4] << 8) | rec[5]) << 16;
                        break;
                }
            }
            return ToImage(image);
        }

        static byte[] ToImage(SortedDictionary<long, byte> data)
        {
            if (data.Count == 0) return new byte[0];
            long start = data.Keys.First();
            byte[] image = Enumerable.Repeat((byte)0xFF, (int)(data.Keys.Last() - start + 1)).ToArray();
            foreach (KeyValuePair<long, byte> b in data) image[b.Key - start] = b.Value;
            return image;
        }
    }
}
