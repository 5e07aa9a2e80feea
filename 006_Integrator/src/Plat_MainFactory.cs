using System.Windows.Controls;
using UI;
using pelranix;
using UISlotControl;
using UISlotControl.Views.Games.SlotMachines.Slot9In5;
using UISlotControl.Views.GeneralElements.MoneyElements;
using UISlotControl.Views.Games.SlotMachines.MegaMillion;
using UISlotControl.Views.Control;
using UISlotControl.Views.Games.SlotMachines;
using UISlotControl.Views.Games;
using UISlotControl.Views;
using UISlotControl.Views.GeneralElements;
using Integrator.Pages;
using Integrator.Pages.Plat;

namespace Integrator
{
    public static class Plat_MainFactory
    {
        private static Plat_Main Page { get; set; }

        /// <summary>
        /// By default a fresh main page replaces the cached one; pass false to reuse it.
        /// </summary>
        public static Plat_Main GetIntstance(App app, bool newObject = true)
        {
            if (Page == null || newObject) Page = new Plat_Main(app);

            return Page;
        }
    }
}
