namespace Pages
{
    /// <summary>Страница предпросмотра фискального чека</summary>
    public interface IFiscalCheckPreviewPage
    {
        string AccountNumber { get; set; }
        int CurrentSumm { get; set; }
        int CurrentSummEPM { get; set; }
        void SetTimeOnPage(int seconds);
    }
}
