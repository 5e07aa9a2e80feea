/*
 * Mobile-number entry page for the ZK flow. Inicialize shows the support phone from the agent
 * details when the page can display it. Menu, Back and Handle return to the page from
 * ZK_MainFactory.GetInstance(Application, true), and Next always opens ZK_Validate without an
 * authorization step.
 */
using ClientServer;
using Pages;
using UI;
using Pages.ZahlKult;

namespace Integrator
{
    public class ZK_MobileEnterNumber : BaseEnterNumberPageType<ZKMobileKeyboard>
    {
        public ZK_MobileEnterNumber(App app) : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();

            var spvp = Page as ISupportVisualizePage;
            // The phone is set only when the page implements ISupportVisualizePage and the agent
            // details hold a non-empty "SupportPhone" entry; otherwise nothing is set.
            if (spvp != null && Application.AgentDetailsDictionary.ContainsKey("SupportPhone") && !string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
            {
                spvp.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
            }
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    var item = (pelranix.ProviderItem)Application.LastItem;
                    Application.CurrentPageType = new ZK_Validate(Application);
                }
            }
        }
    }
}
