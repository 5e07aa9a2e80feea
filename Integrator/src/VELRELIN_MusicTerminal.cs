/*
 * Music terminal screen for the VELRELIN theme: the base class handles money and payment, and this
 * class adds a settings button and takes the index page from the theme factory.
 */
using System;
using System.Windows.Controls;
using Integrator.States;

namespace Integrator
{
    using Pages.VELRELIN.MusicTerminal;

    /// <summary>
    /// Музыкальный терминал
    /// </summary>
    public class VELRELIN_MusicTerminal : BaseMusicTerminalPage<Pages.VELRELIN.MusicTerminal.MusicTerminal>
    {
        public VELRELIN_MusicTerminal(App app)
            : base(app)
        {
            Page.SettingsButtonClick += new System.Action(Page_SettingsButtonClick);
        }

        void Page_SettingsButtonClick()
        {
            this.Application.CurrentPageType = new VELRELIN_MusicTerminalSettings(this.Application);
        }

        public override void Dispose()
        {
            base.Dispose();
            // A new delegate for the same method and target equals the one subscribed, so this
            // removes the handler added in the constructor.
            Page.SettingsButtonClick -= new System.Action(Page_SettingsButtonClick);
        }

        protected override IBasePageType IndexPage
        {
            // Taken from the factory on each read, after a payment is saved or the timeout fires.
            get { return VELRELIN_IndexFactory.GetInstance(this.Application); }
        }

    }
}
