namespace UpdateSystem
{
    /// <summary>
    /// Запись манифеста обновления: имя относительно корня (через "/"), длина и CRC32.
    /// </summary>
    public class File
    {
        public File(string name, long length, string crc32)
        {
            Name = name;
            Length = length;
            CRC32 = crc32;
        }

        public string Name { get; private set; }

        public long Length { get; private set; }

        public string CRC32 { get; private set; }

        /// <summary>Та же запись: имя без учёта регистра и CRC32 (так их сравнивает обновление кассы)</summary>
        public override bool Equals(object obj)
        {
            File other = obj as File;
            return other != null && other.Name.ToLower() == Name.ToLower() && other.CRC32 == CRC32;
        }

        public override int GetHashCode()
        {
            return Name.ToLower().GetHashCode();
        }
    }
}
