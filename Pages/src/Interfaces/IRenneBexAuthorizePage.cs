namespace Pages
{
    /// <summary>Страница входа RenneBex</summary>
    public interface IRenneBexAuthorizePage
    {
    }
}
