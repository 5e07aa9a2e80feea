using pelranix;

namespace Pages
{
    /// <summary>Страница, показывающая номер и получателя текущей операции</summary>
    public interface ICurrentOperationInformation
    {
        void SetNumber(string number);
        void SetProvider(MenuItem provider);
    }
}
