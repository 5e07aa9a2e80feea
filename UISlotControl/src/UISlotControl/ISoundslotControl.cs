namespace UISlotControl
{
    /// <summary>
    /// Интрефейс для запуска звука в слоте
    /// </summary>
    public interface ISoundSlotControl
    {
        /// <summary>
        /// Sound entry points a slot calls for a bet, a win and lines.
        /// </summary>
        void PlayBet();

        void PlayWin();

        void PlayLine(int lines);
    }
}
