using System;

namespace MusicTerminal
{
    /// <summary>
    /// Разовый интервал дат и времени, в который играет фоновый плейлист.
    /// </summary>
    public class PlaylistCustomInterval
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool IsDisable { get; set; }
        public bool IsRandom { get; set; }
    }
}
