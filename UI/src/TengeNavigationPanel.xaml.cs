/*
 * A WPF user control with three navigation buttons (left, center, right), each made of a Border
 * whose Tag holds a command object and a text block holding its caption. PrepareView takes a page
 * type and sets captions, tags and some visibilities for that page. Each mouse-down handler passes
 * its own border to one dispatcher, which raises onNavigationButtonClick with the border's command
 * object. PrepareView only ever hides buttons and only touches some members per page, so text,
 * tags and visibility carry over between calls. The public visibility properties are how callers
 * reveal buttons again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace UI
{
    /// <summary>
    /// Interaction logic for TengeNavigationPanel.xaml
    /// </summary>
    public partial class TengeNavigationPanel : UserControl
    {
        /// <summary>
        /// Starts as None and afterwards holds the last page that PrepareView accepted without
        /// throwing.
        /// </summary>
        EnumPageType CurrentPage { get; set; }

        #region OnNavigationButtonClick

        /// <summary>
        /// Raised with the command object stored in the clicked border's Tag, so subscribers decide
        /// the action by the command's type rather than by which button was pressed.
        /// </summary>
        public event Action<NavigationButton> onNavigationButtonClick;

        #endregion

        #region Buttons Text

        /// <summary>
        /// Captions assigned to the three text blocks by PrepareView; several pages reuse the same
        /// caption for different buttons.
        /// </summary>
        readonly string
            BUTTON_NEXT = "ВПЕРЕД",
            BUTTON_BACK = "НАЗАД",
            BUTTON_MENU = "НА ГЛАВНУЮ",
            BUTTON_COMMISSION = "КОМИССИЯ",
            BUTTON_PAY = "ОПЛАТИТЬ",
            BUTTON_DUPLICATE = "ДУБЛИКАТ ЧЕКА",
            BUTTON_FIND = "ПОИСК ПРОВАЙДЕРА",
            BUTTON_EMAILCHECK = "ЧЕК НА E-MAIL";

        #endregion

        #region Constructor

        public TengeNavigationPanel()
        {
            InitializeComponent();

            // None has no case in PrepareView, so this value only marks that no page has been
            // prepared yet.
            CurrentPage = EnumPageType.None;
        }

        #endregion

        #region PrepareView

        /// <summary>
        /// Nothing is reset first: a case that skips a button leaves that button's previous
        /// caption, tag and visibility in place. For example, after Main then Payment_Accept, the
        /// left and right borders still carry the duplicate-check and find-provider commands from
        /// Main.
        /// </summary>
        public void PrepareView(EnumPageType page)
        {
            switch (page)
            {
                case EnumPageType.Main:

                    // Setup button text
                    LeftButtonText.Text = BUTTON_DUPLICATE;
                    CenterButtonText.Text = BUTTON_MENU;
                    RightButtonText.Text = BUTTON_FIND;

                    // Setup command objects
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_PrintCheckDuplicate();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_FindProvider();

                    break;

                case EnumPageType.Enter_Number:

                    // Setup button text
                    LeftButtonText.Text = BUTTON_BACK;
                    CenterButtonText.Text = BUTTON_MENU;
                    RightButtonText.Text = BUTTON_NEXT;

                    // Setup command objects
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Next();
                    // Next is wired but starts hidden; a caller must set RightButtonVisibility to
                    // Visible to offer it.
                    RightButtonBorder.Visibility = System.Windows.Visibility.Hidden;

                    break;

                case EnumPageType.Validate_Confirm:

                    // Setup button text
                    LeftButtonText.Text = BUTTON_BACK;
                    CenterButtonText.Text = BUTTON_MENU;
                    RightButtonText.Text = BUTTON_NEXT;

                    // Setup command objects
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Next();

                    break;

                case EnumPageType.Enter_Summ:

                    // Setup button text
                    LeftButtonText.Text = BUTTON_COMMISSION;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;

                    // Setup command objects
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Commission();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Pay();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    // As with Enter_Number, the pay command is in place but hidden until a caller
                    // reveals it.
                    RightButtonBorder.Visibility = System.Windows.Visibility.Hidden;

                    break;

                // Only the center button is set here, so the left and right buttons keep whatever
                // the previous page gave them.
                case EnumPageType.Payment_Accept:

                    // Setup button text
                    CenterButtonText.Text = BUTTON_MENU;

                    // Setup command objects

                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();

                    break;

                case EnumPageType.Payment_Accept_EmailCheck:
                    // The right button gets the Next command under the e-mail caption, and the
                    // left button's earlier tag is kept but cannot be clicked while hidden.
                    LeftButtonBorder.Visibility = Visibility.Hidden;

                    // Setup button text
                    CenterButtonText.Text = BUTTON_MENU;
                    RightButtonText.Text = BUTTON_EMAILCHECK;

                    // Setup command objects
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Next();

                    break;

                case EnumPageType.Pages:
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    // Validate_Confirm then sets captions and tags for all three buttons without
                    // touching visibility, so only the center Menu button stays visible.
                    // CurrentPage still becomes Pages, because the page variable is unchanged.
                    goto case EnumPageType.Validate_Confirm;



                // All three buttons are hidden here even though captions and tags are set, so
                // nothing is clickable until a caller reveals a button.
                case EnumPageType.OnLineAuth:

                    // Setup button text
                    LeftButtonText.Text = BUTTON_BACK;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;

                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    CenterButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;


                    // Setup command objects
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Next();

                    break;

                case EnumPageType.Offer:

                    // Setup button text
                    LeftButtonText.Text = BUTTON_BACK;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;

                    // The right button is wired to pay but stays hidden until a caller reveals
                    // it.
                    RightButtonBorder.Visibility = Visibility.Hidden;

                    // Setup command objects
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Pay();

                    break;


                // The right button gets a caption and is hidden, but its tag is not replaced and
                // keeps the command from an earlier page.
                case EnumPageType.NotEnable:

                    // Setup button text
                    LeftButtonText.Text = BUTTON_BACK;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;

                    RightButtonBorder.Visibility = Visibility.Hidden;

                    // Setup command objects
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();

                    break;

                case EnumPageType.FindProviderPages:
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    // Same path as Pages: both side buttons are hidden before the shared
                    // Validate_Confirm setup.
                    goto case EnumPageType.Validate_Confirm;

                case EnumPageType.PrintCheckDuplicate:

                    // Setup button text
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    // Only the center Menu button is left visible; the side buttons keep their old
                    // captions and tags.
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    CenterButtonText.Text = BUTTON_MENU;

                    // Setup command objects
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();

                    break;

                case EnumPageType.Commission:

                    // Setup button text
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    // The center button is reused for going back, so on this page the Back command
                    // sits in the middle position.
                    CenterButtonText.Text = BUTTON_BACK;

                    // Setup command objects
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Back();

                    break;

                // Any page without a case, including None, throws, and CurrentPage is left
                // unchanged because the assignment below is skipped.
                default:
                    throw new ArgumentException("Некорректный аргумент");
            }
            // Reached only when a case matched, so a throwing call leaves the recorded page
            // unchanged.
            CurrentPage = page;
        }

        #endregion

        #region Visibility

        /// <summary>
        /// These pass straight through to the borders. Because PrepareView never sets Visible,
        /// these setters are the only way shown to show a button again after a page hid it.
        /// </summary>
        public System.Windows.Visibility LeftButtonVisibility
        {
            get
            {
                return LeftButtonBorder.Visibility;
            }
            set
            {
                LeftButtonBorder.Visibility = value;
            }
        }

        public System.Windows.Visibility CenterButtonVisibility
        {
            get
            {
                return CenterButtonBorder.Visibility;
            }
            set
            {
                CenterButtonBorder.Visibility = value;
            }
        }

        public System.Windows.Visibility RightButtonVisibility
        {
            get
            {
                return RightButtonBorder.Visibility;
            }
            set
            {
                RightButtonBorder.Visibility = value;
            }
        }

        /// <summary>
        /// The getter reads only the polygon, while the setter applies the value to both the
        /// polygon and the left button line. This keeps the two in step as long as they are changed
        /// only through this property.
        /// </summary>
        public System.Windows.Visibility LeftPoligonVisibility
        {
            get
            {
                return leftPoligon.Visibility;
            }
            set
            {
                leftPoligon.Visibility = value;
                LeftButtonLine.Visibility = value;
            }
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Each of the three handlers forwards its own border, so the button's identity comes from
        /// the border rather than from the sender.
        /// </summary>
        private void leftButtonImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.OnNavigationButtonClick(LeftButtonBorder);
        }

        private void centerButtonImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.OnNavigationButtonClick(CenterButtonBorder);
        }

        private void rightButtonImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.OnNavigationButtonClick(RightButtonBorder);
        }

        /// <summary>
        /// If the tag holds anything other than a NavigationButton, including null, or nobody has
        /// subscribed, the click does nothing.
        /// </summary>
        private void OnNavigationButtonClick(Border border)
        {
            // Trigger event
            if ((border.Tag is NavigationButton) && (this.onNavigationButtonClick != null))
            {
                this.onNavigationButtonClick((NavigationButton)border.Tag);
            }
        }

        #endregion
    }
}
