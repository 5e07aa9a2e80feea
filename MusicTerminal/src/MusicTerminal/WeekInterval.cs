/*
 * A span of minutes within a week, with disable and random flags.
 */
namespace MusicTerminal
{
	public class WeekInterval
	{
		public int StartTime { get; set; }
		public int EndTime { get; set; }
		public bool IsDisable { get; set; }
		public bool IsRandom { get; set; }
	}
}
