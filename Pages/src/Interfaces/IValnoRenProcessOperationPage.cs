namespace Pages
{
    /// <summary>Страница выполнения операции кошелька</summary>
    public interface IValnoRenProcessOperationPage
    {
        void SetTitle(string title);
        void SetProccessOperationResult(bool result, string message);
    }
}
