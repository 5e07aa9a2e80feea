namespace Integrator
{
	/// <summary>
	/// Стрнаица-заглушка. Информационная, что услуга не доступна
	/// </summary>
	public class RenneBex_Information : BaseInformationPageType<Pages.RenneBex.NotEnable>
	{
		public RenneBex_Information(App app, string label) : base(app, label)
		{
		}

		/// <summary>
		/// A timeout and the Menu button both land on a new RenneBex index page.
		/// </summary>
		public override void Handle()
		{
		    Application.CurrentPageType = new RenneBex_Index(Application);
		}

		protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
		{
			if (obj is UI.VELRELINNavigationButton)
				if (obj is UI.VELRELINNavigationButton_Menu)
                   Handle();
		}
	}
}
