using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using MusicTerminal;
using Xunit;

namespace Tests.UI
{
    public class MusicTerminalTests
    {
        [Fact]
        public void PlaylistFindsWeekIntervalIncludingWrapPastWeekEnd()
        {
            var list = new Playlist();
            var day = new WeekInterval { StartTime = 600, EndTime = 1200 };
            var night = new WeekInterval { StartTime = 10000, EndTime = 60 };
            list.Intervals.Add(day);
            list.Intervals.Add(night);
            Assert.Same(day, list.Find(1200));
            Assert.Same(night, list.Find(10050));
            Assert.Same(night, list.Find(30));
            Assert.Null(list.Find(2000));
        }

        [Fact]
        public void TariffAndOrderTimeSplitMinutes()
        {
            var tariff = new Tariff { TotalMinutes = 135 };
            Assert.Equal(2, tariff.Hours);
            Assert.Equal(15, tariff.Minutes);
            Assert.Equal(135, tariff.TotalMinutes);
            Assert.Equal("2 ч. 5 мин.", new OrderTime { TotalMinutes = 125 }.DurationText);
            Assert.Equal("1 ч.", new OrderTime { TotalMinutes = 60 }.DurationText);
            Assert.Equal("", new OrderTime().DurationText);
        }

        [Fact]
        public void PlaylistManagerDropsSongsFromQueueAtOnce()
        {
            var a = new Song(1, "A", "RU", "Pop", "", "a", "a.mp3", TimeSpan.FromMinutes(3));
            var b = new Song(2, "B", "RU", "Pop", "", "b", "b.mp3", TimeSpan.FromMinutes(3));
            var manager = new PlaylistManager { Playlist = new ObservableCollection<Song> { a, b } };
            manager.RemoveRange(new List<Song>());
            Assert.Equal(2, manager.Playlist.Count);
            manager.Remove(a);
            Assert.Equal(new[] { b }, manager.Playlist);
        }

        [Fact]
        public void FileConverterTakesReadableTracksByFolderLevel()
        {
            var root = Path.Combine(Path.GetTempPath(), "mt-" + Guid.NewGuid().ToString("N"));
            var album = Path.Combine(root, "RU", "Pop", "Artist", "Album1");
            Directory.CreateDirectory(album);
            try
            {
                // WAV 44100 Гц, 16 бит, стерео: 176400 байт в секунду, данных на 2 секунды
                var wav = new byte[44 + 352800];
                System.Text.Encoding.ASCII.GetBytes("RIFF").CopyTo(wav, 0);
                System.Text.Encoding.ASCII.GetBytes("WAVE").CopyTo(wav, 8);
                BitConverter.GetBytes(176400).CopyTo(wav, 28);
                BitConverter.GetBytes(352800).CopyTo(wav, 40);
                File.WriteAllBytes(Path.Combine(album, "song.one.wav"), wav);
                File.WriteAllBytes(Path.Combine(root, "RU", "Pop", "broken.mp3"), new byte[0]);
                File.WriteAllBytes(Path.Combine(root, "RU", "language.wav"), wav);

                var counts = new List<int>();
                var songs = new FileConverter(BassPlayer.Instance).GetFiles(root, counts.Add);

                var song = Assert.Single(songs);
                Assert.Equal(new[] { 1 }, counts);
                Assert.Equal("song.one", song.Name);
                Assert.Equal("Artist", song.Author);
                Assert.Equal("Album1", song.Album);
                Assert.Equal("Pop", song.Genre);
                Assert.Equal("RU", song.Language);
                Assert.Equal(TimeSpan.FromSeconds(2), song.Duration);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void FileConverterRescanReturnsEachTrackOnce()
        {
            var root = Path.Combine(Path.GetTempPath(), "mt-" + Guid.NewGuid().ToString("N"));
            var album = Path.Combine(root, "RU", "Pop", "Artist", "Album1");
            Directory.CreateDirectory(album);
            try
            {
                var wav = new byte[44 + 176400];
                System.Text.Encoding.ASCII.GetBytes("RIFF").CopyTo(wav, 0);
                System.Text.Encoding.ASCII.GetBytes("WAVE").CopyTo(wav, 8);
                BitConverter.GetBytes(176400).CopyTo(wav, 28);
                BitConverter.GetBytes(176400).CopyTo(wav, 40);
                File.WriteAllBytes(Path.Combine(album, "song.wav"), wav);

                var converter = new FileConverter(BassPlayer.Instance);
                converter.GetFiles(root, null);
                Assert.Single(converter.GetFiles(root, null));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
