using pelranix;

namespace Pages
{
    /// <summary>Страница проверки номера валидатором</summary>
    public interface IValidatePage
    {
        void SetNumber(string number);
        void SetProvider(MenuItem provider);
        void SetResultValidation(string message, bool isWait);
    }
}
