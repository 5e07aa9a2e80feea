/*
 * Main menu of the ZK skin with two groups. The left group opens the telecom screen, and the right
 * group stores menu item 2 as Application.LastItem before opening the ZK page list. Handle returns
 * to the instance from ZK_MainFactory. The number-entry slot is resolved from LastItem by
 * ZK_EnterNumberFactory, and the other base slots throw.
 */
using System;

using UI;
using pelranix;

using Pages;
using Pages.Regional.RegionalSber;

namespace Integrator
{
    public class ZK_Main : BaseMainPageType<ZKMain>
    {
        public ZK_Main(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, false);
        }

        public override void Inicialize()
        {
            base.Inicialize();
            IIndexPage iPage = Page;
            if (null != iPage)
            {
                iPage.onControlButtonClick += new Action<ControlButton>(iPage_onControlButtonClick);
                // The support phone is set only when the key exists and has a non-empty value.
                if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone") && !string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
                    iPage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
            }
        }

        /// <summary>
        /// Empty override, so the ZK main page plays no sound here.
        /// </summary>
        protected override void PlaySoundOnMain()
        {
        }

        void iPage_onControlButtonClick(ControlButton obj)
        {
            if (obj is DEControlButton_LeftGroup)
            {
                Application.CurrentPageType = new ZK_Telecom(Application);
            }
            if (obj is DEControlButton_RightGroup)
            {
                // The stored item is what the EnterNumber slot below passes to
                // ZK_EnterNumberFactory.
                Application.LastItem = Application.UIDataLayerManager.GetItemById(2L);
                Application.CurrentPageType = new ZK_Pages(Application);
            }
        }

        /// <summary>
        /// Requesting any of these unsupported slots throws InvalidOperationException. This
        /// includes NotEnable, which has no information page on this skin.
        /// </summary>
        protected override IBasePageType Pages { get { throw new InvalidOperationException("Такой страницы в ZK нет!"); } }
        protected override IBasePageType EnterNumber { get { return ZK_EnterNumberFactory.getPage(Application.LastItem, Application); } }
        protected override IBasePageType NotEnable(string label) { throw new InvalidOperationException("Такой страницы в ZK нет!"); }
        /// <summary>
        /// Navigation buttons are ignored on this main page.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {

        }
        protected override IBasePageType MobileEnterNumber { get { throw new InvalidOperationException("Такой страницы в ZK нет!"); } }
        protected override IBasePageType Pages2 { get { throw new InvalidOperationException("Такой страницы в ZK нет!"); } }
        protected override IBasePageType Validate { get { throw new InvalidOperationException("Такой страницы в ZK нет!"); } }
    }
}
