/*
 * Page state for the VacancySupport page. The constructor creates the page and subscribes to its
 * exit event. TimeOnPage allows 60, and refresh is always permitted.
 */
using System;
using Pages;
using Pages.TempFiles;

namespace Integrator.States.TempFiles
{
    /// <summary>
    /// Vacancy information page; exit and timeout both return to the VELRELIN index.
    /// </summary>
    public class SupportVacancy : BasePageType<VacancySupport>, IAutoRefresh
    {
        public SupportVacancy(App app)
            : base(app)
        {
            Page = new VacancySupport();
            Page.onExitButtonPress += new Action(Page_onExitButtonPress);
        }

        void Page_onExitButtonPress()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        /// <summary>
        /// Nothing is recorded here, unlike other states that store their entry page; the exit
        /// target is fixed.
        /// </summary>
        public override void Inicialize()
        {
        }



        public int TimeOnPage
        {
            // Sixty, returned as a constant.
            get { return 60; }
        }

        public void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        public bool MayBeRefresh
        {
            get
            {
                return true;
            }
        }
    }
}
