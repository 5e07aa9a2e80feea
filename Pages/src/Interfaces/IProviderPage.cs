using System;
using System.Collections.Generic;
using pelranix;

namespace Pages
{
    /// <summary>Страница списка получателей и групп</summary>
    public interface IProviderPage
    {
        void SetProviders(List<MenuItem> providers);
        void SetGroups(List<MenuItem> groups);
        event Action<MenuItem> onSelectItem;
    }
}
