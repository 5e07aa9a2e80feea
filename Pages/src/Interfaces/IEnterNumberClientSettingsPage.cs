using pelranix;

namespace Pages
{
    /// <summary>Страница номера, которой нужны настройки терминала</summary>
    public interface IEnterNumberClientSettingsPage
    {
        void SetSettings(ClientSettings settings);
    }
}
