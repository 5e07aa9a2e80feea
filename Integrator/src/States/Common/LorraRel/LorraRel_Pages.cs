/*
 * Shows the providers of the LorraRel group stored on the application and routes the chosen
 * provider onward. Inicialize fills the page from ProvidersManager for LastLorraRelGroup, so the
 * group must be set before this page is initialized. With no group, the list is left as the page
 * built it. Choosing a provider always clears the stored group. An enabled provider is then stored
 * and the multi-form opens; a disabled one is cleared and the user returns home.
 */
using System;
using pelranix.LorraRel;
using Pages.CommonPages.LorraRel;

namespace Integrator.States.Common.LorraRel
{
    /// <summary>
    /// Provider list for the group stored in LastLorraRelGroup.
    /// </summary>
    public class LorraRel_Pages : BasePageType<Pages.CommonPages.LorraRel.Pages>, IAutoRefresh
    {
        public LorraRel_Pages(App app)
            : base(app)
        {
            Page = new Pages.CommonPages.LorraRel.Pages();
            Page.onMenuButtonClick += new Action(Page_onMenuButtonClick);
            Page.onSelectProvider += new Action<Provider>(Page_onSelectProvider);
        }

        private void Page_onMenuButtonClick()
        {
            Handle();
        }

        private void Page_onSelectProvider(Provider prov)
        {
            // An enabled provider is stored for LorraRel_MultiForm to read. Both branches clear
            // the group, so a later instance of this page would show no group's providers until a
            // group is set again.
            if (prov.IsEnable)
            {
                Application.LastLorraRelProvider = prov;
                Application.LastLorraRelGroup = null;
                Application.CurrentPageType = new LorraRel_MultiForm(Application);
            }
            else
            {
                Application.LastLorraRelProvider = null;
                Application.LastLorraRelGroup = null;
                Application.CurrentPageType = new LorraRel_Home(Application);
            }
        }

        public override void Inicialize()
        {
            // The sound plays even when no group is set.
            PlaySound("Pages.wav");

            var p = Page;
            if (p != null && Application.LastLorraRelGroup != null)
            {
                var provs = ProvidersManager.Instance.GetByGroupId(Application.LastLorraRelGroup.GroupId);
                p.SetProviders(provs);
            }
        }

        public int TimeOnPage
        {
            get { return 90; }
        }

        public void Handle()
        {
            Application.CurrentPageType = new LorraRel_Home(Application);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
