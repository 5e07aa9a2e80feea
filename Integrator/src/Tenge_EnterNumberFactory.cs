/*
 * Chooses the number-entry page for a Tenge menu item by its keyboard type. Twelve visualization
 * IDs are first swapped for item 8142, fetched from the data layer, and that item's keyboard then
 * decides the page. Items that are not providers yield null, and unsupported keyboards yield an
 * information page.
 */
using System.Collections.Generic;
using Pages;
using Pages.Tenge;
using pelranix;
using ClientServer;

namespace Integrator
{
    public static class Tenge_EnterNumberFactory
    {
        static Dictionary<long, string> dpage = new Dictionary<long, string>
        {
            { 9001, "Pages.Tenge.KazachTelecom, Pages" },
            { 4205, "Pages.Tenge.AltynKZ, Pages" },
        };

        /// <summary>
        /// The result can be null when the item is not a ProviderItem, so callers get no page in
        /// that case.
        /// </summary>
        public static IBasePageType getPage(MenuItem item, App app)
        {
            ProviderItem pitem = item as ProviderItem;
            if (pitem == null)
                return null;

            // These visualization IDs are all redirected to item 8142. That item also replaces
            // app.LastItem, so later pages see the substitute rather than the original choice.
            if (pitem.VisualizationID == 7172 ||
                pitem.VisualizationID == 4130 ||
                pitem.VisualizationID == 4131 ||
                pitem.VisualizationID == 4132 ||
                pitem.VisualizationID == 8010 ||
                pitem.VisualizationID == 7171 ||
                pitem.VisualizationID == 4139 ||
                pitem.VisualizationID == 4133 ||
                pitem.VisualizationID == 4128 ||
                pitem.VisualizationID == 4129 ||
                pitem.VisualizationID == 4188 ||
                pitem.VisualizationID == 4156)
            {
                item = app.LastItem = app.UIDataLayerManager.GetItemById(8142);
                // The recast is needed because the keyboard checks below read pitem, not item.
                pitem = item as ProviderItem;
            }

            // Checked in order Mobile, Simple, kyzmet; any other keyboard gets the information
            // page.
            if (pitem.Keyboard == KeyBoardType.Mobile)
                return new Tenge_MobileEnterNumber(app);

            if (pitem.Keyboard == KeyBoardType.Simple)
            {
                return new Tenge_EnterNumber(app);
            }

			if (pitem.Keyboard == KeyBoardType.kyzmet)
			{
				return new Tenge_AdvancedEnterNumber(app);
			}

            return new Tenge_InformationPage(app, "Извините! Данная категория провайдеров на этой теме не поддерживается!");
        }
    }
}
