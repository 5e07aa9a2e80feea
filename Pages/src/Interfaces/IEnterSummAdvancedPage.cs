namespace Pages
{
    /// <summary>Страница суммы, умеющая скрывать комиссию</summary>
    public interface IEnterSummAdvancedPage
    {
        bool ShowCommissionOnPage { get; set; }
    }
}
