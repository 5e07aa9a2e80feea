using System;


namespace MusicTerminal
{
    /// <summary>
    /// Параметры запуска потока
    /// </summary>
    [FlagsAttribute]
    public enum BassOptions : uint
    {
        BASS_SPEAKER_FRONT = 0x1000000,  // front speakers
        BASS_SPEAKER_REAR = 0x2000000,  // rear/side speakers
        BASS_SPEAKER_CENLFE = 0x3000000,  // center & LFE speakers (5.1)
        /// <summary>
        /// Center and the other single speakers combine the CENLFE pair with the LEFT modifier or
        /// 0x20000000, so test them as whole values, not single bits.
        /// </summary>
        BASS_SPEAKER_CENTER = 0x13000000,  // center speaker
        BASS_SPEAKER_FRONTLEFT = 0x11000000,  // front left speaker
        BASS_SPEAKER_FRONTRIGHT = 0x21000000,  // front right speaker
        BASS_SPEAKER_LEFT = 0x10000000,  // modifier: left
        BASS_SPEAKER_LFE = 0x23000000,  // LFE speaker (5.1)
        /// <summary>
        /// Pair values sit in the same bits as FRONT and REAR, so they overlap when combined.
        /// </summary>
        BASS_SPEAKER_PAIR10 = 0xa000000,  // speaker pair 1/0 (4.0)
        BASS_SPEAKER_PAIR11 = 0xb000000,  // speaker pair 1/1 (4.1)
    }
}
