namespace calteLix
{
    /// <summary>
    /// The type of display of the calendar
    /// </summary>
    public enum DisplayType
    {
        /// <summary>
        /// Values are explicit, so conversions to and from int stay stable.
        /// </summary>
        Month = 0,
        Year = 1,
        Decade = 2
    }
}
