/*
 * Runs a pay-to-play music terminal. One shared instance loads settings and stored state, keeps a
 * paid queue of songs, and falls back to scheduled background playlists when that queue is empty.
 * Credit is held in Balance and spent on volume unlocks and time tariffs; a stopwatch measured
 * against CostPeriod tracks how much bought time is left, and songs bought within the period are
 * purged once it runs out. When the player reports a finished song, OnSongFinished settles the
 * period, advances the queue or starts background music, and a 10-second timer also retries
 * background playback. Balance, period, order and statistic writes are started asynchronously so
 * callers do not wait on the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Timers;
using System.Diagnostics;
using pelranix;
using System.Threading;
using System.Collections.ObjectModel;

namespace MusicTerminal
{
    public sealed class MusicTerminalPlayer
    {
        ClientSettings settings;
        AccessMusicProvider provider;
        /// <summary>
        /// Polls every 10 seconds so background music resumes whenever nothing is playing;
        /// PlayBackgroundSong itself decides whether to act.
        /// </summary>
        System.Timers.Timer backgroundTimer;
        /// <summary>
        /// Index of the next song to play in a non-random background interval; reset when the
        /// interval changes or the index runs past the end of the list.
        /// </summary>
        int playlistPosition;
        /// <summary>
        /// Measures how much of CostPeriod has been used; it is not running whenever no paid time
        /// is active.
        /// </summary>
        Stopwatch stopwatch;
        /// <summary>
        /// Interval that playlistPosition refers to, compared by reference to detect a switch to
        /// another schedule slot.
        /// </summary>
        WeekInterval CurrentInterval;

        BassPlayer Player { get; set; }
        public PlaylistManager PlaylistManager { get; set; }

        /// <summary>
        /// Возникает при запуске воспроизведения
        /// </summary>
        public event Action SongStarted;

        /// <summary>
        /// Возникает при завершении песни
        /// </summary>
        public event Action SongFinished;

        /// <summary>
        /// Возникает при изменении громкости
        /// </summary>
        public event Action VolumeChanged;

        public Song Song { get; private set; }

        public TimeSpan Duration { get; private set; }

        public bool IsEnableBackground { get; private set; }

        public IEnumerable<Playlist> BackgroundPlaylists { get; set; }

        #region Balance

        /// <summary>
        /// Static lock shared by BuyTariff and OnSongFinished, so extending the period and
        /// resetting an expired period cannot interleave.
        /// </summary>
        static object tariffSyncObj = new object();
        uint balance;
        /// <summary>
        /// Only acts when the current song is still locked and the balance covers CostForVolume;
        /// otherwise nothing changes. The Balance setter raises BalanceChanged and persists the new
        /// value, while the song save and the order record run in the background.
        /// </summary>
        public void UnlockVolume()
        {
            Action saveVolume = null;
            if (settings.CostForVolume <= Balance && Song.IsLockVolume)
            {
                Balance -= settings.CostForVolume;
                Song.IsLockVolume = false;
                if (saveVolume == null)
                {
                    saveVolume = new Action(() =>
                    {
                        PlaylistManager.SaveSong(Song);
                        provider.InsertOrderVolume(Song, settings.CostForVolumeLevel, (int)settings.CostForVolume);
                    });
                }
                saveVolume.BeginInvoke(null, null);
            }
        }

        #region CostPeriod

        public TimeSpan CostPeriod { get; set; }

        /// <summary>
        /// Возникает при запуске тарифного периода
        /// </summary>
        public event Action CostPeriodStarted;

        /// <summary>
        /// Does nothing if the balance is below the price. Otherwise, time left over from an
        /// earlier purchase is extended rather than replaced. Example: after 40 minutes of a
        /// 60-minute period, buying 30 minutes makes CostPeriod 90 minutes with 40 elapsed, leaving
        /// 50 minutes.
        /// </summary>
        public void BuyTariff(Tariff tariff)
        {
            Action saveOrder = null;
            if (Balance >= tariff.Price)
            {
                Balance -= (uint)tariff.Price;
                TimeSpan period = new TimeSpan(tariff.Hours, tariff.Minutes, 0);
                lock (tariffSyncObj)
                {
                    if (GetRemainPeriod() != TimeSpan.Zero)
                    {
                        CostPeriod += period;
                    }
                    else
                    {
                        CostPeriod = period;
                        // An expired period starts from zero elapsed time; without the reset, the
                        // old Elapsed value would be subtracted from the new period.
                        stopwatch.Reset();
                    }
                    // Start is harmless on an already running stopwatch, so an extended period
                    // keeps counting from its existing Elapsed value.
                    stopwatch.Start();
                }
                if (saveOrder == null)
                {
                    saveOrder = new Action(() =>
                    {
                        provider.InsertOrderTime(tariff.TotalMinutes, tariff.Price);
                    });
                }
                saveOrder.BeginInvoke(null, null);

                // Persists the remaining time, not the full period, so a restart resumes with what
                // is left.
                SaveCostPeriod();

                if (CostPeriodStarted != null)
                {
                    CostPeriodStarted();
                }
            }
        }

        /// <summary>
        /// Returns CostPeriod minus elapsed time, clamped at zero. A stopped stopwatch always means
        /// no paid time, whatever CostPeriod holds.
        /// </summary>
        public TimeSpan GetRemainPeriod()
        {
            if (!stopwatch.IsRunning)
            {
                return TimeSpan.Zero;
            }
            TimeSpan remainTime = CostPeriod - stopwatch.Elapsed;
            return remainTime.TotalMilliseconds < 0 ? TimeSpan.Zero : remainTime;
        }

        /// <summary>
        /// Возникает при изменении баланса
        /// </summary>
        public event Action BalanceChanged;
        /// <summary>
        /// Setting the same value does nothing. A changed value raises BalanceChanged
        /// synchronously, then starts a background write of the "Balance" state.
        /// </summary>
        public uint Balance
        {
            get
            {
                return balance;
            }
            set
            {
                Action saveBalance = null;
                if (balance != value)
                {
                    balance = value;
                    if (BalanceChanged != null)
                    {
                        BalanceChanged();
                    }
                    if (saveBalance == null)
                    {
                        saveBalance = new Action(() =>
                        {
                            State state = new State() { Name = "Balance", Value = balance.ToString() };
                            provider.SaveState(state);
                        });
                    }
                    saveBalance.BeginInvoke(null, null);
                }

            }
        }
        #endregion
        #endregion

        float volume;
        /// <summary>
        /// The setter pushes the value to the player immediately, so it also changes the song that
        /// is already playing. Values are fractions, for example 0.8.
        /// </summary>
        public float Volume
        {
            get
            {
                return volume;
            }
            set
            {
                volume = value;
                Player.SetVolume(volume);
            }
        }

        static MusicTerminalPlayer instance;
        /// <summary>
        /// Creates the instance lazily and runs Init on first access. If Init throws, the
        /// half-built instance is disposed and discarded before the exception is rethrown, so the
        /// next access tries again from scratch.
        /// </summary>
        public static MusicTerminalPlayer Instance
        {
            get
            {
                if (instance == null)
                {
                    try
                    {
                        instance = new MusicTerminalPlayer();
                        instance.Init();
                    }
                    catch
                    {
                        instance.Dispose();
                        instance = null;
                        throw;
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Stops the timer and stopwatch of the existing instance; nothing happens if no instance
        /// was ever created.
        /// </summary>
        public static void Release()
        {
            if (instance != null)
            {
                instance.Dispose();
            }
        }

        Dictionary<int, List<Genre>> genres;
        Dictionary<int, List<AuthorItem>> authors;
        /// <summary>
        /// Returns null for a language that LoadUIData did not load.
        /// </summary>
        public List<Genre> GetGenres(int language)
        {
            if (genres.ContainsKey(language))
                return genres[language];
            return null;
        }
        public List<AuthorItem> GetAuthors(int language)
        {
            if (authors.ContainsKey(language))
                return authors[language];
            return null;
        }

        public List<Tariff> Tariffs { get; set; }
        public List<PopularList> PopularList { get; set; }
        public List<Song> MainPopularList { get; set; }

        Dictionary<int, List<AuthorItem>> popularAuthors { get; set; }
        public List<AuthorItem> GetPopularAuthors(int language)
        {
            if (popularAuthors.ContainsKey(language))
                return popularAuthors[language];
            return null;
        }
        public List<Language> Languages { get; set; }

        /// <summary>
        /// Rebuilds every per-language cache from the provider, keyed by language ID.
        /// Dictionary.Add throws if the provider returns the same language ID twice.
        /// </summary>
        public void LoadUIData()
        {
            authors = new Dictionary<int, List<AuthorItem>>();
            genres = new Dictionary<int, List<Genre>>();
            popularAuthors = new Dictionary<int, List<AuthorItem>>();
            Languages = provider.GetLanguages();
            foreach (var item in Languages)
            {
                authors.Add(item.ID, provider.GetAuthors(item.ID));
                genres.Add(item.ID, provider.GetGenres(item.ID));
                popularAuthors.Add(item.ID, provider.GetPopularAuthorsByRating(item.ID));
            }
            PopularList = provider.GetPopularLists();
            MainPopularList = provider.GetMainPopularList();
            Tariffs = provider.GetTariffs();
        }

        /// <summary>
        /// Runs once, from Instance, and its order matters. The player and the SongFinished handler
        /// come first, then settings and a database check. An empty database is filled from the
        /// configured music folder, and the call fails if no folder or no files are found. After
        /// that come the background schedule, timer, volume, stored balance, queue and paid period,
        /// with the UI caches loaded last.
        /// </summary>
        void Init()
        {
            Player = BassPlayer.Instance;
            Player.SongFinished += new Action(OnSongFinished);

            settings = new ClientSettings();
            provider = new AccessMusicProvider();
            provider.CheckDB();

            if (provider.IsDbEmpty())
            {
                string dir = settings.PathMusic;
                if (string.IsNullOrEmpty(dir))
                {
                    throw new Exception("В файле конфигурации не задана директория с музыкальными файлами");
                }
                FileConverter convert = new FileConverter(Player);
                List<Song> songs = convert.GetFiles(dir, null);
                if (songs == null || songs.Count == 0)
                {
                    throw new Exception("В заданной директории нет музыкальных файлов или к ним ограничен доступ!");
                }
                provider.InsertSongs(songs);
            }

            IsEnableBackground = settings.IsEnableBackground;
            BackgroundPlaylists = provider.GetBackgroundPlayLists();
            backgroundTimer = new System.Timers.Timer();
            backgroundTimer.Elapsed += new ElapsedEventHandler(backgroundTimer_Elapsed);
            backgroundTimer.Interval = 10000;
            backgroundTimer.Start();
            if (IsEnableBackground)
                Volume = settings.BackgroundVolume / 100f;
            else
                Volume = 0.8f;

            State balance = provider.GetState("Balance");
            if (balance != null && balance.Value != null)
            {
                // Writes the field directly instead of the property, so restoring the value
                // neither raises BalanceChanged nor saves it back.
                this.balance = Convert.ToUInt32(balance.Value);
            }

            PlaylistManager = new PlaylistManager();
            PlaylistManager.Playlist = new ObservableCollection<Song>(provider.GetPlaylist());

            stopwatch = new Stopwatch();
            State costPeriod = provider.GetState("CostPeriod");
            if (costPeriod != null && costPeriod.Value != "0")
            {
                // The stored value is the remaining time in milliseconds, and the stopwatch starts
                // from zero. Example: "90000" gives a 90-second period with all 90 seconds left.
                CostPeriod = TimeSpan.FromMilliseconds(Convert.ToInt32(costPeriod.Value));
                stopwatch.Start();
            }
            else
            {
                CostPeriod = TimeSpan.Zero;
                // With no paid time carried over, queued songs that were bought within a period
                // are no longer valid and are dropped.
                List<Song> period = PlaylistManager.Playlist.Where(s => s.IsBuyInPeriod).ToList();
                PlaylistManager.RemoveRange(period);
            }

            LoadUIData();
        }

        /// <summary>
        /// Only acts when nothing is playing. A non-empty queue takes priority; otherwise
        /// background mode is taken from settings again before trying background music.
        /// </summary>
        public void ContinuePlaying()
        {
            if (!Player.IsPlaying())
            {
                if (PlaylistManager.Playlist.Count != 0)
                {
                    PlayFromPlayList();
                }
                else
                {
                    IsEnableBackground = settings.IsEnableBackground;
                    PlayBackgroundSong();
                }
            }
        }

        /// <summary>
        /// Tries the head of the queue until one song starts. A song that fails to play is refunded
        /// with CostSong, unless it was bought within the paid period, then removed and logged
        /// before the next head is tried. An empty queue does nothing.
        /// </summary>
        private void PlayFromPlayList()
        {
            Action saveStat = null;
            while (PlaylistManager.Playlist.Count > 0)
            {
                try
                {
                    Play(PlaylistManager.Playlist[0]);

                    if (saveStat == null)
                    {
                        saveStat = new Action(() =>
                        {
                            // Reads Playlist[0] when the background action runs, not when it is
                            // created.
                            this.InsertInOrderStatistic(PlaylistManager.Playlist[0]);
                        });
                    }
                    saveStat.BeginInvoke(null, null);

                    // Only a successful start leaves the loop; the started song stays at the head
                    // until OnSongFinished removes it.
                    break;
                }
                catch (Exception e)
                {
                    if (!PlaylistManager.Playlist[0].IsBuyInPeriod)
                    {
                        Balance += settings.CostSong;
                    }
                    PlaylistManager.Remove(PlaylistManager.Playlist[0]);
                    Logs.AddToExceptionLog(e);
                }
            }
        }

        private void backgroundTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            PlayBackgroundSong();
        }

        /// <summary>
        /// The value stored under "CostPeriod" is the remaining time in milliseconds, computed now,
        /// before the background write begins.
        /// </summary>
        public void SaveCostPeriod()
        {
            int remainMinutes = (int)GetRemainPeriod().TotalMilliseconds;
            Action saveCostPeriod = new Action(() =>
            {
                State state = new State()
                {
                    Name = "CostPeriod",
                    Value = remainMinutes.ToString()
                };
                provider.SaveState(state);
            });
            saveCostPeriod.BeginInvoke(null, null);
        }

        /// <summary>
        /// Очистка плейлиста платных песен
        /// </summary>
        public void ClearPlaylist()
        {
            // Only clears once the paid time has run out. Skip(1) spares the head of the queue so
            // the song currently playing is not removed.
            if (GetRemainPeriod() == TimeSpan.Zero)
            {
                CostPeriod = TimeSpan.Zero;
                stopwatch.Reset();
                List<Song> period = PlaylistManager.Playlist.Skip(1).Where(s => s.IsBuyInPeriod).ToList();
                PlaylistManager.RemoveRange(period);
            }
        }

        /// <summary>
        /// Runs when the player reports the end of a song. An expired period is reset under the
        /// tariff lock, and then every period-bought song is purged, including the head. The
        /// remaining time is saved and SongFinished is raised before the queue is advanced.
        /// </summary>
        private void OnSongFinished()
        {
            lock (tariffSyncObj)
            {
                if (GetRemainPeriod() == TimeSpan.Zero)
                {
                    CostPeriod = TimeSpan.Zero;
                    stopwatch.Reset();
                }
            }
            if (GetRemainPeriod() == TimeSpan.Zero)
            {
                List<Song> period = PlaylistManager.Playlist.Where(s => s.IsBuyInPeriod).ToList();
                PlaylistManager.RemoveRange(period);
            }

            SaveCostPeriod();

            if (SongFinished != null)
            {
                SongFinished();
            }

            if (PlaylistManager.Playlist.Count != 0)
            {
                // The finished paid song, if still at the head of the queue, is removed before the
                // next one is played.
                if (Song != null && !Song.IsBackground && PlaylistManager.Playlist[0] == Song)
                {
                    PlaylistManager.Remove(PlaylistManager.Playlist[0]);
                }
                if (PlaylistManager.Playlist.Count != 0)
                {
                    PlayFromPlayList();
                }
            }

            // Also covers a queue emptied by the removal above or by failed songs in
            // PlayFromPlayList.
            if (PlaylistManager.Playlist.Count == 0)
            {
                IsEnableBackground = settings.IsEnableBackground;
                PlayBackgroundSong();
            }
        }

        /// <summary>
        /// Marks the song as background and unlocked, so UnlockVolume never charges for it.
        /// IsEnableBackground stays true, which lets the timer keep choosing background songs.
        /// </summary>
        private void PlayBackground(Song song)
        {
            IsEnableBackground = true;
            TimeSpan duration;
            Player.Play(song.Path, this.Volume, out duration);
            Duration = duration;
            Song = song;
            Song.IsLockVolume = false;
            Song.IsBackground = true;
            if (SongStarted != null)
            {
                SongStarted();
            }
        }

        /// <summary>
        /// Exceptions from the player propagate to the caller; PlayFromPlayList relies on them to
        /// refund and skip a bad song. IsEnableBackground is set to false, so the timer does not
        /// interrupt paid playback.
        /// </summary>
        public void Play(Song song)
        {
            IsEnableBackground = false;
            TimeSpan duration;
            Player.Play(song.Path, this.Volume, out duration);
            Duration = duration;
            Song = song;
            Song.IsBackground = false;
            if (SongStarted != null)
            {
                SongStarted();
            }
        }

        /// <summary>
        /// Only songs without an OrderID get an order row, so repeated calls for the same song
        /// record it once, as long as it then holds an OrderID.
        /// </summary>
        public void InsertInOrderStatistic(Song song)
        {
            if (!song.OrderID.HasValue)
            {
                provider.InsertOrder(song);
                this.PlaylistManager.SaveSong(song);
            }
        }

        /// <summary>
        /// Skips when background is disabled or something is playing. The volume is reset to the
        /// background level unless settings allow a custom background volume. The first playlist
        /// whose current week interval exists and is enabled supplies the song. If no playlist
        /// matches, nothing plays until the next timer tick.
        /// </summary>
        private void PlayBackgroundSong()
        {
            if (!IsEnableBackground) return;
            if (Player.IsPlaying()) return;
            if (!settings.IsEnableBackgroundVolume)
            {
                this.Volume = settings.BackgroundVolume / 100f;
                if (VolumeChanged != null)
                {
                    VolumeChanged();
                }
            }

            // An exception retries the whole selection. Counting starts at 1 and retries continue
            // while the counter is at most 3, so there are at most four attempts before giving up.
            int iterations = 1;
            const int MaxIteratinos = 3;
            while (true)
            {
                try
                {
                    int minutes = GetMinutesOfWeek(DateTime.Now);
                    foreach (var playlist in BackgroundPlaylists)
                    {
                        WeekInterval interval = playlist.Find(minutes);
                        if (interval != null && !interval.IsDisable)
                        {
                            Song song = null;
                            if (interval.IsRandom)
                            {
                                Random random = new Random();
                                if (Song != null)
                                {
                                    // Prefers any song other than the current one; if that leaves
                                    // nothing, as with a one-song playlist, it falls back to a
                                    // pick from the whole list.
                                    List<Song> songs = playlist.Songs.Where(s => s.ID != Song.ID).ToList();
                                    if (songs.Count != 0)
                                        song = songs[random.Next(songs.Count)];
                                }
                                if (song == null)
                                {
                                    song = playlist.Songs[random.Next(playlist.Songs.Count)];
                                }
                            }
                            else
                            {
                                if (interval != CurrentInterval)
                                {
                                    CurrentInterval = interval;
                                    playlistPosition = 0;
                                }
                                // Wraps around once the end is reached. Example: with 3 songs,
                                // position 3 goes back to 0.
                                if (playlistPosition >= playlist.Songs.Count)
                                {
                                    playlistPosition = 0;
                                }
                                song = playlist.Songs[playlistPosition];
                                playlistPosition++;
                            }
                            // Reloads the song by ID, so playback uses the current database record
                            // rather than the copy held in the playlist.
                            song = provider.GetSong(song.ID);
                            PlayBackground(song);
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logs.AddToExceptionLog(e);
                    if (iterations <= MaxIteratinos)
                    {
                        iterations++;
                        continue;
                    }
                    else
                        return;
                }
                break;
            }
        }

        /// <summary>
        /// Counts minutes from the start of Monday, with Monday as day 0 and Sunday moved to day 6.
        /// Example: Tuesday 10:30 gives 1×1440 + 630 = 2070, and Sunday 00:05 gives 6×1440 + 5 =
        /// 8645.
        /// </summary>
        private int GetMinutesOfWeek(DateTime date)
        {
            if (date.DayOfWeek == DayOfWeek.Sunday)
            {
                return Convert.ToInt32((7 - 1) * 24 * 60 + DateTime.Now.Hour * 60 + DateTime.Now.Minute);
            }
            return Convert.ToInt32(((int)DateTime.Now.DayOfWeek - 1) * 24 * 60 + DateTime.Now.Hour * 60 + DateTime.Now.Minute);
        }

        /// <summary>
        /// Hints play only while the paid queue is empty, each only if its setting is enabled, at
        /// HintVolume percent. Errors are logged and not thrown.
        /// </summary>
        public void PlayMessage(Messages message)
        {
            try
            {
                if (PlaylistManager.Playlist.Count == 0)
                {
                    float volume = settings.HintVolume / 100f;
                    if (message == Messages.MakePay)
                    {
                        if (settings.IsEnableSoundHintMakePay)
                        {
                            Player.PlayFromResource(new Uri("pack://application:,,,/MusicTerminal;component/Content/Sounds/1.mp3", UriKind.Absolute), volume);
                        }
                    }
                    else if (message == Messages.ChoiceLanguage)
                    {
                        if (settings.IsEnableSoundHintChoiceLanguage)
                        {
                            Player.PlayFromResource(new Uri("pack://application:,,,/MusicTerminal;component/Content/Sounds/2.mp3", UriKind.Absolute), volume);
                        }
                    }
                    else if (message == Messages.ChoiceGenre)
                    {
                        if (settings.IsEnableSoundHintChoiceGenre)
                        {
                            Player.PlayFromResource(new Uri("pack://application:,,,/MusicTerminal;component/Content/Sounds/3.mp3", UriKind.Absolute), volume);
                        }
                    }
                    else if (message == Messages.ChoiceAuthor)
                    {
                        if (settings.IsEnableSoundHintChoiceAuthor)
                        {
                            Player.PlayFromResource(new Uri("pack://application:,,,/MusicTerminal;component/Content/Sounds/4.mp3", UriKind.Absolute), volume);
                        }
                    }
                    else if (message == Messages.ChoiceSong)
                    {
                        if (settings.IsEnableSoundHintChoiceSong)
                        {
                            Player.PlayFromResource(new Uri("pack://application:,,,/MusicTerminal;component/Content/Sounds/5.mp3", UriKind.Absolute), volume);
                        }
                    }
                    else if (message == Messages.PressPlay)
                    {
                        if (settings.IsEnableSoundHintPressPlay)
                        {
                            Player.PlayFromResource(new Uri("pack://application:,,,/MusicTerminal;component/Content/Sounds/6.mp3", UriKind.Absolute), volume);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog(e);
            }
        }

        /// <summary>
        /// Turns off background mode first, so the timer does not immediately start another
        /// background song.
        /// </summary>
        public void StopPlaying()
        {
            this.IsEnableBackground = false;
            if (Player != null)
            {
                Player.Stop();
            }
        }

        /// <summary>
        /// Stops the timer so no further ticks start playback, and resets the stopwatch so no paid
        /// time remains.
        /// </summary>
        private void Dispose()
        {
            if (backgroundTimer != null)
            {
                backgroundTimer.Stop();
                backgroundTimer.Dispose();
            }
            if (stopwatch != null)
            {
                stopwatch.Reset();
            }
        }
    }
}
