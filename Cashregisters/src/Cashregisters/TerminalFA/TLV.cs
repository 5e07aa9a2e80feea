/*
 * Builds byte sequences of type-length-value items for the terminal. Each item is a 2-byte code
 * and a 2-byte length, both low byte first, followed by the value bytes, and items are appended in
 * call order to one list.
 */
using System.Collections.Generic;
using System.Text;
using Cashregisters.TerminalFA.Types;

namespace Cashregisters.TerminalFA
{
    /// <summary>
    /// Класс, описывающий структуру TLV (Type, Length, Value)
    /// </summary>
    internal class TLV
    {
        /// <summary>
        /// Holds every item in append order; ToArray returns a new array of these bytes for
        /// sending.
        /// </summary>
        private List<byte> Value { get; set; }

        public TLV()
        {
            Value = new List<byte>();
        }

        /// <summary>
        /// Writes only a header. The length is stored as given and never updated, so it must equal
        /// the byte count of the items added afterwards. Example: code 0x0406 is written as bytes
        /// 0x06, 0x04.
        /// </summary>
        public TLV(ushort code, ushort length)
            : this()
        {
            Value.Add((byte)code);
            Value.Add((byte)(code >> 8));
            Value.Add((byte)length);
            Value.Add((byte)(length >> 8));
        }

        /// <summary>
        /// Получить массив байтов
        /// </summary>
        public byte[] ToArray()
        {
            return this.Value.ToArray();
        }

        /// <summary>
        /// Добавить значение строкового типа
        /// </summary>
        public void AddString(ushort code, string value)
        {
            // The length written is the code page 866 byte count, not the character count; the
            // high bits of a count above 65535 are lost.
            var cp866 = Encoding.GetEncoding(866);
            var bytes = cp866.GetBytes(value);
            Value.Add((byte)code);
            Value.Add((byte)(code >> 8));
            Value.Add((byte)bytes.Length);
            Value.Add((byte)(bytes.Length >> 8));
            Value.AddRange(bytes);
        }

        /// <summary>
        /// Добавить значение однобайтового типа
        /// </summary>
        public void AddByte(ushort code, byte value)
        {
            Value.Add((byte)code);
            Value.Add((byte)(code >> 8));
            // The length is fixed at 1, written as 0x01, 0x00.
            Value.Add(1);
            Value.Add(0);
            Value.Add(value);
        }

        public void AddByteValue(ushort code, ByteValue value)
        {
            Value.Add((byte)code);
            Value.Add((byte)(code >> 8));
            // The length comes from value.Size, and all bytes of value.ToArray are appended after
            // it.
            Value.Add((byte)value.Size);
            Value.Add((byte)(value.Size >> 8));
            Value.AddRange(value.ToArray());
        }
    }
}
