namespace Pages
{
    /// <summary>Страница онлайн-запроса фискального чека</summary>
    public interface IFiscalCheckOnlinePage
    {
        bool IsAccountShow { get; set; }
        void SetFiscalCheckRequestResult(bool result);
    }
}
