/*
 * Recognizes the mobile operator of an entered number and passes the result to the page, to the
 * application's current service id and to its last provider. The constructor picks the mode once:
 * online only when BdpnOnlineEnable is set and the theme is one of the five regional themes
 * listed. Online, page_onNumberEntered starts a worker thread, which runs the web lookup on a
 * second thread and waits a bounded time. On a negative answer or a timeout it falls back to local
 * recognition through the page's Dispatcher. Offline, recognition runs synchronously: the
 * application's BDPN lookup first, then RecognizeNumber.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Pages;
using pelranix;
using UI;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

namespace Integrator
{
    /// <summary>
    /// Base state type for number entry pages with mobile operator recognition
    /// </summary>
    public abstract class BaseEnterNumberMobilePageType<T> : BaseEnterNumberPageType<T>
        where T : Page, IEnterNumberMobilePage, new()
    {
        /// <summary>
        /// True when the last entered number was matched to a service, by either BDPN or local
        /// recognition.
        /// </summary>
        protected bool RecognizeResult { get; set; }

        /// <summary>
        /// True only when the match came from the BDPN lookup; while it is false the page is
        /// allowed to change the number info.
        /// </summary>
        protected bool RecognizeByBDPN { get; set; }

        private Thread thread;
        private bool isOnline;
        private bool isRunning;
        private bool bdpnResult;
        /// <summary>
        /// Copy of the page's AccountNumber taken on the UI thread when the number is entered, so
        /// the lookup thread reads this field instead of the page.
        /// </summary>
        private string account = "";
        /// <summary>
        /// Written by BdpnOnline and read by RunBdpnOnlineRequest after the join; reset to empty
        /// when the request throws.
        /// </summary>
        private string bdpnServiceId = string.Empty;
        private object locker = new object();
        IEnterNumberMobilePage enmPage;

        #region Constructors
        protected BaseEnterNumberMobilePageType(App app)
            : base(app)
        { 

            Theme theme = Application.UIDataLayerManager.CurrentTheme;

            // The cast cannot fail, since the generic constraint requires T to implement
            // IEnterNumberMobilePage.
            enmPage = (IEnterNumberMobilePage)Page;

            // Both the setting and one of the listed themes are required; otherwise isOnline stays
            // false and every entry uses synchronous recognition.
            if (app.clientsettings.BdpnOnlineEnable == true) 
            {
                if (theme == Theme.Regional || theme == Theme.Regional2tenge || theme == Theme.Regional_smile 
                    || theme == Theme.Regional_smile2 || theme == Theme.Regional_yandex)
                {
                    isOnline = true;
                    // IBdpnOnlinePage is optional; a page without it gets neither the online flag
                    // nor the BDPN result callback.
                    IBdpnOnlinePage online = Page as IBdpnOnlinePage;
                    if(online != null)
                        online.SetIsBdpnOnline(true);
                }
            }
           
        }
        #endregion

        protected override void page_onNumberEntered()
        {
            base.page_onNumberEntered();
            
            string serviceId = string.Empty;
            account = enmPage.AccountNumber;

            if (isOnline == true)
            {
                // Runs off the UI thread so the wait in RunBdpnOnlineRequest does not block the
                // page; this method returns before any result is set.
                new Thread(RunBdpnOnlineRequest).Start();
            }
            else
            {
                // The BDPN lookup takes precedence; RecognizeNumber is tried only when it fails,
                // and its service id then replaces the one from the BDPN call.
                RecognizeResult = Application.RecognizeByBDPN(enmPage.AccountNumber, out serviceId);
                if (!RecognizeResult)
                {
                    RecognizeResult = Application.RecognizeNumber(enmPage.AccountNumber, out serviceId);
                    RecognizeByBDPN = false;
                }
                else
                {
                    RecognizeByBDPN = true;
                }

                enmPage.SetResultRecognize(RecognizeResult);

                if (RecognizeResult)
                {
                    Application.CurrentServiceId = serviceId;
                    ProviderItem provider = Application.UIDataLayerManager.GetProviderByServiceId(serviceId);
                    if (provider != null)
                    {
                        enmPage.SetNumberInformation(provider);
                        enmPage.SetProvider(provider);
                        Application.LastItem = provider;
                    }
                }
                else
                {
                    enmPage.SetNumberInformation(null);               
                }
                // Changing the number info is enabled whenever the match did not come from BDPN,
                // including when nothing matched at all.
                if(RecognizeByBDPN == false)
                    enmPage.SetChangeNumberInfo(true);
            }
        }

        /// <summary>
        /// Runs on its own thread. It strips parentheses and dashes from the account, so
        /// "(999)000-00-00" becomes "9990000000", asks the web service whether the number was
        /// ported, and logs the outcome. Any exception becomes a false result with an empty service
        /// id, so the caller sees an ordinary negative answer.
        /// </summary>
        private void BdpnOnline()
        {
            try 
            {
                account = account.Replace("(", "").Replace(")", "").Replace("-","");
                bdpnResult = Application.WebService.BdpnRequestOnline(account, out bdpnServiceId);
                string temp = string.Format("Запрос выполнен успешно, номер {0} {1}был портирован", account, (bdpnResult) ? string.Empty : "не ");

                if (bdpnResult == true && string.IsNullOrEmpty(bdpnServiceId) == false)
                {
                    temp += "(" + bdpnServiceId + ")";
                }

                Logs.AddMessageToLog(temp);
            }
            catch 
            {
                bdpnResult = false;
                bdpnServiceId = string.Empty;
                Logs.AddMessageToLog("Ошибка выполнения запроса БДПН - онлайн");
            }
        }

        /// <summary>
        /// Runs on the worker started by page_onNumberEntered. A positive answer within the timeout
        /// is used directly. A negative answer or a timeout falls back to local recognition. A page
        /// implementing IBdpnOnlinePage gets SetBdpnResult in every case, with false and null after
        /// a timeout.
        /// </summary>
        private void RunBdpnOnlineRequest()
        {
            ProviderItem p = null;
            IBdpnOnlinePage serviceInfo = Page as IBdpnOnlinePage;
            thread = new Thread(BdpnOnline);
            thread.Start();
            // Waits 6 s on OBMENO builds or in Kazakhstan, 4 s elsewhere; after the wait the lookup
            // thread is abandoned and may still write the shared fields later.
            int timeout = Application.IsOBMENOVersion || Application.GetCurrentCountry == ClientServer.Country.Kazahstan ? 6000: 4000;
            if (thread.Join(timeout))
            {
                if (bdpnResult)
                {
                    RecognizeResult = bdpnResult;
                    RecognizeByBDPN = bdpnResult;
                    p = Application.UIDataLayerManager.GetProviderByServiceId(bdpnServiceId);
                    // A BDPN answer of service id "1" whose provider is wired is redirected to
                    // service id "42", and the provider is looked up again; p can still be null
                    // afterwards.
                    if (bdpnServiceId == "1" && p != null && p.ProviderType == PaymentClientTypeProvider.Wired)
                    {
                        bdpnServiceId = "42";
                        p = Application.UIDataLayerManager.GetProviderByServiceId(bdpnServiceId);
                    }
                    // CurrentServiceId is set even when no provider exists for the id. Unlike the
                    // local path, this branch calls neither SetNumberInformation nor SetProvider.
                    Application.CurrentServiceId = bdpnServiceId;
                    // Passed to the page's Dispatcher, like the local fallback.
                    Page.Dispatcher.Invoke(new Action(() => enmPage.SetResultRecognize(RecognizeResult)));
                    if (p != null)
                    {
                        Application.LastItem = p;
                    }
                }
                else 
                {
                    SetLocalRecognizeResultThreadSafe();
                }

                if (serviceInfo != null)
                {
                    // On success p is the provider after any redirect, or null when the id has no
                    // provider.
                    serviceInfo.SetBdpnResult(bdpnResult, p);
                }
            }
            else
            {
                SetLocalRecognizeResultThreadSafe();

                if (serviceInfo != null)
                {
                    serviceInfo.SetBdpnResult(false, null);
                }
            }
        }

        /// <summary>
        /// Local-only recognition used as the online fallback. It skips BDPN, always clears
        /// RecognizeByBDPN and always enables changing the number info. It calls page methods, so
        /// it must run on the page's Dispatcher thread.
        /// </summary>
        private void SetLocalRecognizeResult()
        {
            RecognizeByBDPN = false;
            string serviceId;
            RecognizeResult = Application.RecognizeNumber(enmPage.AccountNumber, out serviceId);
            enmPage.SetResultRecognize(RecognizeResult);
            if (RecognizeResult)
            {
                Application.CurrentServiceId = serviceId;
                ProviderItem provider = Application.UIDataLayerManager.GetProviderByServiceId(serviceId);
                if (provider != null)
                {
                    enmPage.SetNumberInformation(provider);
                    enmPage.SetProvider(provider);
                    Application.LastItem = provider;
                }
            }
            else
            {
                enmPage.SetNumberInformation(null);
            }
            enmPage.SetChangeNumberInfo(true);
        }

        /// <summary>
        /// Invoke is synchronous, so when called from the worker, execution continues only after
        /// the page is updated; this keeps the following SetBdpnResult call in order.
        /// </summary>
        private void SetLocalRecognizeResultThreadSafe() 
        {
            if (Page.Dispatcher.CheckAccess())
            {
                SetLocalRecognizeResult();
            }
            else 
            {
                Page.Dispatcher.Invoke(new ThreadStart(SetLocalRecognizeResult));
            }
        }
    }
}
