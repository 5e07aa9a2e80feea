using pelranix;

namespace Pages
{
    /// <summary>Страница онлайн-проверки номера с суммой к оплате</summary>
    public interface ICheckNumberPricePage
    {
        void SetNumber(string number);
        void SetProvider(MenuItem provider);
        void SetResultAuthorization(bool result, string message, decimal maxValue, bool isCorrectAmount);
    }
}
