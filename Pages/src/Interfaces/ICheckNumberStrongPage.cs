namespace Pages
{
    /// <summary>Страница проверки номера со строгой проверкой</summary>
    public interface ICheckNumberStrongPage
    {
        bool ItsStrongCheck { get; set; }
    }
}
