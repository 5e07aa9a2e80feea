/*
 * Order record holding a date and cost, whose minute count is rendered as hours-and-minutes text.
 */
using System;

namespace MusicTerminal
{
	public class OrderTime
	{
		public DateTime Date { get; set; }
		public int Cost { get; set; }
		public int TotalMinutes { get; set; }

		public string DurationText {
			get {
				var m = TotalMinutes % 60;
				var h = TotalMinutes / 60;
				var d = string.Empty;
				if (h != 0) {
					d += h + " ч. ";
				}

				if (m != 0) {
					d += m + " мин.";
				}

				// Trim drops the trailing space left when minutes are zero: 120 gives "2 ч.", and
				// 0 gives an empty string.
				return d.Trim ();
			}
		}
	}
}
