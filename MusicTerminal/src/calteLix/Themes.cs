namespace calteLix
{
    /// <summary>
    /// Темы
    /// </summary>
    public enum Themes { OfficeBlack, OfficeBlue, OfficeSilver, AeroNormal, Classic, LunaHomestead, LunaNormal, LunaMetallic, Royale, Zune}
}
