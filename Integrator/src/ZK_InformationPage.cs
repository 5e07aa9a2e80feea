/*
 * A message page of the ZK flow that shows a ZKNotEnable page; the label text is passed unchanged
 * to the base information page type.
 */
using System.Windows.Controls;
using UI;
using Pages.ZahlKult;

namespace Integrator
{
    /// <summary>
    /// Message page for the ZK flow; Menu, Back and timeout all return to the ZK main page.
    /// </summary>
    public class ZK_InformationPage : BaseInformationPageType<ZKNotEnable>
    {
        public ZK_InformationPage(App app, string label)
            : base(app, label)
        {
           
        }

        public override void Handle()
        {
            Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            // No ZK-specific setup is done beyond the base initialisation.
            base.Inicialize();
        }


         protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Only VELRELINNavigationButton subclasses are handled; any other button, including
            // Next, does nothing here.
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
                }

            }
        }


    }
}
