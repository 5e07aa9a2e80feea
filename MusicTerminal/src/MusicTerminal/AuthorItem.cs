/*
 * Holds an author's name and a flag marking the author as popular.
 */
namespace MusicTerminal
{
	public class AuthorItem
	{
		public string Name { get; set; }
		public bool IsPopular { get; set; }
	}
}
