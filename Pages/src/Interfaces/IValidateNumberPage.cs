using pelranix;

namespace Pages
{
    /// <summary>Страница подтверждения номера</summary>
    public interface IValidateNumberPage
    {
        void SetNumber(string number);
        void SetProvider(MenuItem provider);
    }
}
