using System;
using System.Collections.Generic;
using System.Windows.Controls;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.SollaTro
{
    /// <summary>
    /// Основа страниц SollaTro со списком групп и получателей: хранит то, что передало
    /// состояние, и сообщает о выборе пункта.
    /// </summary>
    public class NsiStatePage : Page, IProviderPage
    {
        public event Action<MenuItem> onSelectItem = delegate { };

        protected List<MenuItem> Providers { get; private set; }

        protected List<MenuItem> Groups { get; private set; }

        public virtual void SetProviders(List<MenuItem> providers)
        {
            Providers = providers;
        }

        public virtual void SetGroups(List<MenuItem> groups)
        {
            Groups = groups;
        }

        /// <summary>Вызывается страницей, когда пользователь выбрал пункт</summary>
        protected void SelectItem(MenuItem item)
        {
            onSelectItem(item);
        }
    }
}
