using System.Collections.Generic;
using Comissions;

namespace Pages
{
    /// <summary>Страница с описанием комиссии</summary>
    public interface ICommissionPage
    {
        void setCommissionString(string commission);
        void setCommissionTextDescriptions(IList<CommissionTextDescription> descriptions);
    }
}
