/*
 * Scans a folder tree for audio files and turns each file the player can measure into a Song,
 * taking language, genre, author and album from the names of the folders above it. GetFiles resets
 * the shared fields and starts at the root. SearchSongs tracks depth in `level`, stores folder
 * names at depths 2 to 5, lets FillSongs collect the files, then recurses. Because the scan state
 * lives in fields, one instance should run one scan at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using pelranix;

namespace MusicTerminal {
    public class FileConverter {

        private BassPlayer player;
        private int level;
        private string language;
        private string genre;
        private string author;
        private string album;
        private List<Song> songs = new List<Song>();
        /// <summary>
        /// Running total of accepted files, passed to the callback after each one is added.
        /// </summary>
        private int counter;
        private Action<int> notification;

        public FileConverter(BassPlayer player) {
            this.player = player;
        }

        public List<Song> GetFiles(string path, Action<int> notification) {
            counter = 0;
            songs = new List<Song>();
            this.notification = notification;

            if (Directory.Exists(path)) {
                // The root becomes depth 1 after SearchSongs increments, so its subfolders are
                // depth 2 (language).
                level = 0;
                DirectoryInfo dir = new DirectoryInfo(path);
                SearchSongs(dir);
                return songs;
            }
            Logs.AddToProgrammerLog("Не найдена директория с музыкальными файлами");
            return new List<Song>();
        }

        private void SearchSongs(DirectoryInfo dInfo) {
            level++;

            // Depth 1 is the root and records nothing; folders deeper than 5 keep the names stored
            // by their ancestors.
            if (level == 2) {
                language = dInfo.Name;
            } else if (level == 3) {
                genre = dInfo.Name;
            } else if (level == 4) {
                author = dInfo.Name;
            } else if (level == 5) {
                album = dInfo.Name;
            }

            FillSongs(dInfo);

            DirectoryInfo[] directories = dInfo.GetDirectories();

            foreach (var directory in directories) {
                SearchSongs(directory);
            }

            // Restoring the depth after the recursion lets sibling folders be processed at the
            // correct level.
            level--;
        }

        private void FillSongs(DirectoryInfo dInfo) {
            // Files in the root or in a language folder are ignored, so at least a genre folder is
            // needed.
            if (level < 3) {
                return;
            }

            List<FileInfo> files = new List<FileInfo>();

            files.AddRange(dInfo.GetFiles("*.mp3"));
            files.AddRange(dInfo.GetFiles("*.wav"));
            files.AddRange(dInfo.GetFiles("*.ogg"));
            files.AddRange(dInfo.GetFiles("*.aiff"));
            files.AddRange(dInfo.GetFiles("*.m4a"));

            foreach(var file in files) {
                string fullName = string.Empty;

                try {
                    fullName = file.FullName;
                } catch {
                    continue;
                }

                TimeSpan duration = player.GetDuration(fullName);

                // A zero or negative duration from the player marks a file that cannot be played,
                // and that file is skipped.
                if (duration == TimeSpan.Zero || duration.TotalMilliseconds < 0) {
                    continue;
                }

                // The dot always exists because files were picked by extension; "song.mp3" becomes
                // "song".
                string name = file.Name.Substring(0, file.Name.LastIndexOf("."));

                // At each depth the current folder's name fills its own field directly. For
                // example, root/Lang/Rock/Artist/Album/a.mp3 is depth 5 and gives author "Artist"
                // and album "Album".
                if (level == 3) {
                    Song song = new Song(1, string.Empty, language, dInfo.Name, string.Empty, name, fullName, duration);
                    songs.Add(song);
                } else if (level == 4) {
                    Song song = new Song(1, dInfo.Name, language, genre, string.Empty, name, fullName, duration);
                    songs.Add(song);
                } else if (level == 5) {
                    Song song = new Song(1, author, language, genre, dInfo.Name, name, fullName, duration);
                    songs.Add(song);
                } else {
                    Song song = new Song(1, author, language, genre, album, name, fullName, duration);
                    songs.Add(song);
                }

                counter++;
                if (notification != null) {
                    notification(counter);
                }
            }
        }

    }
}
