/*
 * Holds a response already split into byte fields. The constructor keeps the list and reads its
 * first three fields as code page 866 text, so the list needs at least three entries.
 */
using System.Collections.Generic;
using System.Text;

namespace devices
{
    class PrimResponse
    {
        PrimBaseState baseState;
        byte ErrorCode;
        byte ErrorAddField;
        List<byte[]> split;

        public PrimResponse(List<byte[]> splitedData)
        {
            split = splitedData;
            var s0 = Encoding.GetEncoding(866).GetString(split[0]);
            var s1 = Encoding.GetEncoding(866).GetString(split[1]);
            var s2 = Encoding.GetEncoding(866).GetString(split[2]);
        }

        public string GetString(int index)
        {
            return string.Empty;
        }

        public long GetInt64(int index)
        {
            return -1;
        }
    }
}
