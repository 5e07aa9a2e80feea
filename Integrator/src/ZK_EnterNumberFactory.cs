/*
 * Picks the number-entry page for a menu item: null for items that are not a ProviderItem, the
 * mobile entry page for providers with a mobile keyboard, and an information page saying the
 * category is unsupported for every other keyboard type.
 */
using System.Collections.Generic;
using Pages;
using pelranix;
using ClientServer;

namespace Integrator
{
    public static class ZK_EnterNumberFactory
    {
        static Dictionary<long, string> dpage = new Dictionary<long, string>
        { };

        public static IBasePageType getPage(MenuItem item, App app)
        {
            ProviderItem pitem = item as ProviderItem;
            if (pitem == null)
                return null;
            else
                if (pitem.Keyboard == KeyBoardType.Mobile)
                {
                    return new ZK_MobileEnterNumber(app);
                }

            var ret = new ZK_InformationPage(app, "Извините! Данная категория провайдеров на этой теме не поддерживается!");
            return ret;
        }
    }

}
