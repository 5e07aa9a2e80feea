using Integrator.States;
namespace Integrator
{
	/// <summary>
	/// Стрнаица-заглушка. Информационная, что услуга не доступна
	/// </summary>
	public class VELRELIN_InformationPage : BaseInformationPageType<Pages.VELRELIN.NotEnable>
	{
		public VELRELIN_InformationPage(App app, string label) : base(app, label)
		{
		}

		/// <summary>
		/// A timeout and the Menu button both return to the VELRELIN index. Every other button is
		/// ignored.
		/// </summary>
		public override void Handle()
		{
			Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
		}

		protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
		{
            if (obj is UI.VELRELINNavigationButton)
                if (obj is UI.VELRELINNavigationButton_Menu)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
		}
	}
}
