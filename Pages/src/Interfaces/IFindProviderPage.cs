using System;

namespace Pages
{
    /// <summary>Страница поиска получателя по строке</summary>
    public interface IFindProviderPage : IProviderPage
    {
        event Action<string> onFilterChanged;
    }
}
