/*
 * Holds one track: identity and file data fixed at construction, plus settable playback, rating,
 * cost and playlist fields. The constructor takes author before language, genre and album, and
 * callers must keep that order. AuthorView gives the text shown for the artist.
 */
using System;
namespace MusicTerminal {
    public class Song {
        public Song(int id, string author, string language, string genre, string album, string name, string path, TimeSpan duration) {
            this.ID = id;
            this.Author = author;
            this.Language = language;
            this.Genre = genre;
            this.Album = album;
            this.Name = name;
            this.Path = path;
            this.Duration = duration;
        }

        public int ID { get; private set; }
        public string Author { get; private set; }
        public string Language { get; private set; }
        public string Genre { get; private set; }
        public string Album { get; private set; }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public TimeSpan Duration { get; private set; }
        /// <summary>
        /// Not set by the constructor, so it starts at 0, as do the other settable numeric
        /// properties.
        /// </summary>
        public int Rating { get; set; }

        public string AuthorView {
            get {
                // An empty or null album leaves only the author; Author "A" with Album "B" gives
                // "A - B".
                if (!string.IsNullOrEmpty(Album)) {
                    return Author + " - " + Album;
                } else {
                    return Author;
                }
            }
        }

        public double Volume { get; set; }

        public int BackgroundItemID { get; set; }

        public bool IsBuyInPeriod { get; set; }

        public bool IsLockVolume { get; set; }

        public int Cost { get; set; }

        public int? OrderID { get; set; }

        public int PlayListID { get; set; }

        public bool IsBackground { get; set; }
    }
}
