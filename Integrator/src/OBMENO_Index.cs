/*
 * Sets up and drives the OBMENO-theme index screen. The constructor adjusts the page from state
 * and client settings: it hides the LorraRel wallet button when the wallet is banned, shows
 * weather when enabled, and shows an action label when NPaymentAction is set. A click on a
 * navigation button replaces Application.CurrentPageType with the next state. Before opening
 * number entry, a button first loads Application.LastItem, because the entry factory builds its
 * page from that item. DownloadComplete drops any leftover payment sum, and Dispose releases the
 * refresh timer reference.
 */
using System;
using UI;
using Pages.OBMENO;
using pelranix;


namespace Integrator
{
    public class OBMENO_Index : BaseIndexPageType<Index>
    {
        public OBMENO_Index(App app)
            : base(app)
        {
            //Если кошелек в бане, то скрываем кнопку кошелька
            if (app.LorraRelIsBan)
            {
                Page.IsLorraRel = false;
            }

            //Добавление/скрытие погоды
            if (app.clientsettings.ShowWeather)
            {
                VisualizeWeather(true);                
            }

            // A zero NPaymentAction means no label; any other value is passed to the page
            // unchanged.
            if (app.clientsettings.NPaymentAction != 0)
            {
                Page.OnActionLabel(app.clientsettings.NPaymentAction);
            }
        }

        public override void Handle()
        {
            //плохой вариант, но ... 
            //необходимо для того, чтоб не было рекурсивного запуска индексной страницы 
            // (т.к. фабрика может передать сюда же управление, а оно изначально и должно быть тут, 
            //но происходит глюк с обновлением)
            if (Application.CurrentPageType is OBMENO_Index)
            {
                // The swap happens only when this type is already current, so a call made while
                // another state is current does nothing. The factory supplies the instance rather
                // than this object being reused.
                Application.CurrentPageType = OBMENO_IndexFactory.GetInstance(Application);
            }
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();

            // A nonzero sum left from an earlier session is cleared once the index page finishes
            // loading, so the next payment starts from zero.
            if (Application.CurrentPaymentSum != 0)
            {
                Application.ClearCurrentPayment();
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            // Cleared after the base cleanup, so this state keeps no timer reference once
            // disposed.
            RTimer = null;
        }

        protected override void iiPage_onControlButtonClick(UI.ControlButton obj)
        {
            try
            {
                // The subtype tests are separate ifs, not else-ifs, so a button class that matched
                // several of them would have its state set by the last match.
                if (obj is VELRELINControlButton)
                {
                    if (obj is VELRELINControlButton_IndexServices)
                    {
                        Application.CurrentPageType = new Regional_Main(Application);
                    }

                    if (obj is VELRELINControlButton_IndexOffer)
                    {
                        Application.CurrentPageType = new Regional_OfferPage(Application);
                    }

                    if (obj is VELRELINControlButton_IndexBank)
                    {
                        Application.LastItem = Application.UIDataLayerManager.GetBank();
                        Application.CurrentPageType = new Regional_Pages(Application);
                    }

                    if (obj is VELRELINControlButton_OBMENO)
                    {
                        Application.CurrentPageType = new OBMENO_Pages(Application);
                    }
                    if (obj is VELRELINControlButton_OBMENOBank)
                    {
                        // LastItem must be assigned before the factory call, which takes it as the
                        // item the number-entry page is built for; the item with id 6206 is used
                        // here.
                        Application.LastItem = Application.UIDataLayerManager.GetItemById(6206);
                        Application.CurrentPageType = Regional_EnterNumberFactory.getPage(Application.LastItem, Application);
                    }

                    if (obj is VELRELINControlButton_LorraRel)
                    {
                        // On a 1280x1024 screen the wallet button opens number entry for item
                        // 5999; any other screen size opens the compact promo page instead.
                        if (MonitorSizeHelper.Is1280on1024)
                        {
                            Application.LastItem = Application.UIDataLayerManager.GetItemById(5999);
                            Application.CurrentPageType = Regional_EnterNumberFactory.getPage(Application.LastItem, Application);
                        }
                        else
                        {
                            Application.CurrentPageType = new States.Common.LorraRel.LorraRel_PromoMini(Application);
                        }

                    }
                }
            }
            catch (Exception exc)
            {
                // An exception in any navigation step is written to the programmer and exception
                // logs, and the index page stays current.
                Logs.AddToProgrammerLog("iiPage_onControlButtonClick");
                Logs.AddToExceptionLog(exc);
            }
        }
    }
}
