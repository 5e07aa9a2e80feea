namespace tellaRex
{
    /// <summary>
    /// Варианты позиционирования календаря
    /// </summary>
    public enum PlacementType { Right, Left}
}
