using pelranix;

namespace Pages
{
    /// <summary>Страница онлайн-проверки номера</summary>
    public interface ICheckNumberPage
    {
        void SetNumber(string number);
        void SetProvider(ProviderItem provider);
        void SetResultAuthorization(bool result, string message);
    }
}
