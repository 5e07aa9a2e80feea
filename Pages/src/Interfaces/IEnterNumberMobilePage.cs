using pelranix;

namespace Pages
{
    /// <summary>Страница мобильного номера с распознаванием оператора</summary>
    public interface IEnterNumberMobilePage : IEnterNumberPage
    {
        void SetNumberInformation(ProviderItem provider);
        void SetResultRecognize(bool result);
        void SetChangeNumberInfo(bool changed);
    }
}
