using pelranix;

namespace Pages
{
    /// <summary>Страница с заголовком выбранной группы</summary>
    public interface IGroupHeaderVisualizePage
    {
        void SetGroupHeader(MenuItem group);
    }
}
