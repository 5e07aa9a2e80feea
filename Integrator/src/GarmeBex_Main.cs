/*
 * Generic base for a GarmeBex screen where the user enters a payment sum, plus its concrete page.
 * The base creates the page, passes it the last chosen item and allows auto-refresh after 45
 * seconds. The concrete page returns to the GarmeBex index both on auto-refresh and on any
 * navigation button.
 */
using ClientServer;

using Pages;
using Pages.GarmeBexTheme;
using UI;

namespace Integrator
{
    /// <summary>
    /// Базовый класс для страницы ввода данных пользователя для платежа
    /// </summary>
    /// <typeparam name="T">тип страницы</typeparam>
    public abstract class BaseEnterUserSummPageGarmeBex<T> : BasePageType<T>, IAutoRefresh
        where T : System.Windows.Controls.Page, IEnterUserSummPage, new()
    {
        protected BaseEnterUserSummPageGarmeBex(App app)
            : base(app)
        {
            Page = new T();
        }

        #region IAutoRefresh Members

        public abstract void Handle();

        /// <summary>
        /// Инициализация страницы
        /// </summary>
        public override void Inicialize()
        {
            IEnterUserSummPage page = Page as IEnterUserSummPage;

            if (page!=null)
            {
               // The page gets Application.LastItem as its provider; if the page does not
               // implement IEnterUserSummPage, this step is skipped.
               page.SetProvider( Application.LastItem);
            }
        }

       

        /// <summary>
        /// Время отображения страницы
        /// </summary>
        public int TimeOnPage
        {
            // The screen stays 45 seconds before auto-refresh.
            get { return 45; }
        }


        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion

    }

     /// <summary>
     /// Страница ввода суммы пользователя
     /// </summary>
    public class GarmeBex_EnterUserSummPage : BaseEnterUserSummPageGarmeBex<Pages.GarmeBexTheme.UserSumm>
    {
        public GarmeBex_EnterUserSummPage(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            // The GarmeBex index comes from its factory, called with true.
            Application.CurrentPageType = Integrator.States.GarmeBexTheme.Factories.GarmeBex_IndexFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Every navigation button takes the same path as auto-refresh, back to the index.
            Handle();
        }
    }
    
}
