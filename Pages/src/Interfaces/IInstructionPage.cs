using pelranix;

namespace Pages
{
    /// <summary>Страница инструкции по получателю</summary>
    public interface IInstructionPage
    {
        void SetProvider(ProviderItem provider);
    }
}
