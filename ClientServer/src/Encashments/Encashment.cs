/*
 * Records one note encashment: the counted notes, the terminal id and the time.
 */
using System;

namespace Encashments
{
    public class Encashment
    {
        public virtual EncashmentInfo Money { get; set; }
        public virtual long TerminalID { get; set; }
        public virtual DateTime Time { get; set; }

        public override string ToString()
        {
            // Starts with the full type name from object.ToString, then adds e.g. " T_ID-7,
            // time-…".
            return (base.ToString() + string.Format(" T_ID-{0}, time-{1}", this.TerminalID, this.Time));
        }
    }
}
