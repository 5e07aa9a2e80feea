/*
 * Main page of the NorteRia theme. Inicialize hooks the index page's control buttons and shows the
 * support phone from the agent details. The click handler maps the offer, find-provider and
 * duplicate-receipt buttons to their pages. The overridden properties give the base main-page
 * class a new page object on each read for every route it can take. The enter-number page is
 * chosen by a factory from LastItem.
 */
using pelranix;
using UI;

namespace Integrator
{
	public class NorteRia_Main : BaseMainPageType<Pages.Theme1.Main>
	{
		public NorteRia_Main(App app) : base(app)
		{
		}

		public override void Handle()
		{
		    // A timeout reloads the main page as a new instance rather than keeping this one.
		    Application.CurrentPageType = new NorteRia_Main(Application);
		}

		public override void Inicialize()
		{
            base.Inicialize();

		    var iPage = Page as global::Pages.IIndexPage;

		    if (iPage != null)
		    {
                iPage.onControlButtonClick += iPage_onControlButtonClick;

                // The phone is set only when the key exists and its value is neither null nor
                // empty, so a blank setting makes no call.
                if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone") && !string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
                    iPage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
            }
        }

        private void iPage_onControlButtonClick(ControlButton obj)
        {
            // The casts are tried in turn and the first match wins. A button of none of the three
            // types does nothing.
            var b = obj as UI.NorteRiaControlButton_IndexOffer;

            if (b != null)
                Application.CurrentPageType = new NorteRia_OfferPage(Application);
            else
            {
                var indexOffer = obj as NorteRiaControlButton_FindProvider;

                if (indexOffer != null)
                    Application.CurrentPageType = new NorteRia_PagesFindProvider(Application);
                else
                {
                    var printCheckDuplicate = obj as NorteRiaControlButton_PrintCheckDuplicate;

                    if (printCheckDuplicate != null)
                        Application.CurrentPageType = new NorteRia_PrintCheckDuplicate(Application);
                }
            }
        }

        protected override IBasePageType Pages
		{
			get { return new NorteRia_Pages(Application); }
		}

		protected override IBasePageType EnterNumber
		{
			// NorteRia_EnterNumberFactory picks the keyboard page from LastItem as it is when this
			// property is read, so LastItem must be set beforehand.
			get { return NorteRia_EnterNumberFactory.getPage(Application.LastItem, Application); }
		}

        /// <summary>
        /// The label is passed to NorteRia_InformationPage unchanged.
        /// </summary>
        protected override IBasePageType NotEnable(string label)
		{
			return new NorteRia_InformationPage(Application, label);
		}

        protected override IBasePageType MobileEnterNumber
		{
			get { return new NorteRia_MobileEnterNumber(Application); }
		}

		protected override IBasePageType Pages2
		{
			get { return new NorteRia_Pages2(Application); }
		}

		protected override IBasePageType Validate
		{
			get { return new NorteRia_Validate(Application); }
		}

		/// <summary>
		/// Overridden empty, so the call plays no sound here.
		/// </summary>
		protected override void PlaySoundOnMain()
		{ }
    }
}
