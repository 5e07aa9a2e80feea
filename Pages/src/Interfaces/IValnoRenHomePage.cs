namespace Pages
{
    /// <summary>Страница кошелька: баланс и номер владельца</summary>
    public interface IValnoRenHomePage
    {
        void SetWalletInfo(decimal balance, string phoneNumber);
    }
}
