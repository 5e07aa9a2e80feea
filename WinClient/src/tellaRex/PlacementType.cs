namespace tellaRex
{
    /// <summary>
    /// The placment type
    /// </summary>
    public enum PlacementType
    {
        /// <summary>
        /// Right is zero, so it is the default placement.
        /// </summary>
        Right = 0,
        Left = 1
    } 
}
