/*
 * Wraps the native BASS audio library behind one lazily created player that plays a song from a
 * file and, separately, a short sound held in application resources. The nested BassWrapper holds
 * the P/Invoke entry points. Public methods create a native stream handle, attach an end-of-stream
 * callback, set its volume and start it. The matching stop methods stop and free that handle and
 * reset the field to zero. The song handle in stream and the resource handle in resourceStream are
 * independent, and both Play and SimplyPlay first call Stop on the previous song. Every instance
 * method is reached through Instance, whose constructor initializes the output device, and Release
 * stops both streams before freeing the library.
 */
using pelranix;
using System;
using System.IO;
using System.Windows;
using System.Runtime.InteropServices;
using MusicTerminal.Exceptions;
using System.Collections.Generic;
using System.Windows.Resources;

namespace MusicTerminal
{
    public sealed class BassPlayer
    {
        /// <summary>
        /// P/Invoke declarations for bass.dll; each method returns the library's raw result, and
        /// callers read ErrorGetCode right after a failed call to build their exception or log
        /// text.
        /// </summary>
        private class BassWrapper
        {
            private const string BassDllName = "bass.dll";

            [DllImport(BassDllName, EntryPoint = "BASS_Init", CharSet = CharSet.Auto)]
            public static extern bool Init(Int32 device, UInt32 freq, BassDeviceSetups flags, IntPtr hwnd, IntPtr clsid);
            [DllImport(BassDllName, CharSet = CharSet.Auto)]
            public static extern bool BASS_Free();
            [DllImport(BassDllName)]
            public static extern bool BASS_StreamFree(IntPtr stream);
            [DllImport(BassDllName, EntryPoint = "BASS_SetVolume", CharSet = CharSet.Auto)]
            public static extern bool SetVolume(Single volume);
            [DllImport(BassDllName, EntryPoint = "BASS_Start", CharSet = CharSet.Auto)]
            public static extern bool Start();
            [DllImport(BassDllName, EntryPoint = "BASS_Stop", CharSet = CharSet.Auto)]
            public static extern bool Stop();
            [DllImport(BassDllName, EntryPoint = "BASS_SetDevice", CharSet = CharSet.Auto)]
            public static extern bool SetDevice(Int32 device);
            [DllImport(BassDllName, EntryPoint = "BASS_GetDeviceInfo", CharSet = CharSet.Auto)]
            public static extern bool GetDeviceInfo(Int32 device, out DeviceInfo deviceInfo);
            /// <summary>
            /// Path overload, used with mem = false so the library opens the file by name; the
            /// string is marshalled as an ANSI pointer.
            /// </summary>
            [DllImport(BassDllName, EntryPoint = "BASS_StreamCreateFile", CharSet = CharSet.Auto)]
            public static extern IntPtr CreateStreamFromFile(Boolean mem, [MarshalAs(UnmanagedType.LPStr)] String file, Int64 offset, Int64 length, BassOptions options);
            /// <summary>
            /// Pointer overload, used with mem = true so the library reads length bytes starting at
            /// the given address; PlayFromResource passes the address of a pinned array here.
            /// </summary>
            [DllImport(BassDllName, EntryPoint = "BASS_StreamCreateFile", CharSet = CharSet.Auto)]
            public static extern IntPtr CreateStreamFromFile(Boolean mem, IntPtr file, Int64 offset, Int64 length, BassOptions options);
            [DllImport(BassDllName, EntryPoint = "BASS_StreamFree", CharSet = CharSet.Auto)]
            public static extern bool FreeStream(IntPtr handle);
            [DllImport(BassDllName, EntryPoint = "BASS_ChannelGetLength", CharSet = CharSet.Auto)]
            public static extern Int64 ChannelGetLength(IntPtr handle, Int32 mode);
            [DllImport(BassDllName, EntryPoint = "BASS_ChannelGetPosition", CharSet = CharSet.Auto)]
            public static extern Int64 ChannelGetPosition(IntPtr handle, Int32 mode);
            [DllImport(BassDllName, EntryPoint = "BASS_ChannelBytes2Seconds", CharSet = CharSet.Auto)]
            public static extern double ChannelBytes2Seconds(IntPtr handle, Int64 bytes);
            /// <summary>
            /// The handle parameter is an Int32, so callers cast their IntPtr stream handle before
            /// registering a sync.
            /// </summary>
            [DllImport(BassDllName, EntryPoint = "BASS_ChannelSetSync", CharSet = CharSet.Auto)]
            public static extern void BASS_ChannelSetSync(Int32 handle, BASSSync type, Int64 param, SYNCPROC proc, IntPtr user);
            [DllImport(BassDllName, EntryPoint = "BASS_ChannelPlay", CharSet = CharSet.Auto)]
            public static extern bool PlayChannel(IntPtr handle, bool restart);
            [DllImport(BassDllName, EntryPoint = "BASS_ChannelStop", CharSet = CharSet.Auto)]
            public static extern bool StopChannel(IntPtr handle);
            [DllImport(BassDllName, EntryPoint = "BASS_ChannelSetAttribute", CharSet = CharSet.Auto)]
            public static extern bool SetChannelAttribute(IntPtr handle, BASSAttribute attrib, Single value);
            [DllImport(BassDllName, EntryPoint = "BASS_ChannelIsActive", CharSet = CharSet.Auto)]
            public static extern BassChannelState GetChannelState(IntPtr handle);
            [DllImport(BassDllName, EntryPoint = "BASS_ChannelGetData")]
            public static extern int ChannelGetData(IntPtr handle, [In, Out] float[] buffer, int Length);
            [DllImport(BassDllName, EntryPoint = "BASS_PluginLoad", CharSet = CharSet.Unicode)]
            public static extern IntPtr PluginLoad(String filename, UInt32 flags);
            [DllImport(BassDllName, EntryPoint = "BASS_PluginFree", CharSet = CharSet.Unicode)]
            public static extern bool PluginFree(IntPtr plugin);
            [DllImport(BassDllName, EntryPoint = "BASS_ErrorGetCode")]
            public static extern int ErrorGetCode();

            /// <summary>
            /// Sync kinds for BASS_ChannelSetSync; the player registers only BASS_SYNC_END, which
            /// fires when a channel reaches its end.
            /// </summary>
            public enum BASSSync : int
            {
                BASS_SYNC_ONETIME = unchecked((int)0x80000000),
                BASS_SYNC_POS = 0,
                BASS_SYNC_MUSICINST = 1,
                BASS_SYNC_END = 2,
                BASS_SYNC_MUSICFX = 3,
                BASS_SYNC_META = 4,
                BASS_SYNC_SLIDE = 5,
                BASS_SYNC_STALL = 6,
                BASS_SYNC_DOWNLOAD = 7,
                BASS_SYNC_FREE = 8,
                BASS_SYNC_MUSICPOS = 10,
                BASS_SYNC_SETPOS = 11,
                BASS_SYNC_OGG_CHANGE = 12,
                BASS_WINAMP_SYNC_BITRATE = 100,
                BASS_SYNC_CD_ERROR = 1000,
                BASS_SYNC_CD_SPEED = 1002,
                BASS_SYNC_MIDI_MARKER = 0x10000,
                BASS_SYNC_MIDI_CUE = 0x10001,
                BASS_SYNC_MIDI_LYRIC = 0x10002,
                BASS_SYNC_MIDI_TEXT = 0x10003,
                BASS_SYNC_MIDI_EVENT = 0x10004,
                BASS_SYNC_MIDI_TICK = 0x10005,
                BASS_SYNC_MIDI_TIMESIG = 0x10006,
                BASS_SYNC_MIDI_KEYSIG = 0x10007,
                BASS_SYNC_WMA_CHANGE = 0x10100,
                BASS_SYNC_WMA_META = 0x10101,
                BASS_SYNC_MIXER_ENVELOPE = 0x10200,
                BASS_SYNC_MIXTIME = 0x40000000
            }

            /// <summary>
            /// Sequential layout keeps the fields in native order so the struct can be filled by
            /// the library; Filename arrives as an ANSI string pointer.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public struct ChannelInfo
            {
                public Int32 Frequency;
                public Int32 Channels;
                public BassOptions Options;
                public BassChannelType ChannelType;
                public Int32 OriginalResolution;
                public IntPtr Plugin;
                public IntPtr Sample;
                [MarshalAs(UnmanagedType.LPStr)]
                public String Filename;
            }

            /// <summary>
            /// Filled by GetDeviceInfo; Devices reads only Name from it.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public struct DeviceInfo
            {
                [MarshalAs(UnmanagedType.LPStr)]
                public String Name;
                [MarshalAs(UnmanagedType.LPStr)]
                public String Device;
                public DeviceStates States;
            }

            /// <summary>
            /// Bit flags, so one device can be Enabled, Default and Initialized at once.
            /// </summary>
            [Flags]
            public enum DeviceStates : uint
            {
                None = 0,
                Enabled = 0x00000001,
                Default = 0x00000002,
                Initialized = 0x00000004
            }
        }

        /// <summary>
        /// Read-only copy of a ChannelInfo; the constructor copies each field except Options,
        /// Plugin and Sample.
        /// </summary>
        private class BassChannelInfo
        {
            public Int32 Frequency { get; private set; }
            public Int32 Channels { get; private set; }
            public BassChannelType ChannelType { get; private set; }
            public Int32 OriginalResolution { get; private set; }
            public String Filename { get; private set; }

            public BassChannelInfo(BassWrapper.ChannelInfo info)
            {
                Frequency = info.Frequency;
                Channels = info.Channels;
                ChannelType = info.ChannelType;
                OriginalResolution = info.OriginalResolution;
                Filename = info.Filename;
            }
        }

        /// <summary>
        /// Signature of the native sync callback; instances are kept in fields so the garbage
        /// collector does not reclaim them while the library still holds the callback pointer.
        /// </summary>
        public delegate void SYNCPROC(int handle, int channel, int data, IntPtr user);
        #region Константы
        /// <summary>
        /// Passed to PluginLoad together with a filename that PluginLoad marshals as Unicode.
        /// </summary>
        private const UInt32 BASS_UNICODE = 0x80000000;
        #endregion

        #region Перечисления
        [Flags]
        private enum BASSInit : int
        {
            BASS_DEVICE_DEFAULT = 0,
            BASS_DEVICE_8BITS = 1, // использовать 8 битное разрешение, иначе 16 бит
            BASS_DEVICE_MONO = 2, // использовать моно, иначе стерео
            BASS_DEVICE_3D = 4, // включить 3D функционал
            BASS_DEVICE_LATENCY = 0x100, // вычислить интенсивность звуковых каналов (BASS_INFO.intIntensity)
            BASS_DEVICE_CPSPEAKERS = 0x400, // обнаружить динамики используя панель управления 
            BASS_DEVICE_SPEAKERS = 0x800, // принудительное включение соответствия динамиков
            BASS_DEVICE_NOSPEAKER = 0x1000 // игнорировать информацию о динамиках устройства
        }

        /// <summary>
        /// Only the channel volume attribute is declared; Play's documentation gives its range as 0
        /// to 1.
        /// </summary>
        private enum BASSAttribute : uint
        {
            BASS_ATTRIB_VOL = 2,
        }

        /// <summary>
        /// Values returned by BASS_ChannelIsActive; IsPlaying and IsPlayingResource compare only
        /// with Playing, so Stalled and Paused both count as not playing.
        /// </summary>
        private enum BassChannelState : uint
        {
            Stopped = 0,
            Playing = 1,
            Stalled = 2,
            Paused = 3
        }

        /// <summary>
        /// Channel type codes; the WAV entries are combined, e.g. StreamWavPcm is 0x00040000 |
        /// 0x00010001 = 0x00050001.
        /// </summary>
        private enum BassChannelType : uint
        {
            SAMPLE = 1,
            RECORD = 2,
            Stream = 0x00010000, // non-standard stream
            StreamOgg = 0x00010002,
            StreamMP1 = 0x00010003, // same as BASS_STREAM_MP3.
            StreamMP2 = 0x00010004, // same as BASS_STREAM_MP3.
            StreamMP3 = 0x00010005,
            StreamAiff = 0x00010006,
            StreamCA = 0x00010007, // CoreAudio codecs.
            StreamWav = 0x00040000, // WAVE flag, Instead of.
            StreamWavPcm = StreamWav | 0x00010001,
            StreamWavFloat = StreamWav | 0x00010003,
            MusicMod = 0x00020000, // MOD music (.mod, .mtm, .s3m, .xm, .it)
            MusicMtm = 0x00020001, // MOD music (.mod, .mtm, .s3m, .xm, .it)
            MusicS3M = 0x00020002, // MOD music (.mod, .mtm, .s3m, .xm, .it)
            MusicXM = 0x00020003, // MOD music (.mod, .mtm, .s3m, .xm, .it)
            MusicIT = 0x00020004, // MOD music (.mod, .mtm, .s3m, .xm, .it)
            MusicMO3 = 0x00000100 // MO3 flag, Instead of. Use with the above formats (the flag works for all plugin formats).
        }

        /// <summary>
        /// Same bit values as BASSInit under other names; Init takes this type, and the constructor
        /// passes ControlPanelSpeakers (1024).
        /// </summary>
        [Flags]
        private enum BassDeviceSetups : uint
        {
            None = 0,
            Resolution8Bits = 1,
            Mono = 2,
            Enable3D = 4,
            CalculateLatency = 256,
            ControlPanelSpeakers = 1024,
            ForceSpeakers = 2048,
            IgnoreSpeakerArrangement = 4096,
        }
        #endregion

        #region Поля класса
        /// <summary>
        /// stream carries the song, and resourceStream carries a short embedded sound. Each has its
        /// own stop method, so both can sound at once.
        /// </summary>
        private IntPtr stream, resourceStream;
        /// <summary>
        /// Kept as fields rather than created per call so the delegates stay alive for as long as
        /// the native library may invoke them.
        /// </summary>
        private SYNCPROC SyncPlay, SyncSimplyPlay;
        /// <summary>
        /// Supplies the device number for Init and the AudioOutput value cast to BassOptions for
        /// every stream created with the default output.
        /// </summary>
        private ClientSettings settings;

        /// <summary>
        /// Holds the pin for the bytes behind resourceStream, or default when no resource sound is
        /// open.
        /// </summary>
        private global::System.Runtime.InteropServices.GCHandle _hGCFile;

        /// <summary>
        /// Handle of the AAC plugin, or zero when loading failed; Free releases it only when it is
        /// non-zero.
        /// </summary>
        private IntPtr pluginPtr;
        #endregion

        #region События класса
        /// <summary>
        /// Raised only by EndSyncPlay, so a song started with SimplyPlay ends without it.
        /// </summary>
        public event Action SongFinished;
        #endregion

        #region Кинетическое состояние
        /// <summary>
        /// Private so the only way to get a player is Instance, which keeps one initialized library
        /// per process.
        /// </summary>
        private BassPlayer()
        {
            settings = new ClientSettings();

            // Opens the configured device at 44100 Hz; on failure the constructor throws, so
            // Instance never stores a half-built player and the next access tries again.
            if (!BassWrapper.Init(settings.DeviceID, 44100, BassDeviceSetups.ControlPanelSpeakers, IntPtr.Zero, IntPtr.Zero))
            {
                int errorCode = BassWrapper.ErrorGetCode();
                throw new BassPlayerException("Ошибка инициализации bass.dll, код ошибки: " + errorCode);
            }

            // A missing or failing AAC plugin is only logged, and the player still initializes and
            // plays the formats the core library handles.
            try
            {
                pluginPtr = BassWrapper.PluginLoad("bass_aac.dll", BASS_UNICODE);
                if (pluginPtr == IntPtr.Zero)
                {
                    int errorCode = BassWrapper.ErrorGetCode();
                    Logs.AddToProgrammerLog("Не удалось подключить плагин bass_aac.dll, код ошибки: " + errorCode);
                }
            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog(e);
            }

            stream = IntPtr.Zero;
            // Both callbacks are built once here and reused for every song, since Play and
            // SimplyPlay register them on each new stream.
            SyncPlay = new SYNCPROC(EndSyncPlay);
            SyncSimplyPlay = new SYNCPROC(EndSyncSimplyPlay);
        }
        #endregion

        #region Свойства класса
        private static BassPlayer instance;
        /// <summary>
        /// Creates the player on first access and returns the same object afterwards.
        /// </summary>
        public static BassPlayer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BassPlayer();
                }
                return instance;
            }
        }
        #endregion

        #region Методы класса
        /// <summary>
        /// Runs Stop, StopResource and Free in that order, so both stream handles are freed before
        /// the library itself; nothing happens when no player was ever created.
        /// </summary>
        public static void Release()
        {
            if (instance != null)
            {
                instance.Stop();
                instance.StopResource();
                instance.Free();
            }
        }

        /// <summary>
        /// Measures a file without playing it by opening a short-lived stream in a local variable
        /// that shadows the field, so the current song is untouched.
        /// </summary>
        public TimeSpan GetDuration(string filePath)
        {
            IntPtr stream = IntPtr.Zero;
            try
            {
                stream = BassWrapper.CreateStreamFromFile(false, filePath, 0, 0, BassOptions.BASS_SPEAKER_FRONT);

                // A file the library cannot open yields zero rather than an exception.
                if (stream == IntPtr.Zero)
                {
                    return TimeSpan.Zero;
                }

                // Length is taken in bytes with mode 0 and converted to seconds by the library,
                // e.g. a stream whose byte length maps to 185.5 seconds gives TimeSpan 00:03:05.5.
                Int64 length = BassWrapper.ChannelGetLength(stream, 0);
                Double duration = BassWrapper.ChannelBytes2Seconds(stream, length);
                return TimeSpan.FromSeconds(duration);
            }
            catch { } // вообще некритическая ошибка, таким образом не смогла обнаружить битых файлов
            finally
            {
                try
                {
                    if (stream != IntPtr.Zero)
                    {
                        BassWrapper.BASS_StreamFree(stream);
                    }
                }
                catch { } // вообще некритическая ошибка 
                finally
                {
                    stream = IntPtr.Zero;
                }                
            }

            return TimeSpan.Zero;
        }
        /// <summary> Метод воспроизведения mp3 файла. </summary>
        /// <param name="filePath"> Путь к файлу. </param>
        /// <param name="volume">Значение громкости. Находится в диапазоне от 0 до 1.</param>
        public void Play(string filePath, float volume, out TimeSpan fileDuration)
        {
            Stop();
            // Assigned before any call that can throw, as an out parameter must be, so a failure
            // leaves the caller with zero.
            fileDuration = TimeSpan.Zero;

            var flags = (BassOptions)settings.AudioOutput;

            stream = BassWrapper.CreateStreamFromFile(false, filePath, 0, 0, flags);

            // If any later step throws, the handle stays in stream, so the next Stop or Play still
            // frees it.
            if (stream == IntPtr.Zero)
            {
                int errorCode = BassWrapper.ErrorGetCode();
                throw new BassPlayerException("Ошибка при создании потока, код ошибки: " + errorCode);
            }

            // When the song ends the library calls SyncPlay, which frees the stream and raises
            // SongFinished.
            BassWrapper.BASS_ChannelSetSync((int)stream, BassWrapper.BASSSync.BASS_SYNC_END, 0, SyncPlay, IntPtr.Zero);

            if (!BassWrapper.SetChannelAttribute(stream, BASSAttribute.BASS_ATTRIB_VOL, volume))
            {
                int errorCode = BassWrapper.ErrorGetCode();
                throw new BassPlayerException("Не удалось установить громкость, код ошибки: " + errorCode);
            }

            // The duration is read from the newly created stream before playback starts, in the
            // same way as GetDuration.
            Int64 length = BassWrapper.ChannelGetLength(stream, 0);
            Double duration = BassWrapper.ChannelBytes2Seconds(stream, length);
            fileDuration = TimeSpan.FromSeconds(duration);

            if (!BassWrapper.PlayChannel(stream, false))
            {
                int errorCode = BassWrapper.ErrorGetCode();
                throw new BassPlayerException("Не удалось воспроизвести поток, код ошибки: " + errorCode);
            }
        }

        /// <summary>
        /// Does nothing while a resource sound is still playing, so repeated requests do not cut
        /// off a sound that is already running.
        /// </summary>
        public void PlayFromResource(Uri uri, float volume = 1f)
        {
            if (IsPlayingResource())
            {
                return;
            }

            var flags = (BassOptions)settings.AudioOutput;

            PlayFromResource(uri, flags, volume);
        }

        /// <summary>
        /// Reads the whole resource into memory and plays it from there; unlike the other overload
        /// this one always replaces a running resource sound.
        /// </summary>
        public void PlayFromResource(Uri uri, BassOptions audioOutput, float volume = 1f)
        {
            StreamResourceInfo info = Application.GetResourceStream(uri);

            Stream str = null;
            byte[] data = null;
            
            try
            {
                str = info.Stream;
                // The resource length is cast to int, so the buffer is sized from the stream's
                // reported Length and filled with one Read call.
                Int32 length = (int)str.Length;
                data = new byte[length];
                str.Read(data, 0, length);
            }
            finally
            {
                if (str != null)
                {
                    str.Close();
                }
            }

            // Stops the previous resource sound here, after the new bytes are loaded, so its
            // stream and pin are released before _hGCFile is overwritten.
            StopResource();

            // The resource bytes are pinned because the stream is created over this memory with
            // mem = true and reads from it while playing. The pin must outlive resourceStream and
            // is released only in StopResource, after the stream is freed.
            _hGCFile = GCHandle.Alloc(data, GCHandleType.Pinned);
            resourceStream = BassWrapper.CreateStreamFromFile(true, _hGCFile.AddrOfPinnedObject(), 0, data.Length, audioOutput);

            if (resourceStream == IntPtr.Zero)
            {
                int errorCode = BassWrapper.ErrorGetCode();
                throw new BassPlayerException("Ошибка при создании потока, код ошибки: " + errorCode);
            }

            // The result of this volume call is not checked, so playback goes ahead even if the
            // volume could not be set.
            BassWrapper.SetChannelAttribute(resourceStream, BASSAttribute.BASS_ATTRIB_VOL, volume);

            if (!BassWrapper.PlayChannel(resourceStream, false))
            {
                int errorCode = BassWrapper.ErrorGetCode();
                throw new BassPlayerException("Не удалось воспроизвести поток, код ошибки: " + errorCode);
            }
        }

        /// <summary>
        /// The nested finally blocks reset resourceStream and release the pin even when stopping or
        /// freeing throws. The exception still reaches the caller after that cleanup.
        /// </summary>
        public void StopResource()
        {
            // Does nothing when no resource stream is open, so calling it twice is harmless.
            if (resourceStream != IntPtr.Zero)
            {
                try
                {
                    if (!BassWrapper.StopChannel(resourceStream))
                    {
                        int errorCode = BassWrapper.ErrorGetCode();
                        throw new BassPlayerException("Не удалось остановить воспроизведение потока, код ошибки: " + errorCode);
                    }
                }
                finally
                {
                    try
                    {
                        if (!BassWrapper.BASS_StreamFree(resourceStream))
                        {
                            int errorCode = BassWrapper.ErrorGetCode();
                            throw new BassPlayerException("Не удалось освободить поток, код ошибки: " + errorCode);
                        }
                    }
                    finally
                    {
                        resourceStream = IntPtr.Zero;
                        // Comparing with default skips Free when no pin was ever taken.
                        if (_hGCFile != default(GCHandle))
                        {
                            try
                            {
                                _hGCFile.Free();
                            }
                            catch { }  // если поток существует , то ошибки быть не должно
                            finally
                            {
                                _hGCFile = default(GCHandle);
                            }
                        }
                    }
                }
            }
        }

        /// <summary> Метод остановки воспроизведения потока.</summary>
        public void Stop()
        {
            if (stream != IntPtr.Zero)
            {
                try
                {
                    if (!BassWrapper.StopChannel(stream))
                    {
                        int errorCode = BassWrapper.ErrorGetCode();
                        throw new BassPlayerException("Не удалось остановить воспроизведение потока, код ошибки: " + errorCode);
                    }
                }
                finally
                {
                    try
                    {
                        if (!BassWrapper.BASS_StreamFree(stream))
                        {
                            int errorCode = BassWrapper.ErrorGetCode();
                            throw new BassPlayerException("Не удалось освободить поток, код ошибки: " + errorCode);
                        }
                    }
                    finally
                    {
                        stream = IntPtr.Zero;
                    }
                }
            }
        }
        /// <summary> SimplyPlay здесь газируется спецефический потока </summary>
        /// <param name="fileName"> Путь к файлу. </param>
        public void SimplyPlay(string fileName)
        {
            Stop();

            var flags = (BassOptions)settings.AudioOutput;

            stream = BassWrapper.CreateStreamFromFile(false, fileName, 0, 0, flags);

            if (stream == IntPtr.Zero)
            {
                int errorCode = BassWrapper.ErrorGetCode();
                throw new BassPlayerException("Ошибка при создании потока, код ошибки: " + errorCode);
            }

            // The end callback here only frees the stream, which keeps the song-finished logic of
            // Play out of this path.
            BassWrapper.BASS_ChannelSetSync((int)stream, BassWrapper.BASSSync.BASS_SYNC_END, 0, SyncSimplyPlay, IntPtr.Zero);

            if (!BassWrapper.SetChannelAttribute(stream, BASSAttribute.BASS_ATTRIB_VOL, 0.9f))
            {
                int errorCode = BassWrapper.ErrorGetCode();
                throw new BassPlayerException("Не удалось установить громкость, код ошибки: " + errorCode);
            }

            if (!BassWrapper.PlayChannel(stream, false))
            {
                int errorCode = BassWrapper.ErrorGetCode();
                throw new BassPlayerException("Не удалось воспроизвести поток, код ошибки: " + errorCode);
            }
        }

        /// <summary> Метод установки громкости. </summary>
        public void SetVolume(Single value)
        {
            if (stream != IntPtr.Zero)
            {
                if (!BassWrapper.SetChannelAttribute(stream, BASSAttribute.BASS_ATTRIB_VOL, value))
                {
                    int errorCode = BassWrapper.ErrorGetCode();
                    throw new BassPlayerException("Не удалось установить громкость. Код ошибки: " + errorCode);
                }
            }
        }

        /// <summary>
        /// Probes device numbers 1 to 9 and stops at the first one the library rejects, so with two
        /// devices the result is {1: name, 2: name}; number 0 is never queried.
        /// </summary>
        public static Dictionary<int, string> Devices()
        {
            var result = new Dictionary<int, string>();

            for (int i = 1; i < 10; i++)
            {
                BassWrapper.DeviceInfo info = default(BassWrapper.DeviceInfo);
                Boolean getDeviceState = BassWrapper.GetDeviceInfo(i, out info);

                if (!getDeviceState)
                {
                    break;
                }

                result.Add(i, info.Name);
            }
            return result;
        }

        /// <summary>
        /// Both checks ask the library for the state of whatever handle the field holds, including
        /// zero when nothing is open.
        /// </summary>
        public bool IsPlayingResource() => BassWrapper.GetChannelState(resourceStream) == BassChannelState.Playing;
        public bool IsPlaying() => BassWrapper.GetChannelState(stream) == BassChannelState.Playing;

        /// <summary>
        /// Releases the plugin first and only logs a failure there, then frees the library and
        /// throws if that fails; streams should already be freed by this point, as Release
        /// arranges.
        /// </summary>
        public void Free()
        {
            if (pluginPtr != IntPtr.Zero)
            {
                if (!BassWrapper.PluginFree(pluginPtr))
                {
                    int errorCode = BassWrapper.ErrorGetCode();
                    Logs.AddToProgrammerLog("Не удалось освободить ресурсы плагинов. Код ошибки: " + errorCode);
                }
            }

            if (!BassWrapper.BASS_Free())
            {
                int errorCode = BassWrapper.ErrorGetCode();
                throw new BassPlayerException("Не удалось освободить ресурсы. Код ошибки: " + errorCode);
            }
        }

        /// <summary>
        /// Returns the playback position of the song in seconds, read in bytes with mode 0 and
        /// converted by the library, or 0 when no song is open.
        /// </summary>
        public Double Position()
        {
            if (stream == IntPtr.Zero)
            {
                return 0;
            }

            Int64 ps = BassWrapper.ChannelGetPosition(stream, 0);
            return BassWrapper.ChannelBytes2Seconds(stream, ps);
        }

        /// <summary> Метод получения приближенных уровней громкости каждой осевой линии.</summary>
        /// <param name="buffer"> Результирующий массив. </param>
        public void GetData(float[] buffer)
        {
            if (stream == IntPtr.Zero)
            {
                return;
            }
            BassWrapper.ChannelGetData(stream, buffer, unchecked((int)0x80000001));
        }

        /// <summary>
        /// Called by the library at the end of a Play stream; Stop runs first so the handle is
        /// freed and zeroed before subscribers react, for example by starting the next song.
        /// </summary>
        private void EndSyncPlay(int handle, int channel, int data, IntPtr user)
        {
            Stop();
            if (SongFinished != null)
            {
                SongFinished();
            }
        }
        /// <summary>
        /// End callback for SimplyPlay streams; it frees the stream so IsPlaying and Position
        /// report no song afterwards.
        /// </summary>
        private void EndSyncSimplyPlay(int handle, int channel, int data, IntPtr user)
        {
            Stop();
        }
        #endregion
    }
}
