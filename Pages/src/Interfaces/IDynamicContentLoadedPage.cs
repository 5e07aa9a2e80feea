using System;

namespace Pages
{
    /// <summary>Страница с загружаемым содержимым: содержимое не найдено</summary>
    public interface IDynamicContentLoadedPage
    {
        event Action<string> onContentNoFound;
    }
}
