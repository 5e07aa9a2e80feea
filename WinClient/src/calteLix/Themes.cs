namespace calteLix
{
    /// <summary>
    /// Provides values that indicate which theme should be used for the calendar
    /// </summary>
    public enum Themes
    {
        /// <summary>
        /// Explicit values keep stored or bound theme numbers stable if entries are reordered.
        /// </summary>
        OfficeBlack = 0,
        OfficeBlue = 1,
        OfficeSilver = 2,
        AeroNormal = 3,
        Classic = 4,
        LunaHomestead = 5,
        LunaNormal = 6,
        LunaMetallic = 7,
        Royale = 8,
        Zune = 9,
    }
}
