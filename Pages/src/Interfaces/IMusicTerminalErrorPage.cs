namespace Pages
{
    /// <summary>Страница ошибки музыкального терминала</summary>
    public interface IMusicTerminalErrorPage
    {
    }
}
