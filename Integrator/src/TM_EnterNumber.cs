/*
 * Number-entry step of the TM theme: the timeout and the Menu or Back buttons return to the page
 * that TM_IndexFactory supplies, while Next moves on to a fresh sum-entry page.
 */
using ClientServer;
using Pages.TM;
using Integrator.States.TM.Factories;
using UI;

namespace Integrator
{
    /// <summary>
    /// Number entry for the TM theme. Next leads to sum entry, and Menu or Back leads to the index.
    /// </summary>
    public class TM_EnterNumber : BaseEnterNumberPageType<EnterNumber>
    {
        public TM_EnterNumber(App app) : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = TM_IndexFactory.GetInstance(Application,true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
                // Only Menu, Back and Next are handled here; other buttons do nothing, and the
                // base navigation handler is not called.
                if  (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = TM_IndexFactory.GetInstance(Application,true);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    var item = Application.LastItem;
                    // A new sum-entry page is built on every Next press.
                    Application.CurrentPageType = new TM_EnterSumm(Application);
                }
        }
    }
}
