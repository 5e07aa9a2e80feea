namespace Pages
{
    /// <summary>Страница суммы лотереи: баланс игрока</summary>
    public interface IEnterSummLotteryPage
    {
        int CurrentSumm { get; set; }
    }
}
