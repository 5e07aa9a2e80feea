namespace Pages
{
    /// <summary>Страница с текстом о плате за пользование терминалом</summary>
    public interface IPaymentForTerminalPage
    {
        void SetPaymentForTerminalText();
    }
}
