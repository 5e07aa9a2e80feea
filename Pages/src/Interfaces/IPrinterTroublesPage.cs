namespace Pages
{
    /// <summary>Страница, предупреждающая о неисправном принтере</summary>
    public interface IPrinterTroublesPage
    {
        void SetPrinterTroubles();
    }
}
