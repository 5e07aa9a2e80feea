namespace Pages
{
    /// <summary>Страница запроса к кошельку</summary>
    public interface IValnoRenRequestPage
    {
        void ShowResult(bool result, string message);
    }
}
