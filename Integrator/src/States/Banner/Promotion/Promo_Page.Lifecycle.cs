/*
 * Shows a promotion banner, remembers which page opened it, and on exit or timeout sends the user
 * back to the index of that page's flow. Inicialize stores Application.PreviewPageType in a shared
 * global only when nothing is stored yet, and Handle reads that value later. The exit button and
 * the IAutoRefresh timeout both end in Handle. The page reports a TimeOnPage of 25, and
 * MayBeRefresh follows RefreshIsNeed. The constructor also sets the remaining time of
 * closeDeepIncassationTimer.
 */
namespace Integrator.States.Banner.Promotion
{
    using System;
    using Pages.Banner.Promo;

    public partial class Promo_Page : BasePageType<Pages.Banner.Promo.Promotion>, IAutoRefresh
    {
        public Promo_Page(App app, int bannerNumber)
            : base(app)
        {
            // The page is built for the given banner number, and the same number is kept in
            // _promoNumber.
            Page = new Pages.Banner.Promo.Promotion(bannerNumber);
            // The exit button runs the same Handle as the auto-refresh path, so both leave the
            // banner the same way.
            Page.onPromoExitButtonClick += new Action(Page_onPromoExitButtonClick);
            _promoNumber = bannerNumber;

            //Под время промо должна закрыться углубленная инкассация если в настройках таймаут не будет меньше времени показа промо
            App.closeDeepIncassationTimer.CurrentTimeRemains = 120;
        }

        private void Page_onPromoExitButtonClick()
        {
            Handle();
        }

        public override void Inicialize()
        {
            // Only the first page is saved, so moving between promo pages keeps the original
            // return target. Nothing in this class clears the value.
            if (Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage == null)
                Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        #region IAutoRefresh Members

        public int TimeOnPage
        {
            get { return 25; }
        }

        public void Handle()
        {
            // With nothing saved, Handle does nothing and the banner stays on screen.
            if (Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage != null)
            {
                // Any page from the VELRELIN flow leads back to the VELRELIN index, and the same goes for
                // Regional. Pages from other systems leave the screen as it is.
                if (Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is VELRELIN_Index
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is VELRELIN_Main
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is VELRELIN_EnterNumber
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is VELRELIN_MobileEnterNumber
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is VELRELIN_Validate
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is VELRELIN_PaymentAccept)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is Regional_Index
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is Regional_Main
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is Regional_EnterNumber
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is Regional_MobileEnterNumber
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is Regional_Validate
                    || Pages.Banner.Promo.GlobalValues.PaymentSystemIndexPage is Regional_PaymentAccept)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        #endregion

        #region IAutoRefresh Members


        public bool MayBeRefresh
        {
            // Refresh permission comes from the base class's RefreshIsNeed, whereas the other
            // banner pages always return true.
            get { return RefreshIsNeed; }
        }

        #endregion
    }
}
