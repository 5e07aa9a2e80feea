/*
 * Stores a music terminal's data in one Access file under the working directory. The data covers
 * the catalog of languages, genres, authors, albums and songs, the play queue, background and
 * popular lists, orders, ratings, search statistics, settings, state and tariffs. CheckDB must run
 * before anything else: it creates a missing file with CreateBase, rebuilds a file that fails the
 * Song probe, or adds later tables through RunScripts. Reads and small writes use ODBC with the
 * ConnectionString built in the constructor, while schema work and the bulk catalog sync in
 * UpdateSongs open their own Jet OLE DB connection to the same path. Each public method opens and
 * disposes its own connection. Replace-all and bulk writes run in a transaction, and a static lock
 * serializes the queue and state writers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Odbc;
using System.Data.Common;
using System.Data.OleDb;
using System.Collections.ObjectModel;
using ADOX;
using System.IO;

namespace MusicTerminal
{
    /// <summary>
    /// Holds no state besides the ODBC connection string and reopens the database on every call, so
    /// instances can be created freely. All instances in the process share the static lock.
    /// </summary>
    public class AccessMusicProvider
    {
        /// <summary>
        /// ODBC string for the Access driver, fixed when the object is built. Methods that use OLE
        /// DB rebuild the path from the current directory instead of reading this value.
        /// </summary>
        private string ConnectionString { get; set; }

        /// <summary>
        /// Static, so the lock spans every instance in the process. Only SaveSongInPlaylist,
        /// RemoveFromPlaylist, InsertToPlaylist and SaveState take it. Readers and the other
        /// writers run without it.
        /// </summary>
        private static object syncObj = new object();

        public AccessMusicProvider()
        {
            // Built from Environment.CurrentDirectory at construction time. If the working
            // directory changes later, this instance keeps using the old file, while CheckDB,
            // RunScripts and UpdateSongs read the directory again on each call.
            string path = Environment.CurrentDirectory + @"\Content\MusicTerminal\DB\MusicDB.mdb";
            // The doubled braces in the format string come out as single literal braces around the
            // driver name; DBQ carries the file path.
            ConnectionString = string.Format(@"Driver={{Microsoft Access Driver (*.mdb)}};DBQ={0}", path);
        }

        /// <summary>
        /// Brings the file to the current schema and must run before other calls. It creates the
        /// file when it is missing, deletes and recreates it when the Song probe fails, and
        /// otherwise migrates it in place. The rebuild branch loses every stored row, orders and
        /// statistics included.
        /// </summary>
        public void CheckDB()
        {
            // Recomputed here rather than taken from ConnectionString. It must stay identical to
            // the constructor's path, or the existence check, the ODBC probe and the delete would
            // act on different files.
            string path = Environment.CurrentDirectory + @"\Content\MusicTerminal\DB\MusicDB.mdb";

            if (File.Exists(path))
            {
                // A file that opens but fails the probe is rebuilt. A locked file or a missing
                // ODBC driver makes the open below throw before anything is deleted.
                if (!TestConnection())
                {
                    using (OdbcConnection cn = new OdbcConnection(ConnectionString)) { cn.Open(); }
                    File.Delete(path);
                    CreateBase(path);
                }
                else
                {
                    // Reached only when the probe passes. RunScripts then adds the later tables,
                    // but only if Playlist is missing, so a current file passes through unchanged.
                    RunScripts();
                }
            }
            else
            {
                // CreateBase also creates the DB folder when it does not exist yet.
                CreateBase(path);
            }
        }

        /// <summary>
        /// True only when Song has no rows. ExecuteScalar returns null for an empty result, and a
        /// returned row cannot give DBNull because ID is the autoincrement key. Unlike
        /// TestConnection, any failure here reaches the caller.
        /// </summary>
        public bool IsDbEmpty()
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand("SELECT TOP 1 ID, Name, Path, AuthorID FROM Song", cn))
                {
                    if (cmd.ExecuteScalar() == null)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Any exception gives false: a missing file, a driver or open error, or a Song table
        /// without the AlbumID or Duration column. Naming those two columns in the probe makes an
        /// older Song layout fail, which CheckDB then treats as a file to rebuild.
        /// </summary>
        public bool TestConnection()
        {
            try
            {
                using (OdbcConnection cn = new OdbcConnection(ConnectionString))
                {
                    cn.Open();
                    using (OdbcCommand cmd = new OdbcCommand("SELECT TOP 1 ID, Name, Path, AuthorID, AlbumID, Duration FROM Song", cn))
                    { cmd.ExecuteScalar(); }
                    return true;
                }
            }
            catch { return false; }
        }

        /// <summary>
        /// Upgrades an older file by adding Playlist, State, Tariff, OrderTime, an OrderTimeID
        /// column with its key on Order, and OrderVolume. Playlist is the only table whose presence
        /// is checked, so a file that already has Playlist is left as it is.
        /// </summary>
        private void RunScripts()
        {
            string path = Environment.CurrentDirectory + @"\Content\MusicTerminal\DB\MusicDB.mdb";
            // Uses the Jet OLE DB provider rather than ODBC, with the path derived again from the
            // current directory.
            string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};", path);
            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {
                cn.Open();

                bool isPlayListExists = true;
                // Any failure of this probe, not only a missing table, counts as Playlist being
                // absent and starts the creation batch.
                try
                {
                    using (OleDbCommand cmd = new OleDbCommand("SELECT TOP 1 SongID FROM Playlist", cn))
                    { cmd.ExecuteScalar(); }
                }
                catch { isPlayListExists = false; }

                if (!isPlayListExists)
                {
                    // The six statements share one transaction. If one fails, a rollback is
                    // attempted and the original exception goes up to CheckDB's caller.
                    using (OleDbTransaction tr = cn.BeginTransaction())
                    {
                        try
                        {
                            // Same layout as the Playlist table in CreateBase. The foreign key
                            // needs Song to exist already, which the CheckDB probe has confirmed.
                            using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [Playlist] (
                            ID AUTOINCREMENT NOT NULL PRIMARY KEY,
                            SongID int NOT NULL,
                            IsBuyInPeriod BIT NOT NULL,
                            IsLockVolume BIT NOT NULL,
                            OrderID int NULL,
                            FOREIGN KEY (SongID) REFERENCES [Song]
                            ON UPDATE CASCADE ON DELETE CASCADE)", cn, tr))
                            { cmd.ExecuteNonQuery(); }

                            using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [State] (
                            [Name] VARCHAR(255) NOT NULL PRIMARY KEY,
                            [Value] VARCHAR(255) NULL)", cn, tr))
                            { cmd.ExecuteNonQuery(); }

                            using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [Tariff] (
                            [TotalMinutes] int NOT NULL,
                            [Price] int NOT NULL,
                            CONSTRAINT UQ_Tariff_TotalMinutes UNIQUE (TotalMinutes))", cn, tr))
                            { cmd.ExecuteNonQuery(); }

                            using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [OrderTime] (
                            [ID] AUTOINCREMENT NOT NULL PRIMARY KEY,
                            [Date] date NOT NULL,
                            [Cost] int NOT NULL,
                            [TotalMinutes] int NOT NULL)", cn, tr))
                            { cmd.ExecuteNonQuery(); }

                            // Order must already exist. This adds the nullable link to OrderTime
                            // that CreateBase defines inline, and it runs after OrderTime is
                            // created because the constraint references it.
                            using (OleDbCommand cmd = new OleDbCommand(@"
                            ALTER TABLE [Order]
                            ADD [OrderTimeID] int NULL,
                            CONSTRAINT FK_Order_OrderTime
                            FOREIGN KEY (OrderTimeID) REFERENCES [OrderTime]", cn, tr))
                            { cmd.ExecuteNonQuery(); }

                            // Comes after the Order change because it references Order. Deleting a
                            // song sets SongID to NULL, so volume purchases stay in the log.
                            using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [OrderVolume] (
                            [ID] AUTOINCREMENT NOT NULL PRIMARY KEY,
                            [SongID] int NULL,
                            [SongName] VARCHAR(255) NOT NULL,
                            [Album] VARCHAR(255) NULL,
                            [Author] VARCHAR(255) NOT NULL,
                            [Genre] VARCHAR(255) NOT NULL,
                            [Language] VARCHAR(255) NOT NULL,
                            [OrderID] int NULL,
                            [Date] date NOT NULL,
                            [Cost] int NOT NULL,
                            [Volume] int NOT NULL,
                            CONSTRAINT FK_OrderVolume_Song
                            FOREIGN KEY (SongID) REFERENCES [Song]
                            ON UPDATE CASCADE ON DELETE SET NULL,
                            CONSTRAINT FK_OrderVolume_Order
                            FOREIGN KEY (OrderID) REFERENCES [Order])", cn, tr))
                            { cmd.ExecuteNonQuery(); }

                            tr.Commit();
                        }
                        catch
                        {
                            // A failing rollback is ignored so that the following throw rethrows
                            // the original exception with its stack intact.
                            try { tr.Rollback(); }
                            catch { }
                            throw;
                        }
                    }
                }
            }
        }

        #region Playlist

        /// <summary>
        /// Returns the queue with one Song per Playlist row, in whatever order the database yields,
        /// since the query has no ORDER BY. The inner joins drop a row whose song or author is
        /// gone. A missing album gives an empty string and a missing rating gives 0.
        /// </summary>
        public List<Song> GetPlaylist()
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                // Jet SQL needs each extra join wrapped in parentheses, hence the nesting. The
                // LEFT JOINs keep songs that have no album or no Rating row.
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT S.ID, A.Name, AL.Name, S.Name, S.Path, S.Duration, R.Rating,
                        PL.ID, PL.IsBuyInPeriod, PL.IsLockVolume, PL.OrderID
                        FROM (((Playlist PL
                        INNER JOIN Song S ON S.ID = PL.SongID)
                        INNER JOIN Author A ON A.ID = S.AuthorID)
                        LEFT JOIN Album AL ON AL.ID = S.AlbumID)
                        LEFT JOIN Rating R ON R.SongID = S.ID", cn))
                {
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        // Constructor arguments follow the order GetSong uses: ID, author,
                        // language, genre, album, name, path, duration. Here language and genre
                        // stay empty. ToList runs the projection while the reader is open; a lazy
                        // result enumerated after the using block would meet a disposed reader.
                        // Duration is stored in milliseconds, so 215000 becomes 3 min 35 s.
                        return rdr.OfType<DbDataRecord>().Select(r => new Song(rdr.GetInt32(0), rdr.GetString(1), string.Empty, string.Empty, r.IsDBNull(2) ? string.Empty : r.GetString(2),
                            rdr.GetString(3), rdr.GetString(4), TimeSpan.FromMilliseconds(r.GetInt32(5)))
                        {
                            // A song with no Rating row gets 0. A null OrderID stays null.
                            Rating = r.IsDBNull(6) ? 0 : r.GetInt32(6),
                            PlayListID = r.GetInt32(7),
                            IsBuyInPeriod = r.GetBoolean(8),
                            IsLockVolume = r.GetBoolean(9),
                            OrderID = r.IsDBNull(10) ? (int?)null : r.GetInt32(10)
                        }).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Writes back the flags and order link of one queue entry, matched by PlayListID, so the
        /// Song must come from GetPlaylist or InsertToPlaylist. A PlayListID that matches no row
        /// updates nothing and raises no error.
        /// </summary>
        public void SaveSongInPlaylist(Song song)
        {
            lock (syncObj)
            {
                using (OdbcConnection cn = new OdbcConnection(ConnectionString))
                {
                    cn.Open();
                    // ODBC binds the ? markers by position, so the parameters must be added as
                    // IsBuyInPeriod, IsLockVolume, OrderID, ID. The names given to AddWithValue
                    // are labels only.
                    using (OdbcCommand cmd = new OdbcCommand("UPDATE Playlist SET IsBuyInPeriod = ?, IsLockVolume = ?, OrderID = ? WHERE ID = ?", cn))
                    {
                        cmd.Parameters.AddWithValue("IsBuyInPeriod", song.IsBuyInPeriod);
                        cmd.Parameters.AddWithValue("IsLockVolume", song.IsLockVolume);
                        // A null OrderID is sent as DBNull.Value, as in InsertToPlaylist.
                        cmd.Parameters.AddWithValue("OrderID", song.OrderID.HasValue ? (object)song.OrderID.Value : DBNull.Value);
                        cmd.Parameters.AddWithValue("ID", song.PlayListID);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Removes queue entries by their PlayListID values in a single statement, under the static
        /// lock.
        /// </summary>
        public void RemoveFromPlaylist(List<Song> songs)
        {
            // Without this guard an empty list would produce the text IN (), which is not valid
            // SQL.
            if (songs.Count == 0) { return; }

            lock (syncObj)
            {
                using (OdbcConnection cn = new OdbcConnection(ConnectionString))
                {
                    cn.Open();
                    // IDs are ints, formatted straight into the text. Entries 3 and 7 give DELETE
                    // FROM Playlist WHERE ID IN (3,7); IDs with no row are ignored.
                    using (OdbcCommand cmd = new OdbcCommand(string.Format("DELETE FROM Playlist WHERE ID IN ({0})",
                        string.Join(",", songs.Select(s => s.PlayListID.ToString()).ToArray())), cn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Appends a song to the queue and stores the generated key in song.PlayListID, which
        /// SaveSongInPlaylist and RemoveFromPlaylist later match on.
        /// </summary>
        public void InsertToPlaylist(Song song)
        {
            lock (syncObj)
            {
                using (OdbcConnection cn = new OdbcConnection(ConnectionString))
                {
                    cn.Open();
                    using (OdbcCommand cmd = new OdbcCommand("INSERT INTO Playlist (SongID, IsBuyInPeriod, IsLockVolume, OrderID) VALUES (?,?,?,?)", cn))
                    {
                        cmd.Parameters.AddWithValue("SongID", song.ID);
                        cmd.Parameters.AddWithValue("IsBuyInPeriod", song.IsBuyInPeriod);
                        cmd.Parameters.AddWithValue("IsLockVolume", song.IsLockVolume);
                        // A missing OrderID is sent as DBNull.Value, the ADO.NET way to write SQL
                        // NULL, meaning no order row is linked.
                        if (song.OrderID.HasValue)
                        {
                            cmd.Parameters.AddWithValue("OrderID", song.OrderID);
                        }
                        else
                        {
                            cmd.Parameters.AddWithValue("OrderID", DBNull.Value);
                        }
                        cmd.ExecuteNonQuery();

                        //получение ID добавленной песни
                        cmd.CommandText = "Select @@Identity";
                        // @@Identity reports the last autonumber created on this connection, so it
                        // must be read on the same open connection right after the insert. The
                        // cast expects an Int32 and throws otherwise.
                        song.PlayListID = (int)cmd.ExecuteScalar();
                    }
                }
            }
        }

        #endregion Playlist

        #region Songs

        /// <summary>
        /// Songs of one genre whose author row has an empty Name. Only ID, name, duration and
        /// rating are filled, and author, album and path stay empty.
        /// </summary>
        public List<Song> GetDirectSongsByGenre(int genreID)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT S.ID, S.Name, S.Duration, R.Rating
                    FROM ((Song S
                    INNER JOIN Author A ON A.ID = S.AuthorID)
                    INNER JOIN Genre G ON G.ID = A.GenreID)
                    LEFT JOIN Rating R ON R.SongID = S.ID
                    WHERE A.Name = '' AND G.ID = ?", cn))
                {
                    // The name is a label; the value binds to the single ? marker by position.
                    cmd.Parameters.AddWithValue("G.ID", genreID);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<Song> songs = rdr.OfType<DbDataRecord>().Select(r => new Song(r.GetInt32(0), string.Empty, string.Empty, string.Empty, string.Empty,
                            r.GetString(1), string.Empty, TimeSpan.FromMilliseconds(r.GetInt32(2)))
                        {
                            Rating = r.IsDBNull(3) ? 0 : r.GetInt32(3)
                        }).ToList();

                        return songs;
                    }
                }
            }
        }

        /// <summary>
        /// Every song whose author row belongs to the genre, including authors with an empty name.
        /// There is no ORDER BY.
        /// </summary>
        public List<Song> GetAllSongsByGenre(int genreID)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT S.ID, A.Name, AL.Name, S.Name, S.Duration, R.Rating
                    FROM (((Song S
                    INNER JOIN Author A ON A.ID = S.AuthorID)
                    INNER JOIN Genre G ON G.ID = A.GenreID)
                    LEFT JOIN Album AL ON AL.ID = S.AlbumID)
                    LEFT JOIN Rating R ON R.SongID = S.ID
                    WHERE G.ID = ?", cn))
                {
                    cmd.Parameters.AddWithValue("G.ID", genreID);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<Song> songs = rdr.OfType<DbDataRecord>().Select(r => new Song(r.GetInt32(0), r.GetString(1), string.Empty, string.Empty, r.IsDBNull(2) ? string.Empty : r.GetString(2),
                            r.GetString(3), string.Empty, TimeSpan.FromMilliseconds(r.GetInt32(4)))
                        {
                            Rating = r.IsDBNull(5) ? 0 : r.GetInt32(5)
                        }).ToList();

                        return songs;
                    }
                }
            }
        }

        #endregion Songs

        #region Background Music

        /// <summary>
        /// Builds each background list with its songs and schedule from one joined query. Lists
        /// without item rows never appear because BackgroundPlaylistItem is inner-joined.
        /// UpdateBackgroundPlaylist likewise never stores a list without songs.
        /// </summary>
        public List<Playlist> GetBackgroundPlayLists()
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT L.ID, L.Name, S.ID, S.Name, S.Duration, A.Name, BLI.ID, BLI.Volume,
                    BWI.StartTime, BWI.EndTime, BWI.IsDisable, BWI.IsRandom,
                    BCI.StartTime, BCI.EndTime, BCI.IsDisable, BCI.IsRandom
                    FROM ((((BackgroundPlaylist L
                    INNER JOIN BackgroundPlaylistItem BLI ON BLI.PlaylistID = L.ID)
                    INNER JOIN Song S ON S.ID = BLI.SongID)
                    INNER JOIN Author A ON A.ID = S.AuthorID)
                    LEFT JOIN BackgroundPlaylistWeekInterval BWI ON BWI.PlaylistID = L.ID)
                    LEFT JOIN BackgroundPlaylistCustomInterval BCI ON BCI.PlaylistID = L.ID", cn))
                {
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        // Rows are grouped into lists by ID with a linear FirstOrDefault search,
                        // so lists keep the order in which their first row arrived.
                        List<Playlist> lists = new List<Playlist>();
                        while (rdr.Read())
                        {
                            int playListID = rdr.GetInt32(0);
                            Playlist list = lists.FirstOrDefault(l => l.ID == playListID);
                            if (list == null)
                            {
                                list = new Playlist()
                                {
                                    ID = playListID,
                                    Name = rdr.GetString(1),
                                    Intervals = new ObservableCollection<WeekInterval>(),
                                    CustomIntervals = new ObservableCollection<PlaylistCustomInterval>(),
                                    Songs = new ObservableCollection<Song>()
                                };
                                lists.Add(list);
                            }

                            // A list with 2 items, 3 week intervals and 2 custom intervals comes
                            // back as 2 × 3 × 2 = 12 rows. This check on the item ID and the two
                            // interval checks below reduce them to 2 songs, 3 week and 2 custom
                            // intervals.
                            if (!list.Songs.Any(s => s.BackgroundItemID == rdr.GetInt32(6)))
                            {
                                // Only author, name and duration are filled from Song and Author.
                                // The item ID and volume come from the BackgroundPlaylistItem row,
                                // and the item ID is the key the check above uses.
                                list.Songs.Add(new Song(rdr.GetInt32(2), rdr.GetString(5), string.Empty, string.Empty, string.Empty,
                                    rdr.GetString(3), string.Empty, TimeSpan.FromMilliseconds(rdr.GetInt32(4)))
                                {
                                    BackgroundItemID = rdr.GetInt32(6),
                                    Volume = rdr.GetInt32(7)
                                });
                            }

                            // The week and custom parts of a row are read independently, because
                            // the cross-join repeats every custom interval alongside each week
                            // interval. Week intervals are keyed on start and end minutes.
                            if (!rdr.IsDBNull(8))
                            {
                                if (!list.Intervals.Any(wi => wi.StartTime == rdr.GetInt32(8) && wi.EndTime == rdr.GetInt32(9)))
                                {
                                    list.Intervals.Add(new WeekInterval()
                                    {
                                        StartTime = rdr.GetInt32(8),
                                        EndTime = rdr.GetInt32(9),
                                        IsDisable = rdr.GetBoolean(10),
                                        IsRandom = rdr.GetBoolean(11)
                                    });
                                }
                            }
                            if (!rdr.IsDBNull(12))
                            {
                                // Custom intervals are matched on their exact DateTime start and
                                // end.
                                if (!list.CustomIntervals.Any(wi => wi.StartTime == rdr.GetDateTime(12) && wi.EndTime == rdr.GetDateTime(13)))
                                {
                                    list.CustomIntervals.Add(new PlaylistCustomInterval()
                                    {
                                        StartTime = rdr.GetDateTime(12),
                                        EndTime = rdr.GetDateTime(13),
                                        IsDisable = rdr.GetBoolean(14),
                                        IsRandom = rdr.GetBoolean(15)
                                    });
                                }
                            }
                        }
                        return lists.ToList();
                    }
                }
            }
        }

        #endregion Background Music

        #region Loading Songs

        /// <summary>
        /// Songs of one author row, selected by its ID. A missing album or rating falls back to an
        /// empty string or 0.
        /// </summary>
        public List<Song> GetSongsByAuthor(int author)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT S.ID, A.Name, AL.Name, S.Name, S.Duration, R.Rating
                    FROM ((Song S
                    INNER JOIN Author A ON A.ID = S.AuthorID)
                    LEFT JOIN Album AL ON AL.ID = S.AlbumID)
                    LEFT JOIN Rating R ON R.SongID = S.ID
                    WHERE A.ID = ?", cn))
                {
                    cmd.Parameters.AddWithValue("A.ID", author);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<Song> result = rdr.OfType<DbDataRecord>().Select(r => new Song(r.GetInt32(0), r.GetString(1), string.Empty, string.Empty, r.IsDBNull(2) ? string.Empty : r.GetString(2),
                            r.GetString(3), string.Empty, TimeSpan.FromMilliseconds(r.GetInt32(4)))
                        {
                            Rating = r.IsDBNull(5) ? 0 : r.GetInt32(5)
                        }).ToList();

                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Author rows exist per genre, so one name can match several rows. Matching by name within
        /// a language gathers that name's songs from every genre of the language.
        /// </summary>
        public List<Song> GetSongsByAuthor(string author, int languageID)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT S.ID, A.Name, AL.Name, S.Name, S.Duration, R.Rating
                    FROM ((((Song S
                    INNER JOIN Author A ON A.ID = S.AuthorID)
                    INNER JOIN Genre G ON G.ID = A.GenreID)
                    INNER JOIN Language L ON L.ID = G.LanguageID)
                    LEFT JOIN Album AL ON AL.ID = S.AlbumID)
                    LEFT JOIN Rating R ON R.SongID = S.ID
                    WHERE A.Name = ? AND L.ID = ?", cn))
                {
                    // Bound by position: the name goes to the first ? and the language ID to the
                    // second, matching the WHERE clause.
                    cmd.Parameters.AddWithValue("A.Name", author);
                    cmd.Parameters.AddWithValue("L.ID", languageID);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<Song> result = rdr.OfType<DbDataRecord>().Select(r => new Song(r.GetInt32(0), r.GetString(1), string.Empty, string.Empty, r.IsDBNull(2) ? string.Empty : r.GetString(2),
                            r.GetString(3), string.Empty, TimeSpan.FromMilliseconds(r.GetInt32(4)))
                        {
                            Rating = r.IsDBNull(5) ? 0 : r.GetInt32(5)
                        }).ToList();

                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the main popular list, the PopularListItem rows whose ListID is NULL. ORDER BY
        /// PLI.ID returns the songs in the order UpdateMainPopularList saved them, since it gives
        /// ascending IDs in input order.
        /// </summary>
        public List<Song> GetMainPopularList()
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT PLI.SongID, S.Name, A.Name, G.Name, S.Duration, R.Rating
                        FROM (((Song S
                        INNER JOIN Author A ON A.ID = S.AuthorID)
                        INNER JOIN Genre G ON G.ID = A.GenreID)
                        INNER JOIN PopularListItem PLI ON PLI.SongID = S.ID)
                        LEFT JOIN Rating R ON R.SongID = S.ID
                        WHERE PLI.ListID IS NULL ORDER BY PLI.ID", cn))
                {
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<Song> result = new List<Song>();
                        while (rdr.Read())
                        {
                            // Genre goes in the fourth argument. Album and path stay empty, and
                            // the ID comes from the list item's SongID.
                            result.Add(new Song(rdr.GetInt32(0), rdr.GetString(2), string.Empty, rdr.GetString(3), string.Empty,
                                rdr.GetString(1), string.Empty, TimeSpan.FromMilliseconds(rdr.GetInt32(4)))
                            {
                                Rating = rdr.IsDBNull(5) ? 0 : rdr.GetInt32(5)
                            });
                        }

                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the named popular lists with their songs. The inner join with PopularList leaves
        /// out the main list, whose ListID is NULL, and lists with no items. Sorting by list and
        /// then item ID keeps each list in its saved order.
        /// </summary>
        public List<PopularList> GetPopularLists()
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT PL.ID, PL.Name, PLI.SongID, S.Name, A.Name, G.Name, S.Duration
                        FROM (((Song S
                        INNER JOIN Author A ON A.ID = S.AuthorID)
                        INNER JOIN Genre G ON G.ID = A.GenreID)
                        INNER JOIN PopularListItem PLI ON PLI.SongID = S.ID)
                        INNER JOIN PopularList PL ON PL.ID = PLI.ListID ORDER BY PL.ID, PLI.ID", cn))
                {
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<PopularList> lists = new List<PopularList>();
                        while (rdr.Read())
                        {
                            int listID = rdr.GetInt32(0);
                            // Rows arrive sorted by list ID, so each list is created once and its
                            // items are appended in order.
                            PopularList list = lists.FirstOrDefault(l => l.ID == listID);
                            if (list == null)
                            {
                                list = new PopularList()
                                {
                                    ID = listID,
                                    Name = rdr.GetString(1),
                                    Items = new ObservableCollection<Song>()
                                };
                                lists.Add(list);
                            }
                            list.Items.Add(new Song(rdr.GetInt32(2), rdr.GetString(4), string.Empty, rdr.GetString(5), string.Empty,
                                rdr.GetString(3), string.Empty, TimeSpan.FromMilliseconds(rdr.GetInt32(6))));
                        }
                        return lists;
                    }
                }
            }
        }

        /// <summary>
        /// Prefix search by whole word over song, author and album names. Every word must match at
        /// least one of the three names. Lowercasing the input and applying LCASE to the columns
        /// makes matching case-insensitive.
        /// </summary>
        public List<Song> SearchSongs(string query)
        {
            // Only the space character separates words; tabs and other separators stay inside a
            // word. RemoveEmptyEntries drops the empty pieces left by repeated spaces.
            string[] words = query.ToLower().Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

            string fullQuery = string.Empty;
            List<string> patterns = new List<string>();
            // Each word adds one parenthesized OR group with 13 markers and 13 patterns, and the
            // groups are joined with AND. For "love me" the WHERE clause has 2 groups and 26
            // parameters.
            for (int i = 0; i < words.Length; i++)
            {
                if (i != 0) { fullQuery += " AND "; }
                fullQuery += @"(LCASE(S.Name) LIKE ? OR LCASE(S.Name) LIKE ? OR LCASE(S.Name) LIKE ? OR LCASE(S.Name) LIKE ? OR LCASE(S.Name) LIKE ? OR
                LCASE(A.Name) LIKE ? OR LCASE(A.Name) LIKE ? OR LCASE(A.Name) LIKE ? OR LCASE(A.Name) LIKE ? OR
                LCASE(AL.Name) LIKE ? OR LCASE(AL.Name) LIKE ? OR LCASE(AL.Name) LIKE ? OR LCASE(AL.Name) LIKE ?)";
                // The pattern order must match the 13 markers above: five for the song name, then
                // four each for author and album. A word matches at the start of a name or after a
                // space, ( or -. Song names also match after _, which [_] matches literally rather
                // than as the one-character wildcard. For "love" the song patterns are love%, %
                // love%, %(love%, %[_]love% and %-love%.
                patterns.AddRange(new string[]
                {
                    words[i] + "%", "% " + words[i] + "%", "%(" + words[i] + "%", "%[_]" + words[i] + "%", "%-" + words[i] + "%",
                    words[i] + "%", "% " + words[i] + "%", "%(" + words[i] + "%", "%-" + words[i] + "%",
                    words[i] + "%", "% " + words[i] + "%", "%(" + words[i] + "%", "%-" + words[i] + "%"
                });
            }

            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                // Only the fixed clause text is joined into the SQL; the user's words arrive only
                // as parameters. A song without an album can still match through its name or
                // author, because LCASE of a NULL album gives NULL and only that branch fails.
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT DISTINCT S.ID, A.Name, AL.Name, S.Name, S.Duration, R.Rating
                    FROM (((Song S
                    INNER JOIN Author A ON A.ID = S.AuthorID)
                    INNER JOIN Genre G ON G.ID = A.GenreID)
                    LEFT JOIN Album AL ON AL.ID = S.AlbumID)
                    LEFT JOIN Rating R ON R.SongID = S.ID
                    WHERE " + fullQuery, cn))
                {
                    // Every parameter carries the name Pattern. Positional binding means only the
                    // order built by AddRange above matters.
                    foreach (var pattern in patterns)
                    {
                        cmd.Parameters.AddWithValue("Pattern", pattern);
                    }

                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<Song> result = rdr.OfType<DbDataRecord>().Select(r => new Song(r.GetInt32(0), r.GetString(1), string.Empty, string.Empty, r.IsDBNull(2) ? string.Empty : r.GetString(2),
                            r.GetString(3), string.Empty, TimeSpan.FromMilliseconds(r.GetInt32(4)))
                        {
                            Rating = r.IsDBNull(5) ? 0 : r.GetInt32(5)
                        }).ToList();

                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Genres of one language, sorted by name in SQL.
        /// </summary>
        public List<Genre> GetGenres(int languageID)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand("SELECT ID, Name FROM Genre WHERE LanguageID = ? ORDER BY Name ASC", cn))
                {
                    cmd.Parameters.AddWithValue("LanguageID", languageID);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        return rdr.OfType<DbDataRecord>().Select(r => new Genre() { ID = r.GetInt32(0), Name = r.GetString(1) }).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Loads one song with all text fields and its path, unlike the list readers, which leave
        /// language, genre or path empty. First() throws InvalidOperationException when no row has
        /// that ID, so callers must pass an existing song ID.
        /// </summary>
        public Song GetSong(int songID)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT S.ID, A.Name,
                    L.Name, G.Name, AL.Name, S.Name, S.Path, S.Duration, R.Rating
                    FROM ((((Song S
                    INNER JOIN Author A ON A.ID = S.AuthorID)
                    INNER JOIN Genre G ON G.ID = A.GenreID)
                    INNER JOIN Language L ON L.ID = G.LanguageID)
                    LEFT JOIN Album AL ON AL.ID = S.AlbumID)
                    LEFT JOIN Rating R ON R.SongID = S.ID
                    WHERE S.ID = ?", cn))
                {
                    cmd.Parameters.AddWithValue("S.ID", songID);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        Song song = rdr.OfType<DbDataRecord>().Select(r => new Song(r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetString(3), r.IsDBNull(4) ? string.Empty : r.GetString(4),
                            r.GetString(5), r.GetString(6), TimeSpan.FromMilliseconds(r.GetInt32(7)))
                        {
                            Rating = r.IsDBNull(8) ? 0 : r.GetInt32(8)
                        }).First();

                        return song;
                    }
                }
            }
        }

        /// <summary>
        /// There is no ORDER BY, so languages come back in whatever order the database returns.
        /// </summary>
        public List<Language> GetLanguages()
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand("SELECT ID, Name FROM Language", cn))
                {
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        return rdr.OfType<DbDataRecord>().Select(r => new Language() { ID = r.GetInt32(0), Name = r.GetString(1) }).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the genre tree of one language: each genre with its authors whose name is not
        /// empty. A genre whose only authors have an empty name does not appear. Genres are sorted
        /// by name after grouping, while authors keep database order.
        /// </summary>
        public List<Genre> LoadGenresWithAuthors(int languageID)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT G.ID, G.Name, A.ID, A.Name
                    FROM Author A
                    INNER JOIN Genre G ON G.ID = A.GenreID
                    WHERE A.Name <> '' AND G.LanguageID = ?", cn))
                {
                    cmd.Parameters.AddWithValue("G.LanguageID", languageID);
                    // Rows are grouped by genre ID with a linear FirstOrDefault search. Each row
                    // adds one author to its genre.
                    List<Genre> genres = new List<Genre>();
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            int genreID = rdr.GetInt32(0);
                            Genre genre = genres.FirstOrDefault(g => g.ID == genreID);
                            if (genre == null)
                            {
                                genre = new Genre()
                                {
                                    ID = genreID,
                                    Name = rdr.GetString(1),
                                    Authors = new List<Author>()
                                };
                                genres.Add(genre);
                            }
                            genre.Authors.Add(new Author()
                            {
                                ID = rdr.GetInt32(2),
                                Name = rdr.GetString(3)
                            });
                        }
                    }

                    return genres.OrderBy(g => g.Name).ToList();
                }
            }
        }

        /// <summary>
        /// Distinct author names of one language. A name used under several genres yields a single
        /// item without an ID, so later lookups go by name, as GetSongsByAuthor(string, int) does.
        /// </summary>
        public List<AuthorItem> GetAuthors(int languageID)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT DISTINCT A.Name
                    FROM (Author A
                    INNER JOIN Genre G ON G.ID = A.GenreID)
                    INNER JOIN Language L ON L.ID = G.LanguageID
                    WHERE A.Name <> '' AND L.ID = ?", cn))
                {
                    cmd.Parameters.AddWithValue("L.ID", languageID);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<AuthorItem> result = rdr.OfType<DbDataRecord>().Select(r => new AuthorItem()
                        {
                            Name = r.GetString(0)
                        }).ToList();

                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Names of authors with at least one song that has a Rating row, since Rating is
        /// inner-joined. Each item is marked IsPopular.
        /// </summary>
        public List<AuthorItem> GetPopularAuthorsByRating(int languageID)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT DISTINCT A.Name
                    FROM (((Author A
                    INNER JOIN Song S ON S.AuthorID = A.ID)
                    INNER JOIN Genre G ON G.ID = A.GenreID)
                    INNER JOIN Language L ON L.ID = G.LanguageID)
                    INNER JOIN Rating R ON R.SongID = S.ID
                    WHERE A.Name <> '' AND L.ID = ?", cn))
                {
                    cmd.Parameters.AddWithValue("L.ID", languageID);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        return rdr.OfType<DbDataRecord>().Select(a => new AuthorItem()
                        {
                            Name = a.GetString(0), IsPopular = true
                        }).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// The 100 best-rated songs over all languages: highest rating first, then by song name.
        /// Only songs with a Rating row take part. The Genre and Language joins only require the
        /// author's full chain to exist.
        /// </summary>
        public List<Song> GetPopularSongsByRating()
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT TOP 100 S.ID, A.Name,
                        AL.Name, S.Name, S.Duration, R.Rating
                        FROM ((((Song S
                        INNER JOIN Author A ON A.ID = S.AuthorID)
                        INNER JOIN Genre G ON G.ID = A.GenreID)
                        INNER JOIN Language L ON L.ID = G.LanguageID)
                        INNER JOIN Rating R ON R.SongID = S.ID)
                        LEFT JOIN Album AL ON AL.ID = S.AlbumID ORDER BY R.Rating DESC, S.Name ASC", cn))
                {
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<Song> result = rdr.OfType<DbDataRecord>().Select(r => new Song(r.GetInt32(0), r.GetString(1), string.Empty, string.Empty, r.IsDBNull(2) ? string.Empty : r.GetString(2),
                            r.GetString(3), string.Empty, TimeSpan.FromMilliseconds(r.GetInt32(4)))
                        {
                            Rating = r.IsDBNull(5) ? 0 : r.GetInt32(5)
                        }).ToList();

                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Rated songs of every author row with this name, best first. Rating is read without a
        /// NULL check because the inner join and the NOT NULL column rule out NULL.
        /// </summary>
        public List<Song> GetPopularSongsByRating(string author)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT S.ID, A.Name,
                        AL.Name, S.Name, S.Duration, R.Rating
                        FROM ((Song S
                        INNER JOIN Author A ON A.ID = S.AuthorID)
                        INNER JOIN Rating R ON R.SongID = S.ID)
                        LEFT JOIN Album AL ON AL.ID = S.AlbumID
                        WHERE A.Name = ? ORDER BY R.Rating DESC, S.Name ASC", cn))
                {
                    cmd.Parameters.AddWithValue("A.Name", author);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<Song> result = rdr.OfType<DbDataRecord>().Select(r => new Song(r.GetInt32(0), r.GetString(1), string.Empty, string.Empty, r.IsDBNull(2) ? string.Empty : r.GetString(2),
                            r.GetString(3), string.Empty, TimeSpan.FromMilliseconds(r.GetInt32(4)))
                        {
                            Rating = r.GetInt32(5)
                        }).ToList();

                        return result;
                    }
                }
            }
        }

        #endregion Loading Songs

        #region Update songs

        /// <summary>
        /// Deletes the rows of a table whose Name is not among the given names, restricted by extra
        /// equality filters. An empty name list deletes every row that matches the filters; with no
        /// filters it returns without deleting anything, so passing no names never empties a table.
        /// </summary>
        private void DeleteUnexists(string tableName, IEnumerable<string> elements, OleDbConnection cn, OleDbTransaction tr, Dictionary<string, object> parameters = null)
        {
            if (elements.Count() == 0 && parameters == null) { return; }

            // One marker per name, so three names give "?, ?, ?". With no names, the WHERE 1 = 1
            // form still lets the filters be appended with AND.
            string parameterString = "?";
            for (int i = 1; i < elements.Count(); i++)
            {
                parameterString += ", ?";
            }

            // The table name and filter keys go into the SQL text as given, so callers pass fixed
            // identifiers; only names and filter values travel as parameters. Example: [Genre],
            // names Rock and Pop, filter LanguageID 3 gives DELETE FROM [Genre] WHERE Name NOT IN
            // (?, ?) AND LanguageID = ?.
            string query = string.Format(elements.Count() == 0 ? "DELETE FROM {0} WHERE 1 = 1" : "DELETE FROM {0} WHERE Name NOT IN ({1})", tableName, parameterString);
            if (parameters != null)
            {
                foreach (var p in parameters)
                {
                    // A DBNull filter becomes IS NULL with no marker, since comparing with = NULL
                    // never matches. The binding loop below skips it so the markers and values
                    // stay aligned.
                    if (p.Value == DBNull.Value)
                    {
                        query += string.Format(" AND {0} IS NULL", p.Key);
                    }
                    else
                    {
                        query += string.Format(" AND {0} = ?", p.Key);
                    }
                }
            }

            using (OleDbCommand cmd = new OleDbCommand(query, cn, tr))
            {
                // Names are bound before filter values, the same order their markers appear in the
                // text.
                foreach (var e in elements)
                {
                    cmd.Parameters.AddWithValue("Name", e);
                }

                if (parameters != null)
                {
                    foreach (var p in parameters)
                    {
                        if (p.Value != DBNull.Value)
                        {
                            cmd.Parameters.AddWithValue(p.Key, p.Value);
                        }
                    }
                }

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds a row with an ID chosen here, MAX(ID) + 1 or 0 on an empty table, and returns that
        /// ID. It runs inside the caller's transaction, so rows inserted earlier in the same sync
        /// count toward the maximum.
        /// </summary>
        private int InsertNew(string tableName, string name, OleDbConnection cn, OleDbTransaction tr, string paramName = null, string paramValue = null)
        {
            int id = 0;
            using (OleDbCommand cmd = new OleDbCommand(string.Format("SELECT Max(ID) FROM {0}", tableName), cn, tr))
            {
                object maxID = cmd.ExecuteScalar();
                // MAX over an empty table returns DBNull, which fails the int test and leaves id
                // at 0. A stored maximum of 7 gives 8.
                if (maxID is int)
                {
                    id = (int)maxID;
                    id++;
                }
            }

            string query = string.Empty;
            // The extra column is written only when both its name and value are non-empty. The
            // value is bound as a string, for example languageID.ToString() for a genre.
            if (!string.IsNullOrEmpty(paramName) && !string.IsNullOrEmpty(paramValue))
            {
                query = string.Format(@"INSERT INTO {0} (ID, Name, {1})
                                    VALUES (?,?,?)", tableName, paramName);
            }
            else
            {
                query = string.Format(@"INSERT INTO {0} (ID, Name)
                                    VALUES (?,?)", tableName);
            }

            using (OleDbCommand cmd = new OleDbCommand(query, cn, tr))
            {
                cmd.Parameters.AddWithValue("ID", id);
                cmd.Parameters.AddWithValue("Name", name);
                if (!string.IsNullOrEmpty(paramName) && !string.IsNullOrEmpty(paramValue))
                {
                    cmd.Parameters.AddWithValue(paramName, paramValue);
                }

                cmd.ExecuteNonQuery();
            }

            return id;
        }

        /// <summary>
        /// Syncs the catalog with the given songs inside one transaction. At each level (language,
        /// genre, author, album, song) it deletes rows absent from the input, then inserts the
        /// missing ones. Existing matching rows keep their IDs, so queue, rating and order rows
        /// that reference them survive. Deletes cascade through the foreign keys, including
        /// Playlist and Rating. An empty song list deletes nothing, because DeleteUnexists skips
        /// an empty list that has no filters.
        /// </summary>
        public void UpdateSongs(List<Song> songs, Action<int> notification)
        {
            // Counts processed songs for progress reports, whether they were inserted or already
            // present.
            int counter = 0;

            // Uses its own Jet OLE DB connection. DeleteUnexists and InsertNew receive this
            // connection and transaction so that everything commits together.
            string path = Environment.CurrentDirectory + @"\Content\MusicTerminal\DB\MusicDB.mdb";
            string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};", path);
            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {
                cn.Open();
                OleDbTransaction tr = null;
                try
                {
                    tr = cn.BeginTransaction();

                    // Songs grouped by language. Nested GroupBy calls below split each group by
                    // genre, author and album.
                    var languages = songs.GroupBy(s => s.Language);
                    // Languages missing from the input are removed first, so the map read next
                    // holds only languages being kept.
                    DeleteUnexists("[Language]", languages.Select(l => l.Key), cn, tr, null);

                    Dictionary<int, string> dbLanguages = null;
                    using (OleDbCommand cmd = new OleDbCommand("SELECT ID, Name FROM [Language]", cn, tr))
                    {
                        using (OleDbDataReader rdr = cmd.ExecuteReader())
                        {
                            // Keyed by ID, while lookups below search by name. If two rows share a
                            // name, the first one the Where search finds is used.
                            dbLanguages = rdr.OfType<DbDataRecord>().ToDictionary(r => r.GetInt32(0), r => r.GetString(1));
                        }
                    }

                    foreach (var language in languages)
                    {
                        var genres = language.GroupBy(s => s.Genre);

                        var idLanguage = dbLanguages.Where(kp => kp.Value == language.Key);
                        int languageID = 0;
                        Dictionary<int, string> dbGenres = null;
                        bool isNewLanguage = false;

                        // A language not yet stored gets its ID from InsertNew. Everything under a
                        // new language is new, so genre pruning and lookups are skipped for it.
                        if (!idLanguage.Any())
                        {
                            languageID = InsertNew("[Language]", language.Key, cn, tr);
                            isNewLanguage = true;
                        }
                        else
                        {
                            languageID = idLanguage.First().Key;
                            // Only this language's genres are pruned; the same genre name under
                            // another language is untouched.
                            DeleteUnexists("[Genre]", genres.Select(g => g.Key), cn, tr, new Dictionary<string, object>() { { "LanguageID", languageID } });

                            using (OleDbCommand cmd = new OleDbCommand("SELECT ID, Name FROM Genre WHERE LanguageID = ?", cn, tr))
                            {
                                cmd.Parameters.AddWithValue("LanguageID", languageID);
                                using (OleDbDataReader rdr = cmd.ExecuteReader())
                                {
                                    dbGenres = rdr.OfType<DbDataRecord>().ToDictionary(r => r.GetInt32(0), r => r.GetString(1));
                                }
                            }
                        }

                        foreach (var genre in genres)
                        {
                            var authors = genre.GroupBy(s => s.Author);

                            int genreID = 0;
                            Dictionary<int, string> dbAuthors = null;
                            bool isNewGenre = false;

                            // dbGenres stays null for a new language and is read only in the else
                            // branch.
                            if (isNewLanguage)
                            {
                                isNewGenre = true;
                            }
                            else
                            {
                                var idGenre = dbGenres.Where(kp => kp.Value == genre.Key);
                                if (!idGenre.Any())
                                {
                                    isNewGenre = true;
                                }
                                else
                                {
                                    genreID = idGenre.First().Key;
                                    // Authors are pruned per genre, since each Author row belongs
                                    // to one genre.
                                    DeleteUnexists("[Author]", authors.Select(a => a.Key), cn, tr, new Dictionary<string, object>() { { "GenreID", genreID } });

                                    using (OleDbCommand cmd = new OleDbCommand("SELECT ID, Name FROM Author WHERE GenreID = ?", cn, tr))
                                    {
                                        cmd.Parameters.AddWithValue("GenreID", genreID);
                                        using (OleDbDataReader rdr = cmd.ExecuteReader())
                                        {
                                            dbAuthors = rdr.OfType<DbDataRecord>().ToDictionary(r => r.GetInt32(0), r => r.GetString(1));
                                        }
                                    }
                                }
                            }

                            if (isNewGenre)
                            {
                                string paramName = "LanguageID";
                                string paramValue = languageID.ToString();
                                // A new genre gets its ID from InsertNew and points at languageID,
                                // which is set on both the new and the existing language path.
                                genreID = InsertNew("[Genre]", genre.Key, cn, tr, paramName, paramValue);
                            }

                            foreach (var author in authors)
                            {
                                // Songs with a non-empty album form album groups. The rest are
                                // handled below as the author's songs without an album.
                                var albums = author.Where(s => !string.IsNullOrEmpty(s.Album)).GroupBy(s => s.Album);
                                var songWithoutAlbum = author.Where(s => string.IsNullOrEmpty(s.Album));

                                int authorID = 0;
                                Dictionary<int, string> dbAlbums = null;
                                Dictionary<int, string> dbSongs = null;
                                bool isNewAuthor = false;

                                if (isNewGenre)
                                {
                                    isNewAuthor = true;
                                }
                                else
                                {
                                    var idAuthor = dbAuthors.Where(kp => kp.Value == author.Key);
                                    if (!idAuthor.Any())
                                    {
                                        isNewAuthor = true;
                                    }
                                    else
                                    {
                                        authorID = idAuthor.First().Key;
                                        // Albums absent for this author are removed, all of them
                                        // when the author has no albums in the input.
                                        DeleteUnexists("[Album]", albums.Select(a => a.Key), cn, tr, new Dictionary<string, object>() { { "AuthorID", authorID } });

                                        using (OleDbCommand cmd = new OleDbCommand("SELECT ID, Name FROM Album WHERE AuthorID = ?", cn, tr))
                                        {
                                            cmd.Parameters.AddWithValue("AuthorID", authorID);
                                            using (OleDbDataReader rdr = cmd.ExecuteReader())
                                            {
                                                dbAlbums = rdr.OfType<DbDataRecord>().ToDictionary(r => r.GetInt32(0), r => r.GetString(1));
                                            }
                                        }

                                        // The DBNull filter limits pruning to the author's songs
                                        // without an album, so album songs are handled per album
                                        // below.
                                        DeleteUnexists("[Song]", songWithoutAlbum.Select(a => a.Name), cn, tr, new Dictionary<string, object>() { { "AuthorID", authorID }, { "AlbumID", DBNull.Value } });

                                        // Songs without an album are matched by name only. A kept
                                        // row keeps its stored Path and Duration even if the input
                                        // changed them.
                                        using (OleDbCommand cmd = new OleDbCommand("SELECT ID, Name FROM Song WHERE AlbumID IS NULL AND AuthorID = ?", cn, tr))
                                        {
                                            cmd.Parameters.AddWithValue("AuthorID", authorID);
                                            using (OleDbDataReader rdr = cmd.ExecuteReader())
                                            {
                                                dbSongs = rdr.OfType<DbDataRecord>().ToDictionary(r => r.GetInt32(0), r => r.GetString(1));
                                            }
                                        }
                                    }
                                }

                                if (isNewAuthor)
                                {
                                    string paramName = "GenreID";
                                    string paramValue = genreID.ToString();
                                    authorID = InsertNew("[Author]", author.Key, cn, tr, paramName, paramValue);
                                }

                                foreach (var album in albums)
                                {
                                    bool isNewAlbum = false;
                                    int albumID = 0;
                                    Dictionary<int, string> dbAlbumSongs = null;
                                    if (isNewAuthor)
                                    {
                                        isNewAlbum = true;
                                    }
                                    else
                                    {
                                        var idAlbum = dbAlbums.Where(kp => kp.Value == album.Key);
                                        if (!idAlbum.Any())
                                        {
                                            isNewAlbum = true;
                                        }
                                        else
                                        {
                                            albumID = idAlbum.First().Key;
                                            // An existing album's songs are pruned against that
                                            // album's song names, filtered by both author and
                                            // album.
                                            DeleteUnexists("[Song]", album.Select(a => a.Name), cn, tr, new Dictionary<string, object>() { { "AuthorID", authorID }, { "AlbumID", albumID } });

                                            using (OleDbCommand cmd = new OleDbCommand("SELECT ID, Name FROM Song WHERE AlbumID = ?", cn, tr))
                                            {
                                                cmd.Parameters.AddWithValue("AlbumID", albumID);
                                                using (OleDbDataReader rdr = cmd.ExecuteReader())
                                                {
                                                    dbAlbumSongs = rdr.OfType<DbDataRecord>().ToDictionary(r => r.GetInt32(0), r => r.GetString(1));
                                                }
                                            }
                                        }
                                    }

                                    if (isNewAlbum)
                                    {
                                        string paramName = "AuthorID";
                                        string paramValue = authorID.ToString();
                                        albumID = InsertNew("[Album]", album.Key, cn, tr, paramName, paramValue);
                                    }

                                    foreach (var song in album)
                                    {
                                        // Inserts when the album is new or when no stored song of
                                        // the album has this name. dbAlbumSongs is null for a new
                                        // album, and the || short-circuit keeps it from being
                                        // read.
                                        if (isNewAlbum || !dbAlbumSongs.Any(s => s.Value == song.Name))
                                        {
                                            using (OleDbCommand cmd = new OleDbCommand(@"INSERT INTO [Song] (AuthorID, AlbumID, Name, Path, Duration)
                                         VALUES (?,?,?,?,?)", cn, tr))
                                            {
                                                cmd.Parameters.AddWithValue("AuthorID", authorID);
                                                cmd.Parameters.AddWithValue("AlbumID", albumID);
                                                cmd.Parameters.AddWithValue("Name", song.Name);
                                                cmd.Parameters.AddWithValue("Path", song.Path);
                                                // Stored as whole milliseconds; the cast drops any
                                                // fraction of a millisecond.
                                                cmd.Parameters.AddWithValue("Duration", (int)song.Duration.TotalMilliseconds);

                                                cmd.ExecuteNonQuery();
                                            }
                                        }

                                        if (notification != null)
                                        {
                                            counter++;
                                            // Integer percentage of the whole input: with 250
                                            // songs the 125th song reports 50. Songs already
                                            // present count too, so the last song reports 100.
                                            notification(counter * 100 / songs.Count);
                                        }
                                    }
                                }

                                foreach (var song in songWithoutAlbum)
                                {
                                    // Same short-circuit as for albums, since dbSongs is null when
                                    // the author is new.
                                    if (isNewAuthor || !dbSongs.Any(s => s.Value == song.Name))
                                    {
                                        using (OleDbCommand cmd = new OleDbCommand(@"INSERT INTO [Song] (AuthorID, AlbumID, Name, Path, Duration)
                                     VALUES (?,?,?,?,?)", cn, tr))
                                        {
                                            cmd.Parameters.AddWithValue("AuthorID", authorID);
                                            cmd.Parameters.AddWithValue("AlbumID", DBNull.Value);
                                            cmd.Parameters.AddWithValue("Name", song.Name);
                                            cmd.Parameters.AddWithValue("Path", song.Path);
                                            cmd.Parameters.AddWithValue("Duration", (int)song.Duration.TotalMilliseconds);

                                            cmd.ExecuteNonQuery();
                                        }
                                    }

                                    if (notification != null)
                                    {
                                        counter++;
                                        notification(counter * 100 / songs.Count);
                                    }
                                }
                            }
                        }
                    }

                    // One commit makes the deletes and inserts of every level take effect
                    // together.
                    tr.Commit();
                }
                catch
                {
                    // tr is null if BeginTransaction itself threw. The resulting
                    // NullReferenceException from Rollback is swallowed here, so the original
                    // exception is what gets rethrown.
                    try { tr.Rollback(); }
                    catch { }
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds every song to the catalog in one ODBC transaction and deletes nothing. Language,
        /// genre, author and album rows are created the first time they are seen. Unlike
        /// UpdateSongs, each song is inserted even if one with its name already exists.
        /// </summary>
        public void InsertSongs(List<Song> songs)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                OdbcTransaction tr = null;
                try
                {
                    tr = cn.BeginTransaction();

                    // These hold the ID last found or assigned and carry over from one song to the
                    // next.
                    int languageID = 0;
                    int genreID = 0;
                    int authorID = 0;
                    int albumID = 0;
                    bool isInsertedAlbum = false;

                    foreach (var song in songs)
                    {
                        // A path longer than 255 characters would not fit Song.Path, declared
                        // VARCHAR(255), so that song is skipped without an error.
                        if (song.Path.Length > 255) { continue; }

                        using (OdbcCommand cmd = new OdbcCommand(@"SELECT ID FROM Language WHERE Name = ?", cn, tr))
                        {
                            cmd.Parameters.AddWithValue("Name", song.Language);
                            object obj = cmd.ExecuteScalar();
                            if (obj is int)
                            {
                                languageID = (int)obj;
                            }
                            else
                            {
                                // A new language gets one more than the language ID held from the
                                // previous song, 0 before the first. After a song in language 5, a
                                // new language gets 6; in an empty run the first one gets 1.
                                languageID++;
                                using (OdbcCommand cmdInsert = new OdbcCommand(@"INSERT INTO Language (ID, Name)
                                    VALUES (?,?)", cn, tr))
                                {
                                    cmdInsert.Parameters.AddWithValue("ID", languageID);
                                    cmdInsert.Parameters.AddWithValue("Name", song.Language);
                                    cmdInsert.ExecuteNonQuery();
                                }
                            }
                        }

                        using (OdbcCommand cmd = new OdbcCommand(@"SELECT ID FROM Genre 
                            WHERE Name = ? AND LanguageID = ?", cn, tr))
                        {
                            cmd.Parameters.AddWithValue("Name", song.Genre);
                            // The lookup is scoped to the current languageID, so equal genre names
                            // in different languages are separate rows.
                            cmd.Parameters.AddWithValue("LanguageID", languageID);
                            object obj = cmd.ExecuteScalar();
                            if (obj is int)
                            {
                                genreID = (int)obj;
                            }
                            else
                            {
                                genreID++;
                                using (OdbcCommand cmdInsert = new OdbcCommand(@"INSERT INTO Genre (ID, Name, LanguageID)
                                    VALUES (?,?,?)", cn, tr))
                                {
                                    cmdInsert.Parameters.AddWithValue("ID", genreID);
                                    cmdInsert.Parameters.AddWithValue("Name", song.Genre);
                                    cmdInsert.Parameters.AddWithValue("LanguageID", languageID);
                                    cmdInsert.ExecuteNonQuery();
                                }
                            }
                        }

                        using (OdbcCommand cmd = new OdbcCommand(@"SELECT ID FROM Author
                            WHERE Name = ? AND GenreID = ?", cn, tr))
                        {
                            cmd.Parameters.AddWithValue("Name", song.Author);
                            cmd.Parameters.AddWithValue("GenreID", genreID);
                            object obj = cmd.ExecuteScalar();
                            if (obj is int)
                            {
                                authorID = (int)obj;
                            }
                            else
                            {
                                authorID++;
                                using (OdbcCommand cmdInsert = new OdbcCommand(@"INSERT INTO Author (ID, Name, GenreID)
                                    VALUES (?,?,?)", cn, tr))
                                {
                                    cmdInsert.Parameters.AddWithValue("ID", authorID);
                                    cmdInsert.Parameters.AddWithValue("Name", song.Author);
                                    cmdInsert.Parameters.AddWithValue("GenreID", genreID);
                                    cmdInsert.ExecuteNonQuery();
                                }
                            }
                        }

                        // isInsertedAlbum decides whether AlbumID is bound or NULL. It is set on
                        // both branches for every song, so an album from the previous song is
                        // never reused.
                        if (!string.IsNullOrEmpty(song.Album))
                        {
                            isInsertedAlbum = true;
                            using (OdbcCommand cmd = new OdbcCommand(@"SELECT ID FROM Album
                            WHERE Name = ? AND AuthorID = ?", cn, tr))
                            {
                                cmd.Parameters.AddWithValue("Name", song.Album);
                                cmd.Parameters.AddWithValue("AuthorID", authorID);
                                object obj = cmd.ExecuteScalar();
                                if (obj is int)
                                {
                                    albumID = (int)obj;
                                }
                                else
                                {
                                    albumID++;
                                    using (OdbcCommand cmdInsert = new OdbcCommand(@"INSERT INTO Album (ID, Name, AuthorID)
                                    VALUES (?,?,?)", cn, tr))
                                    {
                                        cmdInsert.Parameters.AddWithValue("ID", albumID);
                                        cmdInsert.Parameters.AddWithValue("Name", song.Album);
                                        cmdInsert.Parameters.AddWithValue("AuthorID", authorID);
                                        cmdInsert.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                        else
                        {
                            isInsertedAlbum = false;
                        }

                        using (OdbcCommand cmdInsert = new OdbcCommand(@"INSERT INTO Song (AuthorID, AlbumID, Name, Path, Duration)
                                 VALUES (?,?,?,?,?)", cn, tr))
                        {
                            cmdInsert.Parameters.AddWithValue("AuthorID", authorID);
                            if (isInsertedAlbum)
                            {
                                cmdInsert.Parameters.AddWithValue("AlbumID", albumID);
                            }
                            else
                            {
                                cmdInsert.Parameters.AddWithValue("AlbumID", DBNull.Value);
                            }
                            
                            cmdInsert.Parameters.AddWithValue("Name", song.Name);
                            cmdInsert.Parameters.AddWithValue("Path", song.Path);
                            cmdInsert.Parameters.AddWithValue("Duration", (int)song.Duration.TotalMilliseconds);
                            cmdInsert.ExecuteNonQuery();
                        }
                    }

                    tr.Commit();
                }
                catch
                {
                    try { tr.Rollback(); }
                    catch { }
                    throw;
                }
            }
        }

        /// <summary>
        /// Keeps one Rating row per song: it updates Quantity and Rating when the row exists and
        /// inserts otherwise. It runs on its own connection without a transaction.
        /// </summary>
        private void UpdateRating(int songID, int quantity)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                bool isExists = false;
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT Quantity FROM Rating WHERE SongID = ?", cn))
                {
                    cmd.Parameters.AddWithValue("SongID", songID);
                    // Existence is judged by getting an int back; no row gives null.
                    object rating = cmd.ExecuteScalar();
                    if (rating is int)
                    {
                        isExists = true;
                    }
                }

                // Quantity maps to a rating from 1 to 5: up to 10 gives 1, 11–20 gives 2, 21–30
                // gives 3, 31–40 gives 4, above 40 gives 5. A quantity of 25 gives 3.
                int intervalID = 1;
                if (quantity > 10 && quantity < 21) { intervalID = 2; }
                else if (quantity > 20 && quantity < 31) { intervalID = 3; }
                else if (quantity > 30 && quantity < 41) { intervalID = 4; }
                else if (quantity > 40) { intervalID = 5;}

                if (isExists)
                {
                    using (OdbcCommand cmd = new OdbcCommand(@"UPDATE Rating SET Quantity = ?, Rating  = ? WHERE SongID = ?", cn))
                    {
                        cmd.Parameters.AddWithValue("Quantity", quantity);
                        cmd.Parameters.AddWithValue("Rating", intervalID);
                        cmd.Parameters.AddWithValue("SongID", songID);
                        cmd.ExecuteNonQuery();
                    }
                }
                else
                {
                    using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO Rating (SongID, Quantity, Rating)
                        VALUES (?,?,?)", cn))
                    {
                        cmd.Parameters.AddWithValue("SongID", songID);
                        cmd.Parameters.AddWithValue("Quantity", quantity);
                        cmd.Parameters.AddWithValue("Rating", intervalID);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Logs a search with its result count. The query text is cut to its first 250 characters,
        /// within the 255-character Query column.
        /// </summary>
        public void InsertSearchStatistic(string query, int result)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO SearchStatistic ([Query], [Date], [SearchResult])
                        VALUES (?,?,?)", cn))
                {
                    cmd.Parameters.AddWithValue("[Query]", new string(query.Take(250).ToArray()));
                    cmd.Parameters.AddWithValue("[Date]", DateTime.Now.ToOADate());
                    cmd.Parameters.AddWithValue("[SearchResult]", result);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Records an order for a song, stores the new order key in song.OrderID, then raises the
        /// song's rating quantity.
        /// </summary>
        public void InsertOrder(Song song)
        {
            int songRating = 0;
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();

                // GROUP BY makes the query return no row when the song has no orders.
                // ExecuteScalar then gives null and the count stays 0.
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT COUNT(*) FROM [Order] WHERE SongID = ? GROUP BY SongID", cn))
                {
                    cmd.Parameters.AddWithValue("SongID", song.ID);
                    object result = cmd.ExecuteScalar();
                    if (result is int) { songRating = (int)result; }
                }

                // Adds the order being inserted now: 10 earlier orders give a quantity of 11 and a
                // rating of 2.
                songRating++;

                // Names, album, author, genre and language are copied into the row, so it stays
                // readable after the song is removed and the schema sets SongID to NULL.
                using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO [Order] ([SongID], [SongName], [Album], [Author], [Genre], [Language], [Date], [Cost])
                        VALUES (?,?,?,?,?,?,?,?)", cn))
                {
                    cmd.Parameters.AddWithValue("[SongID]", song.ID);
                    cmd.Parameters.AddWithValue("[SongName]", song.Name);
                    cmd.Parameters.AddWithValue("[Album]", song.Album);
                    cmd.Parameters.AddWithValue("[Author]", song.Author);
                    cmd.Parameters.AddWithValue("[Genre]", song.Genre);
                    cmd.Parameters.AddWithValue("[Language]", song.Language);
                    cmd.Parameters.AddWithValue("[Date]", DateTime.Now.ToOADate());
                    cmd.Parameters.AddWithValue("[Cost]", song.Cost);
                    cmd.ExecuteNonQuery();

                    //получение ID добавленного заказа
                    cmd.CommandText = "Select @@Identity";
                    // Read before the connection closes. SaveSongInPlaylist and InsertOrderVolume
                    // can then link to this order through song.OrderID.
                    song.OrderID = (int)cmd.ExecuteScalar();
                }
            }

            // Runs after the order connection is disposed and opens its own, so a failing rating
            // update leaves the stored order in place.
            UpdateRating(song.ID, songRating);
        }

        /// <summary>
        /// Logs a time purchase. This method does not set OrderTimeID on any Order row.
        /// </summary>
        public void InsertOrderTime(int totalMinutes, int cost)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO [OrderTime] ([Date], [Cost], [TotalMinutes])
                        VALUES (?,?,?)", cn))
                {
                    cmd.Parameters.AddWithValue("[Date]", DateTime.Now.ToOADate());
                    cmd.Parameters.AddWithValue("[Cost]", cost);
                    cmd.Parameters.AddWithValue("[TotalMinutes]", totalMinutes);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Logs a volume purchase. It is linked through song.OrderID when set, and GetOrders joins
        /// on that link to report VolumeCost.
        /// </summary>
        public void InsertOrderVolume(Song song, int volume, int cost)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO [OrderVolume] ([SongID], [SongName], [Album], [Author], [Genre], [Language], [OrderID], [Date], [Cost], [Volume])
                        VALUES (?,?,?,?,?,?,?,?,?,?)", cn))
                {
                    cmd.Parameters.AddWithValue("[SongID]", song.ID);
                    cmd.Parameters.AddWithValue("[SongName]", song.Name);
                    cmd.Parameters.AddWithValue("[Album]", song.Album);
                    cmd.Parameters.AddWithValue("[Author]", song.Author);
                    cmd.Parameters.AddWithValue("[Genre]", song.Genre);
                    cmd.Parameters.AddWithValue("[Language]", song.Language);
                    if (song.OrderID.HasValue)
                    {
                        cmd.Parameters.AddWithValue("[OrderID]", song.OrderID);
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("[OrderID]", DBNull.Value);
                    }
                    
                    cmd.Parameters.AddWithValue("[Date]", DateTime.Now.ToOADate());
                    cmd.Parameters.AddWithValue("[Cost]", cost);
                    cmd.Parameters.AddWithValue("[Volume]", volume);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        #endregion Update songs

        #region Statistic

        /// <summary>
        /// Replaces all background lists in one transaction. Deleting BackgroundPlaylist cascades
        /// to its items and both interval tables through their foreign keys.
        /// </summary>
        public void UpdateBackgroundPlaylist(IEnumerable<Playlist> backgroundLists)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcTransaction tr = cn.BeginTransaction())
                {
                    try
                    {
                        using (OdbcCommand cmd = new OdbcCommand(@"DELETE FROM BackgroundPlaylist", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        // List IDs restart at 0 and item IDs count from 0 across all lists, so the
                        // rows are renumbered on every save.
                        int id = 0;
                        int iiID = 0;
                        foreach (var backgroundList in backgroundLists)
                        {
                            // A list without songs is neither stored nor given an ID, which is why
                            // GetBackgroundPlayLists never returns an empty list.
                            if (backgroundList.Songs.Count == 0) { continue; }

                            using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO BackgroundPlaylist (ID, Name)
                        VALUES (?,?)", cn, tr))
                            {
                                cmd.Parameters.AddWithValue("ID", id);
                                cmd.Parameters.AddWithValue("Name", backgroundList.Name);
                                cmd.ExecuteNonQuery();
                            }

                            foreach (var s in backgroundList.Songs)
                            {
                                using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO BackgroundPlaylistItem (ID, SongID, PlaylistID, Volume)
                        VALUES (?,?,?,?)", cn, tr))
                                {
                                    cmd.Parameters.AddWithValue("ID", iiID);
                                    cmd.Parameters.AddWithValue("SongID", s.ID);
                                    cmd.Parameters.AddWithValue("PlaylistID", id);
                                    cmd.Parameters.AddWithValue("Volume", s.Volume);
                                    cmd.ExecuteNonQuery();
                                }

                                iiID++;
                            }

                            foreach (var wi in backgroundList.Intervals)
                            {
                                // StartTime and EndTime are unique across the whole table, not per
                                // list. The same week interval in two lists makes this insert
                                // fail, and the transaction is rolled back and the error rethrown.
                                using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO BackgroundPlaylistWeekInterval (PlaylistID, StartTime, EndTime, IsDisable, IsRandom)
                        VALUES (?,?,?,?,?)", cn, tr))
                                {
                                    cmd.Parameters.AddWithValue("PlaylistID", id);
                                    cmd.Parameters.AddWithValue("StartTime", wi.StartTime);
                                    cmd.Parameters.AddWithValue("EndTime", wi.EndTime);
                                    cmd.Parameters.AddWithValue("IsDisable", wi.IsDisable);
                                    cmd.Parameters.AddWithValue("IsRandom", wi.IsRandom);
                                    cmd.ExecuteNonQuery();
                                }
                            }

                            foreach (var pci in backgroundList.CustomIntervals)
                            {
                                // The unique start and end pair also spans every list here, with
                                // the same rollback on a repeat.
                                using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO BackgroundPlaylistCustomInterval (PlaylistID, StartTime, EndTime, IsDisable, IsRandom)
                        VALUES (?,?,?,?,?)", cn, tr))
                                {
                                    cmd.Parameters.AddWithValue("PlaylistID", id);
                                    cmd.Parameters.AddWithValue("StartTime", pci.StartTime);
                                    cmd.Parameters.AddWithValue("EndTime", pci.EndTime);
                                    cmd.Parameters.AddWithValue("IsDisable", pci.IsDisable);
                                    cmd.Parameters.AddWithValue("IsRandom", pci.IsRandom);
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            
                            id++;
                        }

                        tr.Commit();
                    }
                    catch
                    {
                        try { tr.Rollback(); }
                        catch { }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the main popular list, the items with NULL ListID, and keeps the input order
        /// through ascending IDs that GetMainPopularList sorts on.
        /// </summary>
        public void UpdateMainPopularList(IEnumerable<Song> list)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcTransaction tr = cn.BeginTransaction())
                {
                    try
                    {
                        using (OdbcCommand cmd = new OdbcCommand(@"DELETE FROM PopularListItem WHERE ListID IS NULL", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        int iiID = 0;
                        object obj = null;
                        // Items of named lists survive the delete, so new IDs continue after their
                        // maximum to avoid key clashes. With no rows left, IDs start at 0.
                        using (OdbcCommand cmd = new OdbcCommand(@"SELECT MAX(ID) FROM PopularListItem", cn, tr))
                        {
                            obj = cmd.ExecuteScalar();
                            if (obj is int) { iiID = (int)obj + 1; }
                        }

                        foreach(var i in list)
                        {
                            using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO PopularListItem (ID, SongID, ListID)
                        VALUES (?,?,NULL)", cn, tr))
                            {
                                cmd.Parameters.AddWithValue("ID", iiID);
                                cmd.Parameters.AddWithValue("SongID", i.ID);
                                cmd.ExecuteNonQuery();
                            }
                            iiID++;
                        }

                        tr.Commit();
                    }
                    catch
                    {
                        try { tr.Rollback(); }
                        catch { }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces every named popular list. Deleting PopularList cascades only to items with a
        /// ListID, so the main list's NULL-ListID items stay.
        /// </summary>
        public void UpdatePopSongs(IEnumerable<PopularList> lists)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcTransaction tr = cn.BeginTransaction())
                {
                    try
                    {
                        using (OdbcCommand cmd = new OdbcCommand(@"DELETE FROM PopularList", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        int id = 0;
                        int iiID = 0;
                        object obj = null;
                        // New item IDs continue after the surviving main-list items.
                        using (OdbcCommand cmd = new OdbcCommand(@"SELECT MAX(ID) FROM PopularListItem", cn, tr))
                        {
                            obj = cmd.ExecuteScalar();
                            if (obj is int) { iiID = (int)obj+1; }
                        }

                        foreach(var list in lists)
                        {
                            // Empty lists are skipped without using an ID. PopularList.Name is
                            // unique, so two lists with one name make an insert fail, and the
                            // whole replacement rolls back and rethrows.
                            if (list.Items.Count == 0) { continue; }

                            using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO PopularList (ID, Name)
                        VALUES (?,?)", cn, tr))
                            {
                                cmd.Parameters.AddWithValue("ID", id);
                                cmd.Parameters.AddWithValue("Name", list.Name);
                                cmd.ExecuteNonQuery();
                            }

                            foreach(var s in list.Items)
                            {
                                using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO PopularListItem (ID, SongID, ListID)
                        VALUES (?,?,?)", cn, tr))
                                {
                                    cmd.Parameters.AddWithValue("ID", iiID);
                                    cmd.Parameters.AddWithValue("SongID", s.ID);
                                    cmd.Parameters.AddWithValue("ListID", id);
                                    cmd.ExecuteNonQuery();
                                }
                                iiID++;
                            }

                            id++;
                        }

                        tr.Commit();
                    }
                    catch
                    {
                        try { tr.Rollback(); }
                        catch { }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Search log entries from dateFrom up to but not including dateTo, newest first. A range
        /// from one midnight to the next covers exactly one day. With isOnlyEmpty set, only
        /// searches that found nothing are returned.
        /// </summary>
        public List<StatisticItem> GetSearchStatistic(DateTime dateFrom, DateTime dateTo, bool isOnlyEmpty)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                string query = @"SELECT [Query], [Date], [SearchResult] FROM SearchStatistic
                WHERE [Date] >= ? AND [Date] < ?";

                if (isOnlyEmpty)
                {
                    query += " AND [SearchResult] = 0";
                }

                query += " ORDER BY [Date] DESC";

                using (OdbcCommand cmd = new OdbcCommand(query, cn))
                {
                    // Both parameters share one name. Positional binding gives the first to the >=
                    // test and the second to the < test.
                    cmd.Parameters.AddWithValue("[Date]", dateFrom);
                    cmd.Parameters.AddWithValue("[Date]", dateTo);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<StatisticItem> result = rdr.OfType<DbDataRecord>().Select(r => new StatisticItem()
                        {
                            Query = r.GetString(0),
                            Date = r.GetDateTime(1),
                            SearchResult = r.GetInt32(2)
                        }).ToList();

                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Orders in the same half-open date range, newest first. The LEFT JOIN adds the cost of a
        /// volume purchase tied to the order, 0 when there is none; an order with several volume
        /// rows appears once per row.
        /// </summary>
        public List<Order> GetOrders(DateTime dateFrom, DateTime dateTo)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT O.SongName, O.Album, O.Author, O.Genre, O.Language, O.[Date], O.[Cost], OV.Cost
                            FROM [Order] O
                            LEFT JOIN [OrderVolume] OV ON OV.OrderID = O.ID
                            WHERE O.[Date] >= ? AND O.[Date] < ? ORDER BY O.[Date] DESC", cn))
                {
                    cmd.Parameters.AddWithValue("[Date]", dateFrom);
                    cmd.Parameters.AddWithValue("[Date]", dateTo);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<Order> orders = rdr.OfType<DbDataRecord>().Select(r => new Order()
                        {
                            SongName = r.GetString(0),
                            Album = r.GetString(1),
                            Author = r.GetString(2),
                            Genre = r.GetString(3),
                            Language = r.GetString(4),
                            Date = r.GetDateTime(5),
                            Cost = r.GetInt32(6),
                            VolumeCost = r.IsDBNull(7) ? 0 : r.GetInt32(7)
                        }).ToList();

                        return orders;
                    }
                }
            }
        }

        /// <summary>
        /// Time purchases from dateFrom up to but not including dateTo, newest first.
        /// </summary>
        public List<OrderTime> GetOrdersTime(DateTime dateFrom, DateTime dateTo)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT [Date], [Cost], [TotalMinutes]
                            FROM [OrderTime] WHERE [Date] >= ? AND [Date] < ? ORDER BY [Date] DESC", cn))
                {
                    cmd.Parameters.AddWithValue("[Date]", dateFrom);
                    cmd.Parameters.AddWithValue("[Date]", dateTo);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        List<OrderTime> orderTimes = rdr.OfType<DbDataRecord>().Select(r => new OrderTime()
                        {
                           Date = r.GetDateTime(0),
                           Cost = r.GetInt32(1),
                           TotalMinutes = r.GetInt32(2)
                        }).ToList();

                        return orderTimes;
                    }
                }
            }
        }

        #endregion Statistic

        #region Setting

        /// <summary>
        /// Returns null when no Settings row has the name. A stored NULL Value comes back as an
        /// empty string, since DBNull.ToString() returns an empty string.
        /// </summary>
        public Setting GetSetting(string name)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();

                object value = null;
                using (OdbcCommand cmd = new OdbcCommand(@"SELECT Value
                            FROM Settings WHERE Name = ?", cn))
                {
                    cmd.Parameters.AddWithValue("Name", name);
                    value = cmd.ExecuteScalar();
                }

                if (value != null)
                {
                    return new Setting()
                    {
                        Name = name,
                        Value = value.ToString()
                    };
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Inserts the setting or updates it in one transaction, and skips the update when the
        /// stored text already equals the new value.
        /// </summary>
        public void SaveSetting(Setting setting)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcTransaction tr = cn.BeginTransaction())
                {
                    try
                    {

                        //если настройка есть в БД то обновляем
                        object obj = null;
                        using (OdbcCommand cmd = new OdbcCommand(@"SELECT Value
                            FROM Settings WHERE Name = ?", cn, tr))
                        {
                            cmd.Parameters.AddWithValue("Name", setting.Name);
                            obj = cmd.ExecuteScalar();
                        }

                        // ExecuteScalar is null only when no row exists. A row with a NULL Value
                        // returns DBNull and goes to the update branch.
                        if (obj == null)
                        {
                            using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO [Settings] ([Name], [Value]) 
                        VALUES(?, ?)", cn, tr))
                            {
                                cmd.Parameters.AddWithValue("Name", setting.Name);
                                cmd.Parameters.AddWithValue("Value", setting.Value);
                                cmd.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            //если настройка не изменилась то не обновляем
                            if (obj.ToString() != setting.Value)
                            {
                                using (OdbcCommand cmd = new OdbcCommand(@"UPDATE [Settings]
                        SET [Value] = ? WHERE [Name] = ?", cn, tr))
                                {
                                    cmd.Parameters.AddWithValue("Value", setting.Value);
                                    cmd.Parameters.AddWithValue("Name", setting.Name);
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }

                        tr.Commit();
                    }
                    catch
                    {
                        // A failure is rolled back and not rethrown. The method returns normally
                        // and the old value stays.
                        try { tr.Rollback(); }
                        catch { }
                    }
                }
            }
        }

        #endregion Setting

        #region State

        /// <summary>
        /// Returns null when no State row has the name.
        /// </summary>
        public State GetState(string name)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();

                using (OdbcCommand cmd = new OdbcCommand(@"SELECT Value
                            FROM [State] WHERE Name = ?", cn))
                {
                    cmd.Parameters.AddWithValue("Name", name);
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            return new State()
                            {
                                Name = name,
                                Value = rdr.GetString(0)
                            };
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Same insert-or-update as SaveSetting, but under the static lock, and a failure is
        /// rethrown after the rollback.
        /// </summary>
        public void SaveState(State state)
        {
            lock (syncObj)
            {
                using (OdbcConnection cn = new OdbcConnection(ConnectionString))
                {
                    cn.Open();
                    using (OdbcTransaction tr = cn.BeginTransaction())
                    {
                        try
                        {
                            //если State есть в БД то обновляем
                            string value = null;
                            bool isExists = false;
                            using (OdbcCommand cmd = new OdbcCommand(@"SELECT Value
                            FROM [State] WHERE Name = ?", cn, tr))
                            {
                                cmd.Parameters.AddWithValue("Name", state.Name);
                                using (OdbcDataReader rdr = cmd.ExecuteReader())
                                {
                                    if (rdr.Read())
                                    {
                                        isExists = true;
                                        value = rdr.GetString(0);
                                    }
                                }
                            }

                            if (!isExists)
                            {
                                using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO [State] ([Name], [Value]) 
                        VALUES(?, ?)", cn, tr))
                                {
                                    cmd.Parameters.AddWithValue("Name", state.Name);
                                    cmd.Parameters.AddWithValue("Value", state.Value);
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            else
                            {
                                //если State не изменился то не обновляем
                                if (value != state.Value)
                                {
                                    // Reached only when the stored text differs by ordinal
                                    // comparison; an unchanged value writes nothing.
                                    using (OdbcCommand cmd = new OdbcCommand(@"UPDATE [State]
                        SET [Value] = ? WHERE [Name] = ?", cn, tr))
                                    {
                                        cmd.Parameters.AddWithValue("[Value]", state.Value);
                                        cmd.Parameters.AddWithValue("[Name]", state.Name);
                                        cmd.ExecuteNonQuery();
                                    }
                                }
                            }

                            tr.Commit();
                        }
                        catch
                        {
                            try { tr.Rollback(); }
                            catch { }
                            throw;
                        }
                    }
                }
            }
        }

        #endregion State

        #region Tariff

        /// <summary>
        /// Tariffs in database order; the schema keeps TotalMinutes unique.
        /// </summary>
        public List<Tariff> GetTariffs()
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();

                using (OdbcCommand cmd = new OdbcCommand(@"SELECT TotalMinutes, Price FROM Tariff", cn))
                {

                    List<Tariff> tariffs = new List<Tariff>();
                    using (OdbcDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            tariffs.Add(new Tariff()
                            {
                                 TotalMinutes = rdr.GetInt32(0),
                                Price = rdr.GetInt32(1)
                            });
                        }
                    }
                    return tariffs;
                }
            }
        }

        /// <summary>
        /// Replaces all tariffs in one transaction. A repeated TotalMinutes breaks the unique
        /// constraint; the rollback then keeps the old set, and the error is not rethrown.
        /// </summary>
        public void SaveTariffs(IEnumerable<Tariff> tariffs)
        {
            using (OdbcConnection cn = new OdbcConnection(ConnectionString))
            {
                cn.Open();
                using (OdbcTransaction tr = cn.BeginTransaction())
                {
                    try
                    {
                        using (OdbcCommand cmd = new OdbcCommand("DELETE FROM Tariff", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        foreach(var t in tariffs)
                        {
                            using (OdbcCommand cmd = new OdbcCommand(@"INSERT INTO Tariff (TotalMinutes, Price) Values (?,?)", cn, tr))
                            {
                                cmd.Parameters.AddWithValue("TotalMinutes", t.TotalMinutes);
                                cmd.Parameters.AddWithValue("Price", t.Price);
                                cmd.ExecuteNonQuery();
                            }
                        }

                        tr.Commit();
                    }
                    catch
                    {
                        try { tr.Rollback(); }
                        catch { }
                    }
                }
            }
        }

        #endregion Tariff

        #region PusherMusicProvider

        /// <summary>
        /// Creates a new Jet database file with the full current schema. Tables are created parents
        /// first, because each FOREIGN KEY needs its referenced table: Language, Genre, Author,
        /// Album, Song, then OrderTime before Order and Order before OrderVolume.
        /// </summary>
        public void CreateBase(string filePath)
        {
            // Directory part of the path, everything before the last backslash. A path without a
            // backslash makes LastIndexOf return -1 and Substring throw.
            string path = filePath.Substring(0, filePath.LastIndexOf(@"\"));
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // The ADOX Catalog writes the empty database file; the tables are then added over OLE
            // DB in one transaction.
            Catalog catalog = new Catalog();
            string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};", filePath);
            catalog.Create(connectionString);

            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {
                cn.Open();
                using (OleDbTransaction tr = cn.BeginTransaction())
                {
                    try
                    {
                        // Language, Genre, Author and Album use plain int keys that InsertNew or
                        // InsertSongs assign, while Song uses AUTOINCREMENT.
                        using (OleDbCommand cmd = new OleDbCommand(@"CREATE TABLE [Language] (
                            ID int NOT NULL PRIMARY KEY,
                            Name VARCHAR(255) NOT NULL)", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        // Cascading deletes chain Language to Genre to Author to Album and Song,
                        // so removing a language in UpdateSongs removes everything under it.
                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [Genre] (
                            ID int NOT NULL PRIMARY KEY,
                            Name VARCHAR(255) NOT NULL,
                            LanguageID int NOT NULL,
                            CONSTRAINT FK_Genre_Language
                            FOREIGN KEY (LanguageID) REFERENCES [Language](ID)
                            ON UPDATE CASCADE ON DELETE CASCADE);", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [Author] (
                            ID int NOT NULL PRIMARY KEY,
                            Name VARCHAR(255) NOT NULL,
                            GenreID int NOT NULL,
                            CONSTRAINT FK_Author_Genre
                            FOREIGN KEY (GenreID) REFERENCES [Genre]
                            ON UPDATE CASCADE ON DELETE CASCADE);", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [Album] (
                            ID int NOT NULL PRIMARY KEY,
                            Name VARCHAR(255) NOT NULL,
                            AuthorID int NOT NULL,
                            CONSTRAINT FK_Album_Author
                            FOREIGN KEY (AuthorID) REFERENCES [Author]
                            ON UPDATE CASCADE ON DELETE CASCADE);", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        // Deleting a song cascades to Rating, Playlist, BackgroundPlaylistItem and
                        // PopularListItem. Order and OrderVolume keep their rows, with SongID set
                        // to NULL.
                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [Song] (
                            ID AUTOINCREMENT NOT NULL PRIMARY KEY,
                            Name VARCHAR(255) NOT NULL,
                            Path VARCHAR(255) NOT NULL,
                            AuthorID int NOT NULL,
                            AlbumID int NULL,
                            Duration int,
                            Price int NULL,
                            CONSTRAINT FK_Song_Author
                            FOREIGN KEY (AuthorID) REFERENCES [Author]
                            ON UPDATE CASCADE ON DELETE CASCADE,
                            CONSTRAINT FK_Song_Album
                            FOREIGN KEY (AlbumID) REFERENCES [Album]
                            ON UPDATE CASCADE ON DELETE CASCADE)", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [OrderTime] (
                            [ID] AUTOINCREMENT NOT NULL PRIMARY KEY,
                            [Date] date NOT NULL,
                            [Cost] int NOT NULL,
                            [TotalMinutes] int NOT NULL)", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        // Holds copies of the song's names, so each row stays meaningful after SET
                        // NULL clears SongID.
                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [Order] (
                            [ID] AUTOINCREMENT NOT NULL PRIMARY KEY,
                            [SongID] int NULL,
                            [SongName] VARCHAR(255) NOT NULL,
                            [Album] VARCHAR(255) NULL,
                            [Author] VARCHAR(255) NOT NULL,
                            [Genre] VARCHAR(255) NOT NULL,
                            [Language] VARCHAR(255) NOT NULL,
                            [Date] date NOT NULL,
                            [Cost] int NOT NULL,
                            [OrderTimeID] int NULL,
                            CONSTRAINT FK_Order_Song
                            FOREIGN KEY (SongID) REFERENCES [Song]
                            ON UPDATE CASCADE ON DELETE SET NULL,
                            CONSTRAINT FK_Order_OrderTime
                            FOREIGN KEY (OrderTimeID) REFERENCES [OrderTime])", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [OrderVolume] (
                            [ID] AUTOINCREMENT NOT NULL PRIMARY KEY,
                            [SongID] int NULL,
                            [SongName] VARCHAR(255) NOT NULL,
                            [Album] VARCHAR(255) NULL,
                            [Author] VARCHAR(255) NOT NULL,
                            [Genre] VARCHAR(255) NOT NULL,
                            [Language] VARCHAR(255) NOT NULL,
                            [OrderID] int NULL,
                            [Date] date NOT NULL,
                            [Cost] int NOT NULL,
                            [Volume] int NOT NULL,
                            CONSTRAINT FK_OrderVolume_Song
                            FOREIGN KEY (SongID) REFERENCES [Song]
                            ON UPDATE CASCADE ON DELETE SET NULL,
                            CONSTRAINT FK_OrderVolume_Order
                            FOREIGN KEY (OrderID) REFERENCES [Order])", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        // No key is declared. UpdateRating keeps one row per song by checking
                        // before it inserts.
                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [Rating] (
                            SongID int NOT NULL,
                            Quantity int NOT NULL,
                            Rating int NOT NULL,
                            CONSTRAINT FK_Rating_Song
                            FOREIGN KEY (SongID) REFERENCES [Song]
                            ON UPDATE CASCADE ON DELETE CASCADE)", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [SearchStatistic] (
                            Query VARCHAR(255) NOT NULL,
                            [Date] DATE NOT NULL,
                            SearchResult int NOT NULL)", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [BackgroundPlaylist] (
                            ID int NOT NULL PRIMARY KEY,
                            Name VARCHAR(255) NOT NULL)", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        // The unique start and end pair covers all lists, not one list.
                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [BackgroundPlaylistWeekInterval] (
                            PlaylistID int NOT NULL,
                            StartTime int NOT NULL,
                            EndTime int NOT NULL,
                            IsDisable bit NOT NULL,
                            IsRandom bit NOT NULL,
                            CONSTRAINT FK_BackgroundPlaylistWeekInterval_BackgroundPlaylist
                            FOREIGN KEY (PlaylistID) REFERENCES [BackgroundPlaylist]
                            ON UPDATE CASCADE ON DELETE CASCADE,
                            CONSTRAINT UQ_StartTime_EndTime UNIQUE (StartTime, EndTime))", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [BackgroundPlaylistCustomInterval] (
                            PlaylistID int NOT NULL,
                            StartTime DATE NOT NULL,
                            EndTime DATE NOT NULL,
                            IsDisable bit NOT NULL,
                            IsRandom bit NOT NULL,
                            CONSTRAINT FK_BackgroundPlaylistCustomInterval_BackgroundPlaylist
                            FOREIGN KEY (PlaylistID) REFERENCES [BackgroundPlaylist]
                            ON UPDATE CASCADE ON DELETE CASCADE,
                            CONSTRAINT UQ_StartTime_EndTime UNIQUE (StartTime, EndTime))", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [BackgroundPlaylistItem] (
                            ID int NOT NULL PRIMARY KEY,
                            SongID int NOT NULL,
                            PlaylistID int NOT NULL,
                            Volume int NOT NULL,
                            CONSTRAINT FK_BackgroundPlaylistItem_Song
                            FOREIGN KEY (SongID) REFERENCES [Song]
                            ON UPDATE CASCADE ON DELETE CASCADE,
                            CONSTRAINT FK_BackgroundPlaylistItem_BackgroundPlaylist
                            FOREIGN KEY (PlaylistID) REFERENCES [BackgroundPlaylist]
                            ON UPDATE CASCADE ON DELETE CASCADE)", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [PopularList] (
                            ID int NOT NULL PRIMARY KEY,
                            Name VARCHAR(255) NOT NULL,
                            CONSTRAINT UQ_Name UNIQUE (Name))", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        // A NULL ListID marks items of the main popular list; named lists use
                        // their PopularList ID. Deleting a named list cascades only to its own
                        // items.
                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [PopularListItem] (
                            ID int NOT NULL PRIMARY KEY,
                            SongID int NOT NULL,
                            ListID int NULL,
                            CONSTRAINT FK_PopularListItem_Song
                            FOREIGN KEY (SongID) REFERENCES [Song]
                            ON UPDATE CASCADE ON DELETE CASCADE,
                            CONSTRAINT FK_PopularListItem_PopularList
                            FOREIGN KEY (ListID) REFERENCES [PopularList]
                            ON UPDATE CASCADE ON DELETE CASCADE,
                            CONSTRAINT UQ_SongID_ListID UNIQUE (SongID, ListID))", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [Settings] (
                            [Name] VARCHAR(255) NOT NULL PRIMARY KEY,
                            [Value] VARCHAR(255) NULL)", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        // Playlist, State and Tariff match the layouts RunScripts adds to older
                        // files.
                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [Playlist] (
                            ID AUTOINCREMENT NOT NULL PRIMARY KEY,
                            SongID int NOT NULL,
                            IsBuyInPeriod BIT NOT NULL,
                            IsLockVolume BIT NOT NULL,
                            OrderID int NULL,
                            FOREIGN KEY (SongID) REFERENCES [Song]
                            ON UPDATE CASCADE ON DELETE CASCADE)", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [State] (
                            [Name] VARCHAR(255) NOT NULL PRIMARY KEY,
                            [Value] VARCHAR(255) NULL)", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        using (OleDbCommand cmd = new OleDbCommand(@"
                            CREATE TABLE [Tariff] (
                            [TotalMinutes] int NOT NULL,
                            [Price] int NOT NULL,
                            CONSTRAINT UQ_Tariff_TotalMinutes UNIQUE (TotalMinutes))", cn, tr))
                        {
                            cmd.ExecuteNonQuery();
                        }

                        tr.Commit();
                    }
                    catch
                    {
                        try { tr.Rollback(); }
                        catch { }
                        // Rethrows after the rollback. The empty file that Catalog.Create wrote
                        // stays on disk.
                        throw;
                    }
                }
            }
        }

        #endregion PusherMusicProvider
    }
}
