/*
 * Defines a base for instruction screens and one VELRELIN screen built on it. The base creates its
 * own page, fills in the provider's instructions on Inicialize and reports a fixed timeout with
 * refresh allowed. The VELRELIN screen reacts only to its Back button. Back rebuilds an entry
 * screen chosen from the previous page type or from the item's keyboard, and puts the current
 * account number back where the chosen page can take it.
 */
using pelranix;
using UI;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Base for provider instruction screens; the screen auto-refreshes after 60 seconds.
    /// </summary>
    public abstract class BaseInstructionPageType<T> : BasePageType<T>, IAutoRefresh where T : System.Windows.Controls.Page, Pages.IInstructionPage, new()
    {
        /// <summary>
        /// Each subclass picks the page that Handle switches to; the VELRELIN screen goes to the
        /// index.
        /// </summary>
        public abstract void Handle();

        protected BaseInstructionPageType(App app) : base(app)
        {
            // The new() constraint lets the base build the page itself, so subclasses never have
            // to assign Page.
            Page = new T();
        }

        /// <summary>
        /// The instruction text is only set when the last selected item is a ProviderItem; other
        /// items leave the page as it was built.
        /// </summary>
        public override void Inicialize()
        {
            string clientAccoutNumber = Application.CurrentAccountNumber;
            if (Application.LastItem is ProviderItem)
            {
                Page.SetProvider(Application.LastItem as ProviderItem);
            }
        }

        public int TimeOnPage
        {
            get { return 60; }
        }

        /// <summary>
        /// Refresh is allowed unconditionally here, unlike the payment accept screen, which allows
        /// it only while the sum is zero.
        /// </summary>
        public bool MayBeRefresh
        {
            get { return true; }
        }
    }

    public class VELRELIN_InstructionPage : BaseInstructionPageType<Pages.VELRELIN.Instruction>
    {
        public VELRELIN_InstructionPage(App app) : base(app)
        { }

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {

            // Only Back is handled, so Menu, Next and buttons of other types leave the current
            // page unchanged.
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Back)
                {
                    // The order of checks matters: the previous-page checks come before the
                    // keyboard check, so a previous bank entry page wins even for an AT item, and
                    // the two plain entry pages are reached only when the keyboard is not AT. If
                    // nothing matches, the page stays as it is.
                    if (Application.PreviewPageType is VELRELIN_BankEnterNumber)
                    {
                        Application.CurrentPageType = new VELRELIN_BankEnterNumber(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is VELRELIN_BankEnterNumber2)
                    {
                        Application.CurrentPageType = new VELRELIN_BankEnterNumber2(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is VELRELIN_BankEnterNumber3)
                    {
                        Application.CurrentPageType = new VELRELIN_BankEnterNumber3(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is VELRELIN_BankEnterNumber4)
                    {
                        Application.CurrentPageType = new VELRELIN_BankEnterNumber4(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is VELRELIN_FreeRequisitNumber)
                    {
                        Application.CurrentPageType = new VELRELIN_FreeRequisitNumber(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is VELRELIN_PhoneAndDocumentNumber)
                    {
                        Application.CurrentPageType = new VELRELIN_PhoneAndDocumentNumber(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.LastItem.Keyboard == pelranix.KeyBoardType.AT)
                    {
                        Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);
                        // The factory result is tested against two specific generic page types;
                        // any other type gives null and falls through.
                        var c = Application.CurrentPageType as BaseEnterNumberPageType<Pages.VELRELIN.BiblioTravel>;
                        if (c != null)
                        {
                            c.Page.SetNumber(Application.CurrentAccountNumber);
                            return;
                        }

                        var c1 = Application.CurrentPageType as BaseEnterNumberPageType<Pages.VELRELIN.PegasTouristik>;
                        if (c1 != null)
                        {
                            c1.Page.SetNumber(Application.CurrentAccountNumber);
                            return;
                        }

                        // Other factory pages are built again by a second call, which replaces the
                        // first instance without setting the number.
                        Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);
                    }
                    else if (Application.PreviewPageType is VELRELIN_AdvancedEnterNumber)
                    {
                        // These two pages are built without the current account number, unlike the
                        // pages above, which receive it in their constructor.
                        Application.CurrentPageType = new VELRELIN_AdvancedEnterNumber(Application);
                    }
                    else if (Application.PreviewPageType is VELRELIN_EnterNumber)
                    {
                        Application.CurrentPageType = new VELRELIN_EnterNumber(Application);
                    }

                }
            }
        }
    }
}
