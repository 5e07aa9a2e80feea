namespace UISlotControl
{
    /// <summary>
    /// Values are implicit 0 to 4, so reordering changes their numbers.
    /// </summary>
    public enum SlotsTypeEnum
    {
        //лимонники - "Strawberry" — 2700501,
        Strawberry,
        //Обезьяны - "Monkey" -  2700172,
        Monkey,
        //Призраки - LuckyHaunter 2700532,
        LuckyHaunter,
        //Лягушки - "GreenToad" - 2700501
        Toad,
        //Резиденты - Resident - 2700667
        Resident
    }
}
