using System;
using Pages;
using pelranix;
using System.Threading;
using UI;
using System.Windows.Controls;
using System.Windows;
using System.Media;
using System.Windows.Threading;

namespace Integrator
{
    /// <summary>
    /// Базовый класс для страниц этапов
    /// </summary>
    /// <typeparam name="T">Тип страницы</typeparam>
    public abstract class BaseSmartSafePageType<T> : IBasePageType, IBaseState, IDisposable
           where T : Page
    {
        #region Constructors

        protected BaseSmartSafePageType(App app)
        {
            Application = app;
            createTime = DateTime.Now;
        }

        #endregion

        #region Fields

        readonly string SOUND_PATH = Environment.CurrentDirectory + "\\Sounds\\";
        int LastEscrow_WaitingTime = 30;
        private App _app;
        private Timer _timer;
        private bool _executed;

        #endregion

        #region Property

        /// <summary>
        /// Приложение
        /// </summary>
        protected App Application
        {
            get { return _app; }
            private set { _app = value; }
        }

        /// <summary>
        /// Представляемая страница
        /// </summary>
        public T Page { get; protected set; }

        /// <summary>
        /// Реализация возврата
        /// </summary>
        /// <returns></returns>
        public virtual object GetPage()
        {
            return Page;
        }

        #region IBasePageType

        /// <summary>
        /// Представляемая страница
        /// </summary>
        public DependencyObject Dependency { get { return Page; } }

        /// <summary>
        /// Инициализация типа страницы
        /// </summary>
        public abstract void Inicialize();

        #endregion

        /// <summary>
        /// Таймер
        /// </summary>
        protected Timer RTimer { get { return _timer; } set { _timer = value; } }

        /// <summary>
        /// Время создания объекта
        /// </summary>
        protected DateTime createTime { get;  set; }

        #endregion

        #region Methods

        /// <summary>
        /// Пересоздание таймера
        /// </summary>
        protected void ReCreateTimer()
        {
            createTime = DateTime.Now;

            CreateTimer();

        }

        /// <summary>
        /// Создание таймера обработчика обновления
        /// </summary>
        private void CreateTimer()
        {
            IAutoRefresh ar = this as IAutoRefresh;

            #region | Stop timer |

            if (RTimer != null)
            {
                try
                {
                    RTimer.Dispose();
                    RTimer = null;
                }
                catch
                {
                }
            }

            #endregion

            #region | Create timer |

            if (ar != null)
            {
                RTimer = new Timer(new TimerCallback(CheckTimer), this, 1000, 1000);
            }

            #endregion
        }

        /// <summary>
        /// Логика проверки таймера обработчика обновления
        /// </summary>
        /// <param name="state"></param>
        private void CheckTimer(object state)
        {
            if (_executed)
                return;

            _executed = true;

            try
            {
                #region | Handle |

                IAutoRefresh aRef = this as IAutoRefresh;
                if (aRef != null && aRef.MayBeRefresh)
                {
                    Page.Dispatcher.BeginInvoke(new ThreadStart(() =>
                    {
                        try
                        {
                            aRef.Handle();
                        }
                        catch (Exception)
                        {
                        }
                    }));
                }

                #endregion
            }
            catch { }
            finally { _executed = false; }
        }
        
        /// <summary>
        /// Обработчик навигационной страницы
        /// </summary>
        protected virtual void NavigationPageHandle()
        {
            INavigationPage nPage = Page as INavigationPage;
            if (nPage == null)
                return;

            ICachePage cacheCheck = Page as ICachePage;
            if (cacheCheck != null)
            {
                if (!cacheCheck.ItsCache2)
                {
                    nPage.onNavigationButtonClick += new Action<NavigationButton>(nPage_onNavigationButtonClick);
                    cacheCheck.ItsCache2 = true;
                }
            }
            else
            {
                nPage.onNavigationButtonClick += new Action<NavigationButton>(nPage_onNavigationButtonClick);
            }
        }

        /// <summary>
        /// Обработчик реклам страницы
        /// </summary>
        protected virtual void AdvertisingPagePageHandle()
        {
            IAdvertisingPage nPage = Page as IAdvertisingPage;
            if (nPage == null)
                return;

            nPage.onClickAdvertisingBanner -= page_onClickAdvertisingBanner;
            nPage.onClickAdvertisingBanner += new Action<AdvertisingPlace, Theme>(page_onClickAdvertisingBanner);
        }

        /// <summary>
        /// Событие клика по рекламе
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        protected void page_onClickAdvertisingBanner(AdvertisingPlace arg1, Theme arg2)
        {
            try
            {
                if (AdvertisingBinding.IsExistsBinding(arg1))
                {
                    // берем привязку
                    long pid = AdvertisingBinding.GetProviderBinding(arg1);
                    //берем элемент.
                    pelranix.MenuItem queryItem = Application.UIDataLayerManager.GetItemById(pid);
                    if (queryItem != null)
                    {
                        Application.LastItem = queryItem;

                        if (queryItem is ProviderItem)
                        {
                            ProviderItem queryProvider = queryItem as ProviderItem;
                            if (queryProvider.IsBlocked || ProviderTroublesManager.Instance.IsDisableService(queryProvider.Service_Id))
                                return;

                            if (arg2 == Theme.Tour)
                                Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(queryItem, Application);

                            if (arg2 == Theme.Regional)
                                Application.CurrentPageType = Regional_EnterNumberFactory.getPage(queryItem, Application);
                        }
                    }
                }

                Advertising.AdvertisingStatistic.BannerStatisticIncrease(arg2, arg1, DateTime.Now);
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("page_onClickAdvertisingBanner");
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// Обработчик нажатия на навигатоную кнопку
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void nPage_onNavigationButtonClick(NavigationButton obj)
        {
        }
        
        /// <summary>
        /// Обработчик динамической страницы
        /// </summary>
        protected virtual void DynamicContentError()
        {
            IDynamicContentLoadedPage dcPage = Page as IDynamicContentLoadedPage;
            if (dcPage != null)
            {
                dcPage.onContentNoFound += new Action<string>(dcPage_onContentNoFound);
            }
        }

        /// <summary>
        /// Обработчик отсутсвия динамичного контента
        /// </summary>
        /// <param name="obj"></param>
        protected void dcPage_onContentNoFound(string obj)
        {
        }

        #region IBasePageType

        /// <summary>
        /// Переход на представленную страницу
        /// </summary>
        public virtual void Navigate()
        {
#if !TWO_SCREENS
            try
            {
                Application.nWin.Navigate(Page);
            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog("SPECIAL!!! EBasePageType Navigate", e);
            }
#endif
        }

        /// <summary>
        /// Действия перед тем, как мы перейдем на следующую страницу
        /// </summary>
        public virtual void BeforeNavigateOnNextPage() { }

        /// <summary>
        /// Загрузка страницы - логика скачивания обновлений терминала
        /// </summary> 
        public virtual void DownloadComplete()
        {
        }

        /// <summary>
        /// Вызывается когда заканчивается действие связанное с
        /// перерисовкой интерфейса
        /// </summary> 
        public virtual void AfterCreate()
        {
            try
            {
                DynamicContentError();

                NavigationPageHandle();

                AdvertisingPagePageHandle();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region PlaySound

        /// <summary>
        /// Воспроизводит звук
        /// </summary>
        /// <param name="soundname"></param>
        protected void PlaySound(string soundname)
        {
            Action<string> act = delegate(string arg)
            {
                System.Threading.Thread.CurrentThread.Priority = ThreadPriority.Lowest;

                using (SoundPlayer player = new SoundPlayer())
                {
                    player.SoundLocation = SOUND_PATH + soundname;
                    try
                    {
                        player.Load();
                        player.Play();
                    }
                    catch
                    {
                        ;
                    }
                }
            };

            act.BeginInvoke(soundname, null, null);
        }
        #endregion

        #endregion

        public virtual void Dispose()
        {
            try
            {
                if (RTimer != null)
                    RTimer.Dispose();
            }
            catch
            {
            }
        }
    }
}
