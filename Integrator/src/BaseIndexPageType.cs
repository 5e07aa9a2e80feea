/*
 * Base class for a theme's index (home) screen. Inicialize wires the page's control buttons to the
 * subclass handler, shows the support phone and, in Kazakhstan, subscribes to weather updates.
 * BeforeNavigateOnNextPage removes that weather subscription when leaving. The screen
 * auto-refreshes after 60 seconds unless the main form is shown.
 */
using System;
using System.Windows.Controls;

using UI;
using Pages;

using ClientServer;
using pelranix;
namespace Integrator
{
    public abstract class BaseIndexPageType<T> : BasePageType<T>, IAutoRefresh
        where T : Page, IIndexPage, new()
    {
        protected BaseIndexPageType(App app)
            : base(app)
        {
            Page = new T();
        }

        public override void Inicialize()
        {
            IIndexPage page = Page as IIndexPage;
            ICachePage icPage = Page as ICachePage;
            // Cached page instances are reused across visits. The ItsCache flag makes sure the
            // button handler is attached only once, so each click is not handled several times.
            if (icPage != null)
            {
                if (!icPage.ItsCache)
                {
                    page.onControlButtonClick += new Action<ControlButton>(iiPage_onControlButtonClick);
                    icPage.ItsCache = true;
                }
            }
            else
            {
                // A page that is not cacheable is new each time, so the handler is attached on
                // every initialization.
                page.onControlButtonClick += new Action<ControlButton>(iiPage_onControlButtonClick);
            }

            if (page != null)
            {
                // The support phone is shown only when the key exists and its value is non-empty;
                // otherwise the page keeps its default.
                if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone") && //Если задан телефон технической поддержки и
                    !string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))//Телефон технической поддержки не пустой-то устанавливаем его
                {
                    page.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
                }


                if (Application.GetCurrentCountry == Country.Kazakhstan)
                {
                    // The subscription is paired with the removal in BeforeNavigateOnNextPage.
                    // Without it, the manager would keep calling this page after navigation.
                    WeatherManager.Instance.onWeatherChanged += new Action<bool>(VisualizeWeather);
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            IIndexPage page = Page as IIndexPage;

            if (page != null)
            {
                if (Application.GetCurrentCountry == Country.Kazakhstan)
                {
                    // A new delegate for the same target and method compares equal, so this
                    // removes the handler added in Inicialize.
                    WeatherManager.Instance.onWeatherChanged -= new Action<bool>(VisualizeWeather);
                }
            }
        }

        protected void VisualizeWeather(bool show)
        {
            if (Application.GetCurrentCountry == Country.Kazakhstan && !Application.IsOBMENOVersion)//временно отключим для МТС
            {
                IIndexPage page = Page as IIndexPage;

                if (page != null)
                {
                    // Showing is skipped while no weather has been received yet; hiding always
                    // goes through to the page.
                    if (show && WeatherManager.Instance.Weather == null)
                    {
                        //Если включили отображать а она еще и не получена - не отображаем
                    }
                    else
                        page.VisualizeWeather(show);
                }
            }
        }



        #region IAutoRefresh Members

        public abstract void Handle();

        /// <summary>
        /// Receives every control button click from the page; each subclass maps the buttons to
        /// navigation.
        /// </summary>
        protected abstract void iiPage_onControlButtonClick(ControlButton obj);

        /// <summary>
        /// Время отображения страницы
        /// </summary>
        public int TimeOnPage
        {
            // The index page stays 60 seconds before auto-refresh.
            get { return 60; }
        }

        public bool MayBeRefresh
        {
            get
            {
                // Refresh is blocked while the main form is shown.
                if (windows.MainWindow.isMainFormShow)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion
    }
}
