/*
 * Lays out a navigation bar with three slots (left, center, right), each holding a real button and
 * a placeholder element, and routes clicks on the real buttons to subscribers. PrepareView picks
 * which of the six elements are visible for a page type, sets some captions, and records the page
 * in currentPage. The three MouseDown handlers read currentPage to choose which NavigationButton
 * object to raise through onNavigationButtonClick, so PrepareView must run for a page before its
 * clicks are routed as that page expects. SetText and SetText2 write captions and arrow shapes,
 * and SetText2 also undoes the LegalSupportPay layout when PrepareView moves to another page.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace UI
{
    public partial class PlatNavigationPanel : UserControl, IComponentConnector
    {
        #region Поля
        // Перечисление для хранения текущего открытого окна
        private EnumPageType currentPage;
        #endregion

        public PlatNavigationPanel()
        {
            // InitializeComponent loads the markup that creates the buttons, placeholders,
            // captions and arrow polygons; every property and method below dereferences those
            // elements, so calling them before this would hit null fields.
            InitializeComponent();
        }

        #region Методы
        /// <summary>
        /// Lays out the bar for page and then records it as currentPage. The record is written only
        /// after the switch, so an unknown page throws ArgumentException and leaves currentPage on
        /// the previous page, although the LegalSupportPay reset at the top has already run by
        /// then. Example: going from LegalSupportPay to Enter_Number first puts НАЗАД and the first
        /// arrow back on the left button, then shows the left and center buttons and the right
        /// placeholder.
        /// </summary>
        public void PrepareView(EnumPageType page)
        {
            // A case sets only the elements it names. Any element it leaves out keeps whatever
            // visibility and caption an earlier page gave it; only what LegalSupportPay changed on
            // the left button is put back when another page follows it.
            if (currentPage == EnumPageType.LegalSupportPay && page != EnumPageType.LegalSupportPay)
                SetText2(EnumNavigationButtonNorteRia.Back);
            switch (page)
            {
                // Index and Main only hide the three real buttons; the placeholders keep whatever
                // visibility the previous page gave them.
                case EnumPageType.Index:
                case EnumPageType.Main:
                    RightButtonVisibility = LeftButtonVisibility = CenterButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.Enter_Number:
                    RightEmptyButtonVisibility = LeftButtonVisibility = CenterButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = LeftEmptyButtonVisibility = CenterEmptyButtonVisibility = Visibility.Hidden;
                    break;
                // Validate_Confirm and OnLineAuth get the same layout as Index and Main, with the
                // placeholders left untouched.
                case EnumPageType.Validate_Confirm:                       
                case EnumPageType.OnLineAuth :
                    RightButtonVisibility = LeftButtonVisibility = CenterButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.Payment_Accept:
                    // Within this class, only Enter_Summ and LegalSupportPay write the right
                    // caption after this, so it reads ВПЕРЕД until one of them runs.
                    SetText("ВПЕРЕД", EnumNavigationButtonNorteRia.Next);
                    // All five other elements are hidden, so the right button is the only thing
                    // shown in the bar.
                    RightEmptyButtonVisibility = LeftButtonVisibility = CenterButtonVisibility = LeftEmptyButtonVisibility = CenterEmptyButtonVisibility = Visibility.Hidden;
                    RightButtonVisibility = Visibility.Visible;
                    break;
                case EnumPageType.Enter_Summ:
                    // The right caption is set to ОПЛАТИТЬ while the right button itself is
                    // hidden; on this page the payment click comes from the center button, which
                    // centerButton_MouseDown maps to PlatNavigationButton_Pay.
                    SetText("ОПЛАТИТЬ", EnumNavigationButtonNorteRia.Pay);
                    RightEmptyButtonVisibility = LeftEmptyButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = LeftButtonVisibility = Visibility.Hidden;
                    CenterEmptyButtonVisibility = Visibility.Hidden;
                    CenterButtonVisibility = Visibility.Visible;
                    break;
                // Pages shows the real center button between the left and right placeholders.
                case EnumPageType.Pages:
                    RightEmptyButtonVisibility = CenterButtonVisibility = LeftEmptyButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = CenterEmptyButtonVisibility = LeftButtonVisibility = Visibility.Hidden;
                    break;
                // Offer shows only the real left button, with placeholders in the center and right
                // slots.
                case EnumPageType.Offer :
                    LeftButtonVisibility = CenterEmptyButtonVisibility = RightEmptyButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = LeftEmptyButtonVisibility = CenterButtonVisibility = Visibility.Hidden;
                    break;              
                // Commission uses the same layout as Offer: a real left button and two
                // placeholders.
                case EnumPageType.Commission:
                    RightEmptyButtonVisibility = LeftButtonVisibility = CenterEmptyButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = CenterButtonVisibility = LeftEmptyButtonVisibility = Visibility.Hidden;
                    break;
                // NotEnable, FindProviderPages and PrintCheckDuplicate share one layout:
                // placeholders on the sides and a real center button.
                case EnumPageType.NotEnable:
                    RightEmptyButtonVisibility = LeftEmptyButtonVisibility = CenterButtonVisibility = Visibility.Visible;
                    LeftButtonVisibility = RightButtonVisibility = CenterEmptyButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.FindProviderPages:
                    RightEmptyButtonVisibility = LeftEmptyButtonVisibility = CenterButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = LeftButtonVisibility = CenterEmptyButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.PrintCheckDuplicate:
                    RightEmptyButtonVisibility = LeftEmptyButtonVisibility = CenterButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = LeftButtonVisibility = CenterEmptyButtonVisibility = Visibility.Hidden;
                    break;
                // All three real buttons are shown, and the left caption becomes ФИСКАЛЬНЫЙ ЧЕК.
                // In this class, only SetText2 writes the left caption again.
                case EnumPageType.FiscalCheckPreview:
                    CenterEmptyButtonVisibility = Visibility.Hidden;
                    LeftEmptyButtonVisibility = RightEmptyButtonVisibility = Visibility.Hidden;
                    RightButtonVisibility = CenterButtonVisibility = LeftButtonVisibility = Visibility.Visible;
                    SetText("ФИСКАЛЬНЫЙ ЧЕК", EnumNavigationButtonNorteRia.FiscalCheckPreview);
                    break;
                // Only placeholders are shown, and none of the click handlers has a
                // FiscalCheckOnline case.
                case EnumPageType.FiscalCheckOnline:
                    CenterEmptyButtonVisibility = Visibility.Visible;
                    LeftEmptyButtonVisibility = RightEmptyButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = CenterButtonVisibility = LeftButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.LegalSupportPay:
                    // Left and right real buttons are shown with their placeholders hidden.
                    // SetText2 below sets both of their captions.
                    RightEmptyButtonVisibility = Visibility.Hidden;
                    LeftEmptyButtonVisibility = Visibility.Hidden;
                    RightButtonVisibility = LeftButtonVisibility = Visibility.Visible;
                    CenterEmptyButtonVisibility = Visibility.Hidden;
                    CenterButtonVisibility = Visibility.Visible;  
                    // currentPage is set to LegalSupportPay after this call, and that is what
                    // makes the next PrepareView for a different page run the Back reset.
                    SetText2(EnumNavigationButtonNorteRia.LegalSupportPay);
                    break;
                default:
                    // Any page type without a case here is rejected; the message means invalid
                    // argument.
                    throw new ArgumentException("Некорректный аргумент");
            }
            // Stored last, so the click handlers and the reset check at the top of the next call
            // compare against the page that was actually laid out.
            currentPage = page;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Each of the six visibility properties forwards straight to one named element's
        /// Visibility, with no check or side effect. PrepareView is their writer in this class, but
        /// because they are public, other code can change the layout until the next PrepareView
        /// call.
        /// </summary>
        public Visibility LeftButtonVisibility
        {
            get
            {
                return this.leftButton.Visibility;
            }
            set
            {
                this.leftButton.Visibility = value;
            }
        }

        public Visibility RightButtonVisibility
        {
            get
            {
                return this.rightButton.Visibility;
            }
            set
            {
                this.rightButton.Visibility = value;
            }
        }
        public Visibility CenterButtonVisibility
        {
            get
            {
                return this.centerButton.Visibility;
            }
            set
            {
                this.centerButton.Visibility = value;
            }
        }

        /// <summary>
        /// The Empty properties target the placeholder elements that PrepareView usually shows in a
        /// slot whose real button is hidden.
        /// </summary>
        public Visibility LeftEmptyButtonVisibility
        {
            get
            {
                return this.leftEmptyButton.Visibility;
            }
            set
            {
                this.leftEmptyButton.Visibility = value;
            }
        }

        public Visibility RightEmptyButtonVisibility
        {
            get
            {
                return this.rightEmptyButton.Visibility;
            }
            set
            {
                this.rightEmptyButton.Visibility = value;
            }
        }

        public Visibility CenterEmptyButtonVisibility
        {
            get
            {
                return this.centerEmptyButton.Visibility;
            }
            set
            {
                this.centerEmptyButton.Visibility = value;
            }
        }
        #endregion

        #region Обработчик событий
        #region Бордер VELRELIN
        //left
        private void leftButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The NavigationButton raised is chosen by currentPage, not by the caption showing.
            // Pages with no case here, such as Main or Enter_Summ, make a left click do nothing.
            // Each branch checks for subscribers first, so with none attached the click is
            // ignored.
            switch (currentPage)
            {
                case EnumPageType.Enter_Number:
                    if (onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Back());
                    break;
                case EnumPageType.Pages:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Back());
                    break;
                case EnumPageType.Commission:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Back());
                    break;
                case EnumPageType.OnLineAuth:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Back());
                    break;
                case EnumPageType.Offer:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Back());
                    break;
                // Raises PlatNavigationButton_FiscalCheckPreview, which matches the left caption
                // PrepareView sets for this page.
                case EnumPageType.FiscalCheckPreview:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_FiscalCheckPreview());
                    break;
                // On this page both side buttons read ОПЛАТИТЬ. They are told apart only by the
                // bool passed to PlatNavigationButton_LegalSupportPay: true from the left button,
                // false from the right.
                case EnumPageType.LegalSupportPay:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_LegalSupportPay(true));
                    break;
            }
        }

        //center
        private void centerButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Most pages map the center button to Menu; Enter_Summ maps it to Pay, Commission to
            // Back and LegalSupportPay to VELRELINNavigationButton_Pay. Pages without a case raise
            // nothing.
            switch (currentPage)
            {
                case EnumPageType.Enter_Number:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Menu());
                    break;
                case EnumPageType.Enter_Summ:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Pay());
                    break;
                case EnumPageType.Pages:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Menu());
                    break;         
                case EnumPageType.OnLineAuth:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Menu());
                    break;

                case EnumPageType.NotEnable:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Menu());
                    break;
                case EnumPageType.Commission:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Back());
                    break;
                case EnumPageType.FindProviderPages:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Menu());
                    break;
                case EnumPageType.PrintCheckDuplicate:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Menu());
                    break;
                case EnumPageType.FiscalCheckPreview:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Menu());
                    break;
                // VELRELINNavigationButton_Pay is a different type from the
                // PlatNavigationButton_Pay used on Enter_Summ, so a subscriber can tell the two
                // payment actions apart by type.
                case EnumPageType.LegalSupportPay:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new VELRELINNavigationButton_Pay());
                    break;
            }
        }

        //right
        private void rightButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The right button raises Next on Enter_Number, Payment_Accept, Pages, OnLineAuth and
            // FiscalCheckPreview, Pay on Enter_Summ, and the false variant on LegalSupportPay.
            switch (currentPage)
            {
                case EnumPageType.Enter_Number:                 
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Next());
                    break;
                case EnumPageType.Enter_Summ:  
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Pay());
                    break;
                case EnumPageType.Payment_Accept:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Next());
                    break;
                case EnumPageType.Pages:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Next());
                    break;
                case EnumPageType.OnLineAuth:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Next());
                    break;
                case EnumPageType.FiscalCheckPreview:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_Next());
                    break;
                case EnumPageType.LegalSupportPay:
                    if (this.onNavigationButtonClick != null)
                        this.onNavigationButtonClick(new PlatNavigationButton_LegalSupportPay(false));
                    break;
            }
        }
        #endregion

        #region Установка текста
        /// <summary>
        /// Picks the caption element from button: Pay and Next both write the right caption,
        /// FiscalCheckPreview writes the left one, and any other value changes nothing. The empty
        /// catch means a failed write leaves the caption as it was without reporting anything.
        /// </summary>
        private void SetText(string text, EnumNavigationButtonNorteRia button)
        {
            try
            {
                switch (button)
                {
                    case EnumNavigationButtonNorteRia.Pay:
                        this.RightButtonText.Text = text;
                        break;
                    case EnumNavigationButtonNorteRia.Next:
                        this.RightButtonText.Text = text;
                        break;
                    case EnumNavigationButtonNorteRia.FiscalCheckPreview:
                        this.LeftButtonText.Text = text;
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// LegalSupportPay: both captions get the same word, the left arrow switches from the first
        /// polygon to the second, and both second text lines appear. Back puts the left button back.
        /// </summary>
        private void SetText2(EnumNavigationButtonNorteRia button)
        {
            // Values other than LegalSupportPay and Back fall through both branches and change
            // nothing.
            if (button == EnumNavigationButtonNorteRia.LegalSupportPay)
            {
                this.LeftButtonText.Text = "ОПЛАТИТЬ";
                this.RightButtonText.Text = "ОПЛАТИТЬ";
                // PrepareView puts these back through the Back branch when another page follows.
                this.leftPoligon1.Visibility = Visibility.Hidden;
                this.leftPoligon2.Visibility = Visibility.Visible;
                this.RightButtonText2.Visibility = this.LeftButtonText2.Visibility = Visibility.Visible;
            }
            else if (button == EnumNavigationButtonNorteRia.Back)
            {
                // The Back branch restores only the left side and the second text lines. The right
                // caption keeps ОПЛАТИТЬ until Payment_Accept, Enter_Summ or LegalSupportPay
                // writes it again.
                this.LeftButtonText.Text = "НАЗАД";
                this.leftPoligon1.Visibility = Visibility.Visible;
                this.leftPoligon2.Visibility = Visibility.Hidden;
                this.RightButtonText2.Visibility = this.LeftButtonText2.Visibility = Visibility.Hidden;
            }

        }
        #endregion
        #region Событие - кнопка назад в меню

        /// <summary>
        /// Raised from the MouseDown handlers with a new NavigationButton per click, so subscribers
        /// run on the UI thread during the click.
        /// </summary>
        public event Action<NavigationButton> onNavigationButtonClick;

        #endregion
        #endregion

    }
}
