    /*
     * Builds the ordered provider lists that theme start pages show, creates the single navigation
     * window and picks its start page from the configured theme, and handles the Alt-key service
     * path with its config-file resets and encashment-record rotation. The list methods look up
     * ids in the UI data layer and mix fixed ids with ranked ids from the top provider manager,
     * the rating service and the 36-item total top, skipping ids that do not resolve.
     * ShowInterface is meant to run once: it creates nWin, sets CurrentTheme, CurrentInterface and
     * CurrentPageType, and wires the key handlers. nWin_KeyDown opens the service window and acts
     * on static flags of windows.MainWindow read afterwards; one of these calls both encashment
     * methods, which replace EncashmentDal and EncashmentCoinDal.
     */
    using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Management;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Xml.Serialization;
using devices;
using MessageBox = System.Windows.MessageBox;
using pelranix;
using Integrator.States.TM;
using System.IO;
using Integrator.States.TM.Factories;
using Integrator.States.SollaTro.Factories;
using Encoding = System.Text.Encoding;
using Integrator.States.MusicTheme;
using ClientServer;
using System.Windows.Controls.Primitives;
using Integrator.States;

namespace Integrator
{
    public partial class App : System.Windows.Application, IDisposable
    {
        #region Методы

        /// <summary>
        /// Builds the start list for Theme.Tenge in this order: one fixed id, nine extra fixed ids
        /// for eight specific terminal ids, six common fixed ids, up to three ranked provider items
        /// not already present, and finally item 4125. When either manager is null every step but
        /// the 4125 lookup is skipped.
        /// </summary>
        internal List<pelranix.MenuItem> GetTengeTop10()
        {
            List<pelranix.MenuItem> result = new List<pelranix.MenuItem>();
            pelranix.MenuItem item;

            if (UIDataLayerManager != null && topProviderManager != null)
            {
                item = UIDataLayerManager.GetItemById(4205);
                if (item != null)
                    result.Add(item);

                // Only these eight terminal ids get the nine extra fixed ids; every other terminal
                // goes straight to the common block below.
                if (pelranix.TerminalData.Data.Terminal_id == 9325555 ||
                    pelranix.TerminalData.Data.Terminal_id == 9328318 ||
                    pelranix.TerminalData.Data.Terminal_id == 9328327 ||
                    pelranix.TerminalData.Data.Terminal_id == 9328336 ||
                    pelranix.TerminalData.Data.Terminal_id == 9328345 ||
                    pelranix.TerminalData.Data.Terminal_id == 9328363 ||
                    pelranix.TerminalData.Data.Terminal_id == 9328381 ||
                    pelranix.TerminalData.Data.Terminal_id == 9328390)
                {
                    item = UIDataLayerManager.GetItemById(4113);
                    if (item != null)
                        result.Add(item);

                    item = UIDataLayerManager.GetItemById(4121);
                    if (item != null)
                        result.Add(item);

                    item = UIDataLayerManager.GetItemById(4119);
                    if (item != null)
                        result.Add(item);

                    item = UIDataLayerManager.GetItemById(4120);
                    if (item != null) result.Add(item);

                    item = UIDataLayerManager.GetItemById(1001L);
                    if (item != null) result.Add(item);

                    item = UIDataLayerManager.GetItemById(1002);
                    if (item != null) result.Add(item);

                    item = UIDataLayerManager.GetItemById(1000);
                    if (item != null) result.Add(item);

                    item = UIDataLayerManager.GetItemById(1031);
                    if (item != null) result.Add(item);

                    item = UIDataLayerManager.GetItemById(1004);
                    if (item != null) result.Add(item);

                    // With 4205 and all nine extras resolving, the count is 1 + 9 = 10 and the
                    // method returns here, so the common ids, the ranked items and 4125 are not
                    // appended. If any of them fails to resolve, the count stays below 10 and the
                    // common block runs as well.
                    if (result.Count == 10)
                      return result;
                }

                // Common fixed ids in display order; each one that does not resolve is skipped.
                item = UIDataLayerManager.GetItemById(1002L);
                if (item != null) result.Add(item);

                item = UIDataLayerManager.GetItemById(1001L);
                if (item != null) result.Add(item);

                item = UIDataLayerManager.GetItemById(1031L);
                if (item != null) result.Add(item);

                item = UIDataLayerManager.GetItemById(1004L);
                if (item != null) result.Add(item);

                item = UIDataLayerManager.GetItemById(1000L);
                if (item != null) result.Add(item);

                item = UIDataLayerManager.GetItemById(9001L);
                if (item != null) result.Add(item);

                // Ranked picks go into a separate list, so the duplicate checks can look at both
                // the fixed items and the picks already taken; at most three are kept.
                List<pelranix.MenuItem> TopItems = new List<pelranix.MenuItem>();

                try
                {
                    // Without PrepareTOP5 the manager's TOP5 is tried first. A failure there is
                    // swallowed and keeps whatever picks were already made.
                    if (!clientsettings.PrepareTOP5)
                    {
                        try
                        {
                            List<long> topProviders = topProviderManager.TOP5;
                            foreach (long id in topProviders)
                            {
                                pelranix.MenuItem element = UIDataLayerManager.GetItemById(id);
                                // An id is taken only when it resolves to a ProviderItem whose
                                // VisualizationID is in neither result nor TopItems.
                                if (element != null && element is ProviderItem
                                    && result.Where(x => x.VisualizationID == id).Count() == 0
                                    && TopItems.Where(x => x.VisualizationID == id).Count() == 0)
                                {
                                    TopItems.Add(element);
                                    if (TopItems.Count == 3)
                                        break;
                                }
                            }
                        }
                        catch { }
                    }

                    // The rating service fills the remaining slots. It is the only source when
                    // PrepareTOP5 is set, and the second source when TOP5 gave fewer than three.
                    // Example: TOP5 yields two new providers, so the rating list is walked until
                    // one more is added and the count reaches 3.
                    if (clientsettings.PrepareTOP5 || TopItems.Count < 3)
                    {
                        try
                        {
                            var Tops = MenuRatingService.GetTOP();
                            if (Tops != null)
                            {
                                foreach (long id in Tops)
                                {
                                    pelranix.MenuItem el = UIDataLayerManager.GetItemById(id);
                                    if (el != null && el is ProviderItem
                                        && result.Where(x => x.VisualizationID == id).Count() == 0
                                        && TopItems.Where(x => x.VisualizationID == id).Count() == 0)
                                    {
                                        TopItems.Add(el);
                                        if (TopItems.Count == 3)
                                            break;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Any failure here discards every pick, including those already taken
                            // from TOP5, so the list then has no ranked items.
                            TopItems.Clear();
                        }
                    }

                    if (TopItems != null)
                        foreach (var elem in TopItems)
                            result.Add(elem);
                }
                catch (Exception) { }
            }

            try
            {
                item = UIDataLayerManager.GetItemById(4125);
                // GetItemById(4125) runs even when the UI data layer or top provider manager is
                // null, so it can throw; the empty catch then returns whatever list was built. A
                // missing 4125 is not added.
                if (item != null && !result.Contains(item))
                {
                    // Item 4125 takes the tenth slot. It is appended when there are fewer than ten
                    // items and otherwise overwrites index 9. Example: with 12 items the tenth is
                    // replaced and the count stays 12.
                    if (result.Count < 10)
                        result.Add(item);
                    else
                        result[9] = item;
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Returns the items for 1000, 1001 and 1002 in that order, skipping any that do not
        /// resolve. The list is empty when either manager is null.
        /// </summary>
        internal List<pelranix.MenuItem> GetZkTop3()
        {
            List<pelranix.MenuItem> result = new List<pelranix.MenuItem>();
            if (UIDataLayerManager != null && topProviderManager != null)
            {
                pelranix.MenuItem item;

                item = UIDataLayerManager.GetItemById(1000);
                if (item != null)
                    result.Add(item);

                item = UIDataLayerManager.GetItemById(1001);
                if (item != null)
                    result.Add(item);

                item = UIDataLayerManager.GetItemById(1002);
                if (item != null)
                    result.Add(item);

            }
            return result;
        }

        internal List<pelranix.MenuItem> GetSollatroTop()
        {
            List<pelranix.MenuItem> result = new List<pelranix.MenuItem>();
            if (UIDataLayerManager != null && topProviderManager != null)
            {
                pelranix.MenuItem item;

                // Walks TOP12 in order and keeps the first seven ids that resolve, whatever their
                // item type. If fewer than seven resolve, all of them are returned.
                foreach (long id in topProviderManager.TOP12)
                {
                    item = UIDataLayerManager.GetItemById(id);
                    if (item != null)
                    {
                        result.Add(item);
                        if (result.Count == 7)
                            break;
                    }
                }
            }

            return result;
        }

        internal List<pelranix.MenuItem> GetTop12()
        {
            List<pelranix.MenuItem> result = new List<pelranix.MenuItem>();
            if (UIDataLayerManager != null && topProviderManager != null)
            {
                bool techWorkFlag = false;

                // With PrepareTOP5, the rating service must supply twelve ProviderItems. A null
                // list makes the foreach throw and a short list is turned into an exception, so
                // both cases land in the catch.
                if (clientsettings.PrepareTOP5)
                {
                    try
                    {
                        var Tops = MenuRatingService.GetTOP();
                        foreach (var elem in Tops)
                        {
                            pelranix.MenuItem el = UIDataLayerManager.GetItemById(elem);
                            if (el != null && el is ProviderItem)
                            {
                                result.Add(el);
                                if (result.Count == 12)
                                    break;
                            }
                        }
                        if (result.Count < 12)
                            throw new Exception();
                    }
                    catch
                    {
                        // The flag routes to the TOP12 fallback below. The partial list is cleared
                        // so that the two sources are not mixed.
                        techWorkFlag = true;
                        result.Clear();
                    }
                }

                if (!clientsettings.PrepareTOP5 || techWorkFlag)
                {
                    try
                    {
                        // The fallback adds every resolving id from TOP12 with no cap and no
                        // ProviderItem check. A failure keeps whatever was added before it.
                        List<long> TopProviders = topProviderManager.TOP12;

                        foreach (long id in TopProviders)
                        {
                            pelranix.MenuItem item = UIDataLayerManager.GetItemById(id);
                            if (item != null)
                            {
                                result.Add(item);
                            }
                        }
                    }
                    catch (Exception) { }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a 36-item provider list. With PrepareTOP5 the rating list is used first and
        /// TopProviders36.GetTotalTop fills the rest. If the two cannot reach 36, the list is
        /// cleared and the fallback path rebuilds it.
        /// </summary>
        internal List<pelranix.MenuItem> GetTop36()
        {
            List<pelranix.MenuItem> result = new List<pelranix.MenuItem>();
            if (UIDataLayerManager != null && topProviderManager != null)
            {
                bool techWorkFlag = false;

                if (clientsettings.PrepareTOP5)
                {
                    try
                    {

                        var Tops = MenuRatingService.GetTOP();
                        if (Tops != null)
                        {

                            foreach (var elem in Tops)
                            {
                                pelranix.MenuItem el = UIDataLayerManager.GetItemById(elem);
                                if (el != null && el is ProviderItem)
                                {
                                    result.Add(el);
                                    if (result.Count == 36)
                                        break;
                                }
                            }
                        }

                        // Gap filling skips any id already in the list by VisualizationID.
                        // Example: 30 rated items are taken, then the total top adds six new ones
                        // and the loop stops at 36.
                        if (result.Count != 36)
                        {
                            List<long> TopProviders = TopProviders36.GetTotalTop();
                            foreach (long id in TopProviders)
                            {
                                pelranix.MenuItem el = UIDataLayerManager.GetItemById(id);
                                if (el != null && el is ProviderItem && result.Where(x => x.VisualizationID == id).Count() == 0)
                                {
                                    result.Add(el);
                                    if (result.Count == 36)
                                        break;
                                }
                            }
                        }

                        // Fewer than 36 after both sources counts as a failure, the same as an
                        // exception from either call.
                        if (result.Count < 36)
                            throw new Exception();
                    }
                    catch
                    {
                        techWorkFlag = true;
                        result.Clear();
                    }
                }

                if (!clientsettings.PrepareTOP5 || techWorkFlag)
                {
                    try
                    {
                        // The fallback starts from every resolving TOP5 id, without the type or
                        // duplicate check. It then tops up from the rating list and the total top
                        // with those checks, and each stops at 36.
                        List<long> topProviders = topProviderManager.TOP5;
                        
                        foreach (long id in topProviders)
                        {
                            pelranix.MenuItem item = UIDataLayerManager.GetItemById(id);
                            if (item != null)
                            {
                                result.Add(item);
                            }
                        }

                        var Tops = MenuRatingService.GetTOP();
                        if (Tops != null)
                        {
                            foreach (long elem in Tops)
                            {
                                pelranix.MenuItem el = UIDataLayerManager.GetItemById(elem);
                                if (el != null && el is ProviderItem && result.Where(x => x.VisualizationID == elem).Count() == 0)
                                {
                                    result.Add(el);
                                    if (result.Count == 36)
                                        break;
                                }
                            }
                        }

                        // Unlike the first path, a result still short of 36 is returned as it is
                        // here. An exception keeps the items added before it.
                        if (result.Count != 36)
                        {
                            List<long> TopProviders = TopProviders36.GetTotalTop();
                            foreach (long id in TopProviders)
                            {
                                pelranix.MenuItem el = UIDataLayerManager.GetItemById(id);
                                if (el != null && el is ProviderItem && result.Where(x => x.VisualizationID == id).Count() == 0)
                                {
                                    result.Add(el);
                                    if (result.Count == 36)
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception) { }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns eight fixed items in display order for the OBMENO theme, skipping any id that does
        /// not resolve.
        /// </summary>
        internal List<pelranix.MenuItem> GetTop8_OBMENO()
        {
            // Empty when either manager is null.
            List<pelranix.MenuItem> result = new List<pelranix.MenuItem>();
            if (UIDataLayerManager != null && topProviderManager != null)
            {
                pelranix.MenuItem item;

              item=   UIDataLayerManager.GetItemById(923);
              if (item != null) result.Add(item);

              item = UIDataLayerManager.GetItemById(925);
              if (item != null) result.Add(item);

              item = UIDataLayerManager.GetItemById(2843);
              if (item != null) result.Add(item);

              item = UIDataLayerManager.GetItemById(6206);
              if (item != null) result.Add(item);

              item = UIDataLayerManager.GetItemById(1002);
              if (item != null) result.Add(item);

              item = UIDataLayerManager.GetItemById(1012);
              if (item != null) result.Add(item);

              item = UIDataLayerManager.GetItemById(4001);
              if (item != null) result.Add(item);

              item = UIDataLayerManager.GetItemById(4002);
              if (item != null) result.Add(item);

               
            }

            return result;
        }

        /// <summary>
        /// Для хардкодинга конкретного провайдера в 6ой услуге
        /// присылает сервер
        /// </summary>
        /// <returns></returns>
        internal string GetFixedProvider()
        {
            try
            {
                // A new ClientSettings instance is built on each call instead of using the
                // clientsettings field. Empty and "0" both mean no fixed provider, and a failure
                // while reading also falls through, so every no-provider case ends as
                // String.Empty.
                ClientSettings clientSet = new ClientSettings();
                if (!String.IsNullOrEmpty(clientSet.SixthProvider) && clientSet.SixthProvider != "0")
                    return clientSet.SixthProvider;
            }
            catch (Exception)
            {
            }
            return String.Empty;
        }

        /// <summary>
        /// Показывает интерфейс
        /// </summary>
        private void ShowInterface()
        {
            try
            {
                // The window is created only once. A second call throws InvalidOperationException,
                // which the catch below only logs.
                if (nWin == null)
                {
                    nWin = new NavigationWindow();
                    nWin.WindowStyle = WindowStyle.None;
                    nWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    nWin.ShowsNavigationUI = false;
                    nWin.Title = "Integrator Browser";
                    nWin.KeyDown += new KeyEventHandler(nWin_KeyDown);
                    nWin.PreviewKeyDown += new KeyEventHandler(nWin_PreviewKeyDown);
                    nWin.Cursor = System.Windows.Input.Cursors.Arrow;
                    nWin.WindowState = WindowState.Maximized;
                    // This later assignment overrides the Arrow cursor set above, so the pointer
                    // stays hidden over the borderless, maximized, topmost window.
                    nWin.Cursor = System.Windows.Input.Cursors.None;
                    nWin.Topmost = true;
                    nWin.Show();

                    // начинаем с дефолтной темы
                    UIDataLayerManager.CurrentTheme = Theme.Default;
                    // The default theme, interface name and start page are set before the switch.
                    // A theme value with no case, or a case that breaks early, therefore keeps
                    // these defaults. The default start page is obtained even when a case then
                    // replaces it.
                    CurrentInterface = "QIWI";
                    CurrentPageType = VELRELIN_IndexFactory.GetInstance(this);

                    // а дальше - как повезет
                    switch (clientsettings.CurrentInterfaceTheme)
                    {

                        case (int)Theme.NorteRia:
                            UIDataLayerManager.CurrentTheme = Theme.NorteRia;
                            CurrentInterface = "Blue Theme";
                            CurrentPageType = new NorteRia_Main(this);
                            break;

                        case (int)Theme.Plat:
                            UIDataLayerManager.CurrentTheme = Theme.Plat;
                            CurrentInterface = "Plat";
                            CurrentPageType = Plat_MainFactory.GetInstance(this, true);
                            break;

                        case (int)Theme.Regional:
                            UIDataLayerManager.CurrentTheme = Theme.Regional;
                            CurrentInterface = "Regional";
                            CurrentPageType = Regional_IndexFactory.GetInstance(this);
                            break;

                        case (int)Theme.Tenge:
                            // Theme.Tenge applies only when the country is KZ; elsewhere the break
                            // keeps the default theme and page. Example: Tenge configured on a DE
                            // terminal shows the default start page.
                            if (GetCurrentCountry != Country.KZ)
                                break;
                            UIDataLayerManager.CurrentTheme = Theme.Tenge;
                            CurrentInterface = "Tenge";
                            // tengeTimeHelper is assigned only on this path.
                            tengeTimeHelper = TimerHelperUI.Instance;
                            CurrentPageType = Tenge_MainFactory.GetInstance(this, true);
                            break;

                        case (int)Theme.LotoTheme:
                            UIDataLayerManager.CurrentTheme = Theme.LotoTheme;
                            CurrentInterface = "LotoTheme";
                            CurrentPageType = new States.LotoTheme.LotoTheme_Index(this);
                            break;

                        case (int)Theme.TourTheme:
                            UIDataLayerManager.CurrentTheme = Theme.TourTheme;
                            CurrentInterface = "TourTheme";
                            CurrentPageType = new States.TourTheme.TourTheme_Index(this);
                            break;

                        case (int)Theme.BankTheme:
                            UIDataLayerManager.CurrentTheme = Theme.BankTheme;
                            CurrentInterface = "BankTheme";
                            CurrentPageType = new States.BankTheme.BankTheme_Index(this);
                            break;

                        case (int)Theme.PinPad:
                            UIDataLayerManager.CurrentTheme = Theme.PinPad;
                            CurrentInterface = "PinPad Theme";
                            CurrentPageType = PinPad_IndexFactory.GetInstance(this);
                            break;

                        case (int)Theme.MusicTheme:
                            UIDataLayerManager.CurrentTheme = Theme.MusicTheme;
                            CurrentInterface = "MusicTheme";
                            CurrentPageType = new States.MusicTheme.MusicTheme_Index(this);
                            break;

                        case (int)Theme.RenneBex:
                            UIDataLayerManager.CurrentTheme = Theme.RenneBex;
                            CurrentInterface = "RenneBexTheme";
                            CurrentPageType = new RenneBex_Index(this);
                            break;

                        case (int)Theme.TM:
                            UIDataLayerManager.CurrentTheme = Theme.TM;
                            CurrentInterface = "TM Theme";
                            CurrentPageType = new TM_Index<Pages.TM.Index>(this);
                            break;

                        case (int)Theme.SmartSafe:
                            UIDataLayerManager.CurrentTheme = Theme.SmartSafe;
                            CurrentInterface = "SmartSafeTheme";
                            CurrentPageType = SmartSafe_IndexFactory.GetInstance(this);
                            break;

                        case (int)Theme.TMPostTheme:
                            UIDataLayerManager.CurrentTheme = Theme.TMPostTheme;
                            CurrentInterface = "TMPostTheme";
                            CurrentPageType = new States.TMPostTheme.TMPostTheme_Index(this);
                            break;

                        case (int)Theme.OBMENO:
                            UIDataLayerManager.CurrentTheme = Theme.OBMENO;
                            CurrentInterface = "OBMENOTheme";
                            CurrentPageType = new OBMENO_Index(this);
                            break;

                        case (int)Theme.TelephoneRU:
                            UIDataLayerManager.CurrentTheme = Theme.TelephoneRU;
                            CurrentInterface = "TelephoneRuTheme";
                            CurrentPageType = new States.TelephoneRU.TelephoneRU_Index(this);
                            break;

                        case (int)Theme.GarmeBex:
                            UIDataLayerManager.CurrentTheme = Theme.GarmeBex;
                            CurrentInterface = "TM Green";
                            CurrentPageType = new GarmeBex_Index(this);
                            break;
                        case (int)Theme.ZK:
                            // ZK requires country DE, with the same early-break rule.
                            if (GetCurrentCountry != Country.DE)
                                break;

                            UIDataLayerManager.CurrentTheme = Theme.ZK;
                            CurrentInterface = "ZahlKult";
                            CurrentPageType = ZK_MainFactory.GetInstance(this, true);
                            break;

                        case (int)Theme.TMThemeNumber2:
                            UIDataLayerManager.CurrentTheme = Theme.TMThemeNumber2;
                            CurrentInterface = "TM Theme 2";
                            // TM_IndexFactory.TMThemeNumber is a static value set before the page
                            // is built. The plain TM case does not touch it.
                            TM_IndexFactory.TMThemeNumber = 2;
                            CurrentPageType = new TM_Index<Pages.TM.Index2>(this);
                            break;

                        case (int)Theme.TMThemeNumber3:
                            UIDataLayerManager.CurrentTheme = Theme.TMThemeNumber3;
                            CurrentInterface = "TM Theme 3";
                            TM_IndexFactory.TMThemeNumber = 3;
                            CurrentPageType = new TM_Index<Pages.TM.Index3>(this);
                            break;

                        case (int)Theme.TMThemeNumber4:
                            UIDataLayerManager.CurrentTheme = Theme.TMThemeNumber4;
                            CurrentInterface = "TM Theme 4";
                            TM_IndexFactory.TMThemeNumber = 4;
                            CurrentPageType = new TM_Index<Pages.TM.Index4>(this);
                            break;

                        case (int)Theme.SollaTro:
                            // SollaTro shares the KZ-only rule with Tenge.
                            if (GetCurrentCountry != Country.KZ)
                                break;
                            UIDataLayerManager.CurrentTheme = Theme.SollaTro;
                            CurrentInterface="SollaTro";
                            CurrentPageType=SollaTroIndexFactory.GetInstance(this, true);
                            break;
                    }
                    
                    // Runs after any theme choice, including the defaults.
                    bAdvertismentTaskFirstRun = true;
                    Logs.AddMessageToLog("Тема интерфейса: " + CurrentInterface);
                }
                else
                    throw new InvalidOperationException("Контейнер для страниц уже был создан");
            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog(e);
                // The inner exception is logged as well, since a failure in a page constructor can
                // arrive wrapped.
                if (e.InnerException != null)
                    Logs.AddToExceptionLog(e.InnerException);

                Logs.AddToProgrammerLog("private void ShowInterface()");
            }
        }

        private void nWin_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Backspace and BrowserBack are marked handled in the tunnelling phase, before the
            // NavigationWindow can treat them as back navigation. The keyboard therefore cannot
            // step back through the journal.
            if (e.Key == Key.BrowserBack || e.Key == Key.Back)
            {
                e.Handled = true;
            }
        }

        private void nWin_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // MenuOnAlt is read from a fresh ClientSettings on every key press, while the
                // service window receives the shared clientsettings field.
                ClientSettings cs = new ClientSettings();

                // WPF reports the Alt key as Key.System, so this matches an Alt press when
                // MenuOnAlt is on. Every other key is ignored.
                if (e.Key.ToString() == "System" && cs.MenuOnAlt) // выхватываем комбинацию клавиатуры для отображения меню
                {
                    // Topmost is dropped so that the service window can appear above the browser
                    // window.
                    nWin.Topmost = false;
                    windows.MainWindowHelper.mainWindow = new windows.MainWindow(EncashmentDal, AgentDetailsDictionary, WalletForMainForm, PrinterForMainForm, DispenserForMainForm, SignalQuality, proxyBuilder.Adress, clientsettings, EncashmentCoinDal, MoneyDispenseDAL, WatchDogForMainForm, CoinSolve, Country.Default, PortsDict);

                    // The static flags on windows.MainWindow are read right after the service
                    // window is constructed and decide what follows. Close is checked first and
                    // ends the client.
                    if (windows.MainWindow.isClosedButtonPressed)
                    {
                        // полностью завершаем работу клиента

                        KillSattelite();
                        Dispose();
                        return;
                    }
                    else if (windows.MainWindow.isDeleteRestartButtonPressed)
                    {
                        if (System.Windows.Forms.MessageBox.Show("Вы действительно хотите удалить файл конфигурации и перезапустить программу?", "Внимание", System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK)
                        {
                            try
                            {
                                // The restart request goes out before person.dat is deleted. If
                                // the request cannot be made, the file stays and only a log line
                                // is written.
                                if (ReStartClient())
                                {
                                    System.IO.File.Delete("config\\person.dat");
                                    windows.BigInfoWindow ifWindow = new windows.BigInfoWindow(60);
                                    // Shown modally, so this handler waits here until that window
                                    // closes.
                                    ifWindow.ShowDialog();
                                    // Each branch clears its own flag, so a later Alt press does
                                    // not repeat the action.
                                    windows.MainWindow.isDeleteRestartButtonPressed = false;
                                    return;
                                }
                                else
                                {
                                    windows.MainWindow.isDeleteRestartButtonPressed = false;
                                    Logs.AddToProgrammerLog("Нет возможности отправить запрос спутнику на перезагрузку.");
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            windows.MainWindow.isDeleteRestartButtonPressed = false;
                        }
                    }
                    // This is a separate if, not an else-if. After a declined or failed restart
                    // request, the connection-reset flag is still checked in the same key press.
                    if (windows.MainWindow.isDeleteConnectionButtonPressed)
                    {
                        // отключаем связь с сервером
                        if (System.Windows.Forms.MessageBox.Show("Вы действительно хотите удалить файл настройки соединения и перезапустить программу?", "Внимание", System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK)
                        {
                            try
                            {
                                if (ReStartClient())
                                {
                                    // The same order applies here: InternetSettings.xml is removed
                                    // only after the restart request was accepted.
                                    System.IO.File.Delete("config\\InternetSettings.xml");
                                    windows.BigInfoWindow ifWindow = new windows.BigInfoWindow(60);
                                    ifWindow.ShowDialog();
                                    windows.MainWindow.isDeleteConnectionButtonPressed = false;
                                    return;
                                }
                                else
                                {
                                    windows.MainWindow.isDeleteConnectionButtonPressed = false;
                                    Logs.AddToProgrammerLog("Нет возможности отправить запрос спутнику на перезагрузку.");
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            windows.MainWindow.isDeleteConnectionButtonPressed = false;
                        }
                    }
                    // Rotates both encashment records and queues terminal task 1020. The flag is
                    // cleared whether or not this succeeds.
                    if (windows.MainWindow.isPersonDataCheched)
                    {
                        try
                        {
                            CreateNewIncassation();
                            CreateNewIncassationCoin();
                            TerminalTask.AddTask(1020);
                        }
                        catch (Exception ex)
                        {
                            Logs.AddToExceptionLog(ex);
                            Logs.AddToProgrammerLog("Ошибка во время создания нового файла инкасации");
                        }

                        windows.MainWindow.isPersonDataCheched = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("private void ShowInterface()");
                Logs.AddToExceptionLog(ex);
            }
        }
        /// <summary>
        /// проверяет, основная ли текущая страница
        /// </summary>
        /// <returns></returns>
        private bool ItIsMainPage()
        {
            // True only when CurrentPageType is an instance of one of the listed start-page types.
            // Any other page, or null, gives false.
            if (CurrentPageType is VELRELIN_Index ||
                CurrentPageType is NorteRia_Main ||
                CurrentPageType is Plat_Main ||
                CurrentPageType is Regional_Index ||
                CurrentPageType is Tenge_Main ||
                CurrentPageType is States.LotoTheme.LotoTheme_Index ||
                CurrentPageType is States.TourTheme.TourTheme_Index ||
                CurrentPageType is States.BankTheme.BankTheme_Index ||
                CurrentPageType is States.PinPadTheme.PinPad_Index ||
                CurrentPageType is TM_Index<Pages.TM.Index> ||
                CurrentPageType is GarmeBex_Index||
                CurrentPageType is TM_Index<Pages.TM.Index2> ||
                CurrentPageType is TM_Index<Pages.TM.Index3>)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Проверяет, что подана страница, где требуется ввести сумму платежа
        /// </summary>
        /// <returns></returns>
        private bool ItsEnterSummPage()
        {
            // Any page implementing IEnterMoney counts, whatever its theme; null gives false.
            return CurrentPageType is IEnterMoney;
        }

        public void ClearJornal()
        {
            try
            {
                // Removes back entries one at a time until CanGoBack is false, leaving the back
                // journal empty. Forward entries are not touched, and nothing happens when
                // nService is null.
                if (nService != null)
                    while (nService.CanGoBack)
                    {
                        nService.RemoveBackEntry();
                    }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
                Logs.AddToProgrammerLog("private void ClearJornal()");
            }
        }
        /// <summary>
        /// Делает пинг на сервер
        /// Используется для отладки
        /// </summary>
        private void MakePing()
        {
            // Sends 10000 Ping calls in sequence on the calling thread with fixed arguments, so
            // the caller waits for all of them.
            for (int i = 0; i < 10000; i++)
            {
                WebService.Ping(new long[] { 10L, 20L }, 100, 100, 100m, 5L, "BlueTheme", "Default", default(RouterService.EndPointsType));
            }
        }

        

        public void CreateNewIncassation()
        {
            // The old record is copied to an OLD file and then deleted. An OLD file that already
            // exists is overwritten.
            if (System.IO.File.Exists(Environment.CurrentDirectory + "\\db\\Encashments.dat"))
            {
                string incassa = Environment.CurrentDirectory + @"\db\Encashments.dat";
                string oldincass = Environment.CurrentDirectory + @"\db\EncashmentsOLD.dat";
                
                try
                {
                    File.Copy(incassa, oldincass, true);
                    // The delete is in the same try as the copy, so if the copy throws, the
                    // current file is left in place.
                    File.Delete(incassa);
                    Logs.AddMessageToLog("Имя файла старой купюрной инкассации было изменено.");
                }
                catch (Exception ex) 
                {
                    Logs.AddToProgrammerLog("Имя файла старой купюрной инкассации НЕ было изменено.");
                    Logs.AddToExceptionLog(ex);
                }
            }

            try
            {
                // A new EncashmentDAL replaces the field even when the rotation above failed. If
                // the constructor throws, the previous EncashmentDal stays in the field.
                EncashmentDal = new windows.Encashments.EncashmentDAL(PersonData.Data.Terminal_id, Country.Default);
                Logs.AddMessageToLog("Был создан новый файл купюрной инкассации.");
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Новый файл купюрной инкассации НЕ создан.");
                Logs.AddToExceptionLog(ex);
            }
        }

        public void CreateNewIncassationCoin()
        {
            if (System.IO.File.Exists(Environment.CurrentDirectory + "\\db\\EncashmentsCoin.dat"))
            {
                string incassaCoin = Environment.CurrentDirectory + @"\db\EncashmentsCoin.dat";
                string oldincassCoin = Environment.CurrentDirectory + @"\db\EncashmentsCoinOLD.dat";

                try
                {
                    // This follows the same copy-then-delete rotation as the bill record: an
                    // existing OLD file is overwritten.
                    File.Copy(incassaCoin, oldincassCoin, true);
                    // If the copy throws, this delete is skipped and the current coin file stays.
                    File.Delete(incassaCoin);
                    Logs.AddMessageToLog("Имя файла старой монетной инкассации было изменено.");
                }
                catch (Exception ex)
                {
                    Logs.AddToProgrammerLog("Имя файла старой монетной инкассации НЕ было изменено.");
                    Logs.AddToExceptionLog(ex);
                }
            }

            try
            {
                // As with the bill record, the new EncashmentCoinDAL is built even after a failed
                // rotation. A constructor failure keeps the previous EncashmentCoinDal.
                EncashmentCoinDal = new windows.EncashmentsCoin.EncashmentCoinDAL(PersonData.Data.Terminal_id, Country.Default);
                Logs.AddMessageToLog("Был создан новый файл монетной инкассации.");
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Новый файл монетной инкассации НЕ создан.");
                Logs.AddToExceptionLog(ex);
            }
        }
        #endregion
        
        #region Локальные расчет ТОП10 для Tenge

        /// <summary>
        /// Static auto-properties shared by every App instance in the process. The flag starts
        /// false and the balance starts at 0.
        /// </summary>
        internal static bool Task1004Executed { get; set; }
        public static decimal BalanceForLog { get; set; }

        #endregion

    }
}
