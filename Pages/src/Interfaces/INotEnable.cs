namespace Pages
{
    /// <summary>Страница сообщения о недоступности</summary>
    public interface INotEnable
    {
        string TextOnNotEnablePage { get; set; }
    }
}
