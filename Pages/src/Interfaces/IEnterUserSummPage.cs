using pelranix;

namespace Pages
{
    /// <summary>Страница ввода суммы пользователем</summary>
    public interface IEnterUserSummPage
    {
        void SetProvider(MenuItem provider);
    }
}
