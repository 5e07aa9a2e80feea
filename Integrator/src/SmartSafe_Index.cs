/*
 * Index page of the SmartSafe theme. The generic base creates the page, subscribes its control
 * button event and offers auto-refresh every 5 seconds, but not while the main form is shown.
 * SmartSafe_Index's Handle moves on to SmartSafe_EnterSum when the network is available, the web
 * service has no special error flag and the terminal status is not fatal. Otherwise it replaces
 * itself with a new index page.
 */
using System;
using UI;
using Pages.SmartSafe;
using devices;
using pelranix;

namespace Integrator
{
    /// <summary>
    /// Базовый класс индексной страницы
    /// </summary>
    public abstract class BaseSmartSafeIndexPageType<T> : BasePageType<T>, IAutoRefresh
        where T : System.Windows.Controls.Page, IIndexPage, new()
    {

        protected abstract void iiPage_onControlButtonClick(ControlButton obj);

        public abstract void Handle();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="app"></param>
        protected BaseSmartSafeIndexPageType(App app) : base(app)
        {
            Page = new T();
        }

        public override void Inicialize()
        {
            IIndexPage itemPage = Page as IIndexPage;
            // Pages that do not implement IIndexPage get no control button handler.
            if (itemPage != null)
            {
                itemPage.onControlButtonClick += new Action<ControlButton>(iiPage_onControlButtonClick);
            }
        }

        public void ReInitializeTimer()
        {
            // Exposes the base class's ReCreateTimer as a public method.
            ReCreateTimer();
        }

        #region IAutoRefresh Member

        public int TimeOnPage
        {
            get { return 5; }
        }

        public bool MayBeRefresh
        {
            // Refresh is blocked while the main form is shown.
            get { if (windows.MainWindow.isMainFormShow) return false; return true; }
        }

        #endregion
    }

    public class SmartSafe_Index : BaseSmartSafeIndexPageType<Index>
    {
        public SmartSafe_Index(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            // Any one failed condition, such as the network being down, keeps the user on a fresh
            // index page instead of sum entry.
            if (ConnectionWrapper.GetIsNetworkAvailable()&&!Application.WebService.IsSpecialErrorFlag&&!TerminalStatus.IsFatal())
            {
                Application.CurrentPageType = new SmartSafe_EnterSum(Application);
            }
            else
            {
                Application.CurrentPageType = new SmartSafe_Index(Application);
            }
        }

        /// <summary>
        /// Control buttons have no effect on this page.
        /// </summary>
        protected override void iiPage_onControlButtonClick(ControlButton obj)
        {
        }
    }
}
