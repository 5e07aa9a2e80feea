/*
 * Picks and builds the payment page for a provider from its keyboard type, passing on the page
 * mode and an optional payment to prefill. Multiform and AllSimbols providers go through three
 * further choices in order: a fixed page for one service ID, a multiform model found by
 * VisualizationID, then a page type named in RoutesHelper.Routes. Unmatched cases return null.
 */
using System;
using pelranix;
using WinClient.DataLayer;
using WinClient.UI;

namespace WinClient.Helpers
{
    public static class PaymentWindowFactory
    {
        public static UI.PaymentWindows.PaymentPage GetPage(ProviderItem providerItem,
            PageType pageType = PageType.Pay, PaymentDto payment = null)
        {
            if (providerItem == null)
            {
                // A null provider is rejected with an ArgumentException that has no message.
                throw new ArgumentException();
            }

            // Stays null for keyboard types not listed and for multiform providers that match
            // neither lookup, so callers can get null back.
            UI.PaymentWindows.PaymentPage page = null;

            switch (providerItem.Keyboard)
            {
                case KeyBoardType.Mobile:
                    page = new UI.PaymentWindows.Mobile(providerItem, pageType, payment);
                    break;
                case KeyBoardType.RusToEng:
                case KeyBoardType.Numbers:
                    page = new UI.PaymentWindows.AnyProvider(providerItem, pageType, payment);
                    break;
                case KeyBoardType.BankPage:
                    page = new UI.PaymentWindows.Bank(providerItem, pageType, payment);
                    break;
                case KeyBoardType.Bank2Page:
                    page = new UI.PaymentWindows.Bank2(providerItem, pageType, payment);
                    break;
                case KeyBoardType.Bank3Page:
                    page = new UI.PaymentWindows.Bank3(providerItem, pageType, payment);
                    break;
                case KeyBoardType.Travel:
                    page = new UI.PaymentWindows.TravelPage(providerItem, pageType, payment);
                    break;
                case KeyBoardType.Multiform:
                case KeyBoardType.AllSimbols:
                    // A provider whose Service_Id is "6055" always gets the Unistream page. It is
                    // returned directly, before both lookups.
                    if (providerItem.Service_Id == "6055")
                    {
                        return new UI.PaymentWindows.Unistream(providerItem, pageType, payment);
                    }
                    
                    // A multiform model for the VisualizationID takes priority over a route entry
                    // with the same ID.
                    if (MultiFormFactory.IsMultiform(providerItem.VisualizationID))
                    {
                        UI.PaymentWindows.MultiForm.MultiFormModel formModel = 
                            MultiFormFactory.GetModel(providerItem.VisualizationID);

                        page = new UI.PaymentWindows.MultiForm.MultiFormWindow(providerItem, formModel, pageType, payment);
                    }
                    else if (RoutesHelper.Routes.ContainsKey(providerItem.VisualizationID))
                    {
                        // The route value is a type name resolved by reflection. If it cannot be
                        // resolved, Type.GetType returns null and CreateInstance throws. The type
                        // needs a constructor taking the provider, the page type and the payment.
                        Type t = Type.GetType(RoutesHelper.Routes[providerItem.VisualizationID]);
                        page = (UI.PaymentWindows.PaymentPage)Activator.CreateInstance(t, providerItem, pageType, payment);
                    }
                    break;
            }
            return page;
        }
    }
}
