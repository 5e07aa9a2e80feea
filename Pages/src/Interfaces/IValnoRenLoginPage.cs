namespace Pages
{
    /// <summary>Страница входа в кошелек</summary>
    public interface IValnoRenLoginPage
    {
        string Password { get; }
    }
}
