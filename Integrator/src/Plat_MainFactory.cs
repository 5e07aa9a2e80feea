/*
 * Supplies Plat_Main pages, new on every call unless newObject is false, which reuses the cached
 * one once created.
 */
using System.Windows.Controls;
using UI;
using pelranix;
using UISlotControl;

namespace Integrator
{
    public static class Plat_MainFactory
    {
        private static Plat_Main Page { get; set; }

        public static Plat_Main GetInstance(App app, bool newObject = true)
        {
            if (Page == null || newObject) Page = new Plat_Main(app);

            return Page;
        }
    }
}
