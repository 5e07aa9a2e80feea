/*
 * Promo number-entry page that takes the base entry behaviour and, on timeout, sends the
 * collection event to the state machine instead of going to a page.
 */
using Pages.Banner;
using pelranix;


namespace Integrator.States.Banner.Promotion
{
    public class Promo_EnterNumber: BaseEnterNumberPageType<PromoNumberKeyboard>
    {
        public Promo_EnterNumber(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            App.SM.SendExternalEvent(this, new ExternalEventArgs((int)SMExternalEventType.ExtInkass));
        }

        protected override bool page_onNeedValidateMultiformField(MultiForm.Model.ValidationEventArgs args)
        {
            return Application.ValidateMultiformField(args);
        }

        /// <summary>
        /// Left empty, so neither the page nor the base page type is disposed here.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
