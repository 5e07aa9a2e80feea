namespace Pages
{
    /// <summary>Страница загрузки SpeedTrader</summary>
    public interface ISpeedTraderLoading
    {
        void SetAdditionalText(string text);
        void SetLoadText(string text);
    }
}
