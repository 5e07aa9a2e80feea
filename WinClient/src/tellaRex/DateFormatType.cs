 

namespace tellaRex
{
    /// <summary>
    /// Provides values for different date formats
    /// </summary>
    public enum DateFormatType
    {
        /// <summary>
        /// Tuesday, April 25, 2006
        /// </summary>
        MMMMddddyyyy = 0,

        /// <summary>
        /// Apr 25 2006
        /// </summary>
        MMMddyyyy = 1,

        /// <summary>
        /// 04/25/2006
        /// </summary>
        Mddyyyy = 2,

        /// <summary>
        /// 4/25/2006
        /// </summary>
        Mdyyyy = 3,

        /// <summary>
        /// 4/25/06
        /// </summary>
        Mdyy = 4,

        /// <summary>
        /// 06/04/25
        /// </summary>
        yyMMdd = 5,

        /// <summary>
        /// 2006/04/25
        /// </summary>
        yyyyMMdd = 6,

        /// <summary>
        /// 25-Apr-06
        /// </summary>
        ddMMMyy = 7,

        /// <summary>
        /// 25-Apr-2006
        /// </summary>
        ddMMMyyyy = 8,

    }
}
