/*
 * Holds a two-part mode number and formats it as "Hi.Lo"; for example, Hi 3 and Lo 1 give "3.1".
 */
using System;

namespace devices
{
    public struct FiscalMode
    {
        public Int32 Hi;
        public Int32 Lo;

        public
        override
        String
        ToString()
        {
            return String.Format("{0}.{1}", Hi, Lo);
        }
    }
}
