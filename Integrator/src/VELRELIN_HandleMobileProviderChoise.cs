/*
 * Mobile provider choice for the VELRELIN theme, supplying BaseHandleMobileProviderChoise with the
 * VELRELIN pages it moves to. Each property returns a new page state on every access, and
 * NotEnable wraps a label in a VELRELIN information page.
 */
using System;
using pelranix;
using Logs = pelranix.Logs;
using Pages;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Mobile provider choice for the VELRELIN theme. The base class routes through these properties;
    /// the plain EnterNumber route is not supported here.
    /// </summary>
    public class VELRELIN_HandleMobileProviderChoise : BaseHandleMobileProviderChoise<Pages.VELRELIN.Pages>
    {
        public VELRELIN_HandleMobileProviderChoise(App app)
            : base(app)
        {
        }

        protected override IBasePageType Pages
        {
            get { return new VELRELIN_Pages(Application); }
        }

        protected override IBasePageType EnterNumber
        {
            get { throw new NotSupportedException(); }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new VELRELIN_MobileEnterNumber(Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            // The label is passed unchanged to VELRELIN_InformationPage.
            return new VELRELIN_InformationPage(Application, label);
        }

        public override void Handle()
        {
            // Timeout returns to the index page from VELRELIN_IndexFactory, while Menu below uses
            // VELRELIN_MainFactory instead.
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.VELRELINNavigationButton)
            {
                // Only Menu is handled in this method; other navigation buttons change no page
                // here.
                if (obj is UI.VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = VELRELIN_MainFactory.GetInstance(Application);
                }
            }
        }

        protected override IBasePageType Pages2
        {
            get { return new VELRELIN_Pages2(Application); }
        }

        protected override IBasePageType Validate
        {
            get { return new VELRELIN_Validate(Application); }
        }
    }
}
