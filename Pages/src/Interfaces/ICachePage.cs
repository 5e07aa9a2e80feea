namespace Pages
{
    /// <summary>Страница, которая живет между посещениями; флаги отмечают уже выполненную подписку</summary>
    public interface ICachePage
    {
        bool ItsCache { get; set; }
        bool ItsCache2 { get; set; }
        bool ItsCache3 { get; set; }
    }
}
