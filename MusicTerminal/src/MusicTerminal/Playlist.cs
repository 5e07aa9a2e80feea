/*
 * Holds a playlist's songs and its weekly and custom intervals, and finds the weekly interval that
 * covers a given minute of the week.
 */
using System.Collections.ObjectModel;

namespace MusicTerminal
{
    public class Playlist
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public ObservableCollection<Song> Songs { get; set; }
        public ObservableCollection<WeekInterval> Intervals { get; set; }
        public ObservableCollection<PlaylistCustomInterval> CustomIntervals { get; set; }

        public Playlist()
        {
            Songs = new ObservableCollection<Song>();
            Intervals = new ObservableCollection<WeekInterval>();
            CustomIntervals = new ObservableCollection<PlaylistCustomInterval>();
        }
        
        public WeekInterval Find(int minutesOfWeek)
        {
            foreach (var i in Intervals)
            {
                // Bounds are inclusive, and the first match in collection order wins. When
                // StartTime is not below EndTime, the interval wraps past the end of the week at
                // 10080 minutes. For example, with 10000 and 60, minute 30 matches the first
                // branch below and minute 10050 matches the second.
                if (i.StartTime < i.EndTime)
                {
                    if (i.StartTime <= minutesOfWeek && minutesOfWeek <= i.EndTime)
                    {
                        return i;
                    }
                }
                else if ((0 <= minutesOfWeek && minutesOfWeek <= i.EndTime))
                {
                    return i;
                }
                else if (i.StartTime <= minutesOfWeek && minutesOfWeek <= 10080)
                {
                    return i;
                }
            }

            return null;
        }
    }
}
