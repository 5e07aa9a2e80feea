/*
 * Picks the entry screen for a provider and runs the generic entry screen used for providers with
 * the Individual keyboard type. The factory getPage checks the provider's keyboard type in a fixed
 * order. For the Individual type it tries a screen-size rule, then the multiform rule, then the
 * dpage table of page type names, then a few service ids and one label, and falls back to an
 * information page. The generic screen wraps the chosen page type and attaches an instruction
 * button handler when the page supports it. On Next it records the entered number and chooses an
 * authorization, refusal or validation screen.
 */
using System;
using ClientServer;
using pelranix;
using UI;
using UISlotControl;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Input;
using System.Security.Cryptography;
using devices;
using System.Windows.Threading;
using System.Windows;
using Integrator.States.Common.Qiwi;
using Integrator.States.Banner.Church;
using Pages;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Entry screen for providers with their own individual page type.
    /// </summary>
    public class VELRELIN_IndividualEnterNumber<T> : BaseEnterNumberPageType<T>
    where T : System.Windows.Controls.Page, Pages.IEnterNumberPage, new()
    {
        public VELRELIN_IndividualEnterNumber(App app) : base(app) { }

        /// <summary>
        /// Base initialization runs before the handler is attached. Pages without instructions give
        /// null from the cast and get no handler. Each Inicialize call adds one more subscription.
        /// </summary>
        public override void Inicialize()
        {
            base.Inicialize();
            var instrPage = Page as Pages.IInstructionProviderPage;
            if (instrPage != null)
                instrPage.onInstructionButtonClick += instrPage_onInstructionButtonClick;
        }

        /// <summary>
        /// Only the instruction control button opens the instruction page; any other control button
        /// is ignored.
        /// </summary>
        void instrPage_onInstructionButtonClick(ControlButton obj)
        {
            if (obj is VELRELINControlButton_Instruction)
            {
                Application.CurrentPageType = new VELRELIN_InstructionPage(Application);
            }
        }


        /// <summary>
        /// On timeout the screen returns to the index without storing the number or starting a
        /// payment.
        /// </summary>
        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        /// <summary>
        /// Only VELRELIN navigation buttons are handled; any other button does nothing.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                // Back from accreditation reopens the provider list for item 412.
                if (obj is VELRELINNavigationButton_AccredatationBack)
                {
                    // LastItem is replaced before the provider list page is built, so that page is
                    // created while LastItem already holds item 412 and the previous provider is
                    // dropped.
                    Application.LastItem = Application.UIDataLayerManager.GetItemById(412);
                    Application.CurrentPageType = new VELRELIN_Pages(Application);

                }
                else if (obj is VELRELINNavigationButton_AccredatationSend)
                {
                    // Sending the accreditation goes straight to the payment accept page, without
                    // the authorization and validation steps used by Next.
                    Application.CurrentPageType = new VELRELIN_PaymentAccept(Application);
                }
                else if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    // Menu and Back both return to the index without storing the entered number.
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    try
                    {
                        // Every entered number is stored in the passport payments repository;
                        // failures are ignored and do not block payment.
                        var accNumber = (Pages.IEnterNumberPage)Page;
                        // T is constrained to IEnterNumberPage, so the cast succeeds whenever Page
                        // is set, and the null check guards only an unset page.
                        if (accNumber != null)
                        {
                            PassportPaymentsRepository.Instance.AddToDBase(accNumber.AccountNumber);
                        }
                    }
                    catch (Exception)
                    {
                      
                    }

                    // LastItem must be a ProviderItem here. This cast sits outside the try block,
                    // so for any other item the exception leaves the handler and no page is
                    // chosen.
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        // The service id is read once and compared against each rule in turn, and
                        // the first match picks the page.
                        string service_id = ((ProviderItem)Application.LastItem).Service_Id;
                        // Order matters: invoice providers, then online tour checks, then single
                        // service ids, then generic authorization.
                        if (ClientServer.Invoice.IsInvoiceProvider(service_id))
                        {
                            Application.CurrentPageType = new VELRELIN_AuthorizationEx(Application);

                        }
                        else
                        if (ClientServer.TourProviders.IsRapidaOnlineCheck(service_id))
                        {
                            Application.CurrentPageType = new VELRELIN_TravelAuthorization(Application);

                        }
                        else
                        if (service_id == "6067")
                        {
                            // This one service id gets the price authorization page.
                            Application.CurrentPageType = new VELRELIN_AuthorizationPrice(Application);
                        }
                        else
                        if (service_id == "4406g" || service_id == "4406h" || service_id == "6050")
                        {
                            // These three ids share one authorization screen.
                            Application.CurrentPageType = new VELRELIN_RapidaAuthorization(Application);
                        }
                        else
                        {
                            // A provider that needs authorization and matches none of the rules
                            // above gets the generic authorization page.
                            Application.CurrentPageType = new VELRELIN_Authorization(Application);
                        }
                    }
                    else
                    {
                        // Some cards are refused here with an information page instead of the
                        // payment check.
                        if (BanVtb24())
                            Application.CurrentPageType = new VELRELIN_InformationPage(Application, "Прием платежа невозможен для указанной карты. Приносим извинения за неудобство");
                        else
                            Application.CurrentPageType = new VELRELIN_Validate(Application);
                    }
                }
            }
        }

        /// <summary>
        /// Base clean-up runs first. The page is disposed only when its type implements
        /// IDisposable, and pages that don't are left as they are.
        /// </summary>
        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            IDisposable toDispose = Page as IDisposable;
            if (toDispose != null)
            {
                toDispose.Dispose();
            }
        }
    }

    /// <summary>
    /// The factory keeps no state except the dpage table, which the shown code only reads. Each
    /// call to getPage builds a new page object.
    /// </summary>
    public static class VELRELIN_EnterNumberFactory
    {
        /// <summary>
        /// Chooses the entry screen by keyboard type; returns null when the item is not a provider.
        /// </summary>
        public static IBasePageType getPage(pelranix.MenuItem item, App app)
        {

            // An item that is not a provider gives null, so callers must handle a null result.
            ProviderItem provider = item as ProviderItem;

            if (provider == null)
                return null;

            // Keyboard types are checked one by one and the first match returns. For example,
            // phone gives the mobile entry screen, and numeric gives the plain entry screen.
            if (provider.Keyboard == KeyBoardType.phone)
            {
                return new VELRELIN_MobileEnterNumber(app);
            }

            if (provider.Keyboard == KeyBoardType.numeric)
            {
                return new VELRELIN_EnterNumber(app);
            }

            if (provider.Keyboard == KeyBoardType.advanced)
            {
                 
                return new VELRELIN_AdvancedEnterNumber(app);
            }
            if (provider.Keyboard == KeyBoardType.bank1)
            {
                // The bank screens and the other screens built with a second constructor argument
                // get an empty string for that argument.
                return new VELRELIN_BankEnterNumber(app, "");
            }
            if (provider.Keyboard == KeyBoardType.bank2)
            {
                return new VELRELIN_BankEnterNumber2(app, "");
            }
            if (provider.Keyboard == KeyBoardType.bank3)
            {
                return new VELRELIN_BankEnterNumber3(app, "");
            }
            if (provider.Keyboard == KeyBoardType.bank4)
            {
                return new VELRELIN_BankEnterNumber4(app, "");
            }
            // The leto keyboard type leads to the slot-lottery server connection page instead of a
            // number entry screen.
            if (provider.Keyboard == KeyBoardType.leto)
            {
                return new Integrator.States.VELRELIN.SlotLoto.VELRELIN_ConnectToServerPage(app);
            }
            if (provider.Keyboard == KeyBoardType.tourlo)
            {
                return new VELRELIN_TravelEnterNumber(app, "");
            }
            if (provider.Keyboard == KeyBoardType.freeRequisit)
            {
                return new VELRELIN_FreeRequisitNumber(app, "");
            }
            if (provider.Keyboard == KeyBoardType.phoneAndDocument)
            {
                return new VELRELIN_PhoneAndDocumentNumber(app, "");
            }

            if (provider.Keyboard == KeyBoardType.musicterminal)
            {
                return new VELRELIN_MusicTerminal(app);
            }

            // The Individual rules are checked in this order: screen size, multiform, the dpage
            // table, then service ids and the label. The first match wins.
            if (provider.Keyboard == KeyBoardType.Individual)
            {
                // At 1280x1024 this visualization gets a dedicated service select before any other
                // rule.
                if (MonitorSizeHelper.Is1280on1024 && provider.VisualizationID == 559999)
                {
                    return new Church_ServiceSelect(app);
                }

                // Multiform ids use the shared multi form, except -2955 which has its own page in
                // the table below.
                if (MultiFormFactory.IsMultiform(provider.VisualizationID) && provider.VisualizationID != -2955)
                {
                    return new VELRELIN_IndividualEnterNumber<Pages.VELRELIN.MultiForm>(app);
                }

                // Example: id 10105 is not multiform and is found here. Type.GetType resolves the
                // Horoscope page type from the Pages assembly, and the result is the generic entry
                // screen over that type.
                if (dpage.ContainsKey(provider.VisualizationID))
                {
                    // The type name is resolved at run time; a wrong entry makes Type.GetType
                    // return null and MakeGenericType throw.
                    Type t = Type.GetType(dpage[provider.VisualizationID]);
                    // The open generic type is closed over the resolved page type. MakeGenericType
                    // also throws when that type breaks the Page, IEnterNumberPage or new()
                    // constraints.
                    Type gt = typeof(VELRELIN_IndividualEnterNumber<>);
                    Type g = gt.MakeGenericType(t);
                    // Activator calls the constructor that takes one App argument, and the new
                    // object is cast to IBasePageType for the caller.
                    return (IBasePageType)Activator.CreateInstance(g, app);
                }

                // The service id and label rules apply only when the visualization id matched none
                // of the rules above.
                if (provider.Service_Id == "500")
                {
                    return new Integrator.States.Common.Qiwi.Qiwi_EnterNumber(app);
                }
                if (provider.Service_Id == "5999")
                {
                    return new Integrator.States.Common.LorraRel.LorraRel_Promo(app);
                }
                // This label gets a fixed information page instead of an entry screen.
                if (provider.Label == "18+.com")
                {
                    return new VELRELIN_InformationPage(app, "Данный раздел работает только ночью!");
                }

                // An Individual provider that matches no rule gets an information page, not null.
                return new VELRELIN_InformationPage(app, "Извините! Данный провайдер на этой теме не поддерживается!");
            }

            // A keyboard type not listed above also ends at an information page; in this method
            // only a non-provider item gives null.
            return new VELRELIN_InformationPage(app, "Извините! Данная категория провайдеров на этой теме не поддерживается!");
        }

        /// <summary>
        /// Maps visualization ids to assembly-qualified page type names; each must satisfy the page
        /// constraints of the generic entry screen.
        /// </summary>
        private static Dictionary<long, string> dpage = new Dictionary<long, string>
        {
             {4037, "Pages.VELRELIN.RuCenter, Pages"},
             {4215, "Pages.VELRELIN.TravelOperationPegas, Pages"},
             {4184, "Pages.VELRELIN.TravelOperation2, Pages"},
             {4176, "Pages.VELRELIN.TravelOperation2, Pages"},
             {4234, "Pages.VELRELIN.TravelOperation2, Pages"},
             {4484, "Pages.VELRELIN.PegasTouristik, Pages"},
             {4447, "Pages.VELRELIN.BiblioTravel, Pages"},
             {4605, "Pages.VELRELIN.CoralTravel, Pages"},
             {10106, "Pages.VELRELIN.Anekdot, Pages"},
             {6179, "Pages.VELRELIN.CreditCard, Pages"},
             {6180, "Pages.VELRELIN.CreditCard, Pages"},
             {4639, "Pages.VELRELIN.ContactTravel, Pages"},
             {4600, "Pages.VELRELIN.TuiTour, Pages"},
             {10105, "Pages.VELRELIN.Horoscope, Pages"},
             {5033, "Pages.VELRELIN.CreditCard, Pages"},
             {5533, "Pages.VELRELIN.CreditCard, Pages"},
             {4623, "Pages.VELRELIN.TroykaHolding, Pages"},
             {4996, "Pages.VELRELIN.AccreditationInfo, Pages"},
             {4997, "Pages.VELRELIN.AccreditationRequest, Pages"},
             {4998, "Pages.VELRELIN.TourAgencyMessageSend, Pages"},
             {4709, "Pages.VELRELIN.ContactTravel, Pages"},
             {4710, "Pages.VELRELIN.ContactTravel, Pages"},
             {4711, "Pages.VELRELIN.ContactTravel, Pages"},
             {4712, "Pages.VELRELIN.ContactTravel, Pages"},
             {4713, "Pages.VELRELIN.ContactTravel, Pages"},
             {4714, "Pages.VELRELIN.ContactTravel, Pages"},
             {4716, "Pages.VELRELIN.ContactTravel, Pages"},
             {4238, "Pages.VELRELIN.ContactTravel, Pages"},
             {4728, "Pages.VELRELIN.FMS, Pages"},
             {9265, "Pages.VELRELIN.Rostelecom, Pages"},
             {9266, "Pages.VELRELIN.Rostelecom, Pages"},
             {5105, "Pages.VELRELIN.MFC, Pages"},
             {4702, "Pages.VELRELIN.GIBDD, Pages"},
             {-2955, "Pages.VELRELIN.RosTechInvent, Pages"},
             {4800, "Pages.VELRELIN.StolotoKeyboard, Pages"},
             {4842, "Pages.VELRELIN.GIBDDKBK, Pages"},
             {2865, "Pages.VELRELIN.QiwiCard, Pages"},
                                              
        };
    }
}
