/*
 * A named, identified list of songs.
 */
using System.Collections.ObjectModel;

namespace MusicTerminal
{
	public class PopularList
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public ObservableCollection<Song> Items { get; set; }
	}
}
