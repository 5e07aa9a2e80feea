using Pages.SollaTro;
using Integrator.States.SollaTro.Factories;

namespace Integrator.States.SollaTro
{
	/// <summary>
	/// Стрнаица-заглушка. Информационная, что услуга не доступна
	/// </summary>
	public class SollaTroInformation : BaseInformationPageType<InformationPage>
	{
        public SollaTroInformation(App app, string text) : base(app, text)
		{
		}

		public override void Handle()
		{
		    Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application, true);
		}

        public override void Inicialize()
        {
            base.Inicialize();
        }

		protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
		{
		    // Menu and Back both go to the SollaTro index through Handle. Exceptions thrown there
		    // are swallowed, and the page stays.
		    try
		    {
		        if (obj != null)
                    if (obj is UI.SollaTroNavigationButton)
                        if (obj is UI.SollaTroNavigationButton_Menu || obj is UI.SollaTroNavigationButton_Back)
                            Handle();
            }
            catch
            {
            }
		}
	}
}
