namespace Pages
{
    /// <summary>Страница выдачи денег</summary>
    public interface IDispensePage
    {
        void SetInfo(string info);
        void SetWarning(string warning);
        void SetBalance(decimal balance);
        decimal Amount { get; }
    }
}
