/*
 * Holds one click record for advertising statistics: an ID, a terminal, integer theme and place
 * codes, and the click time.
 */
using System;

namespace ClientServer
{
    public class AdvertisingStatisticCS
    {
		public AdvertisingStatisticCS()
        { }

        public virtual Int64 ID { get; set; }
        public virtual Int64 Terminal { get; set; }
        public virtual Int32 Theme { get; set; }
        public virtual Int32 Place { get; set; }
        public virtual DateTime ClickDateTime { get; set; }		
	}
}
