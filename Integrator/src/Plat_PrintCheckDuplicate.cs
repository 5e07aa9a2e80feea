/*
 * Duplicate-receipt printing page for the Plat theme. Handle and the Menu button both leave for
 * the page from Plat_MainFactory.GetInstance(Application, true), and every other navigation button
 * is ignored.
 */
using ClientServer;
using UI;
using Pages.Plat;
using System.Windows.Controls;
using System.Windows;

namespace Integrator
{
    public class Plat_PrintCheckDuplicate : BasePrintCheckDuplicatePageType<PrintCheckDuplicate>
    {
        public Plat_PrintCheckDuplicate(App app) : base(app)
        {
        }
 
        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }
        
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is PlatNavigationButton)
            {
                if (obj is PlatNavigationButton_Menu)
                {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                }
            }
        }
    }
}
