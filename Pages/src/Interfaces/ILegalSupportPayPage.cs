namespace Pages
{
    /// <summary>Страница суммы с юридической поддержкой платежа</summary>
    public interface ILegalSupportPayPage
    {
        void SetLegalSupport();
    }
}
