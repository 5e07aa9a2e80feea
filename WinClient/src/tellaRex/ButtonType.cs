namespace tellaRex
{
    /// <summary>
    /// The back ground type of the calendar button
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// Image is zero, so it is the default when nothing is set.
        /// </summary>
        Image = 0,
        Brush = 1
    }
}
