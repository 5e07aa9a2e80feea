namespace Pages
{
    /// <summary>Страница подтверждения операции RenneBex</summary>
    public interface IRenneBexAcceptPage
    {
        void ShowResult(bool result, string message);
    }
}
