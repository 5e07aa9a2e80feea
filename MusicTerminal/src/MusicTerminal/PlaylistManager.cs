/*
 * Keeps the in-memory song queue and mirrors each change into the database through its own
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MusicTerminal
{
    public class PlaylistManager
    {
        AccessMusicProvider provider;
        public ObservableCollection<Song> Playlist { get; set; }

        public PlaylistManager()
        {
            provider = new AccessMusicProvider();
        }

        /// <summary>
        /// The collection changes at once, and the database delete runs in the background.
        /// </summary>
        public void Remove(Song song)
        {
            Playlist.Remove(song);
            Action removeAsync = new Action(() =>
            {
                provider.RemoveFromPlaylist(new List<Song>() { song });
            });
            removeAsync.BeginInvoke(null, null);
        }

        public void RemoveRange(List<Song> songs)
        {
            // An empty list returns early, so no database call is started.
            if (songs.Count == 0) return;
            foreach (var song in songs)
            {
                Playlist.Remove(song);
            }
            Action removeAsync = new Action(() =>
            {
                provider.RemoveFromPlaylist(songs);
            });
            removeAsync.BeginInvoke(null, null);
        }

        /// <summary>
        /// Unlike removal, the database insert runs synchronously, so a failure reaches the caller
        /// after the song is already in the collection.
        /// </summary>
        public void Add(Song song)
        {
            Playlist.Add(song);
            provider.InsertToPlaylist(song);
        }

        public void SaveSong(Song song)
        {
            provider.SaveSongInPlaylist(song);
        }
    }
}
