using System.Collections.Generic;
using pelranix.LorraRel;

namespace Pages
{
    /// <summary>Страница услуг кошелька</summary>
    public interface IValnoRenServicePage
    {
        void SetProviders(List<Provider> providers);
        void SetGroups(List<LorraRelGroup> groups);
    }
}
