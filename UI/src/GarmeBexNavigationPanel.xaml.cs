/*
 * Drives a three-button navigation bar whose buttons are Border elements. PrepareView sets each
 * button's caption and stores an object in the border's Tag for the given page type. A mouse press
 * on a button image then raises onNavigationButtonClick with that Tag. Callers can also change
 * captions and visibility directly, through the SetXButtonText methods and the visibility
 * properties, which act on the same elements PrepareView touches. No case in PrepareView sets a
 * border back to Visible, so anything it or a caller hid stays hidden until a caller shows it
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UI
{
    public partial class GarmeBexNavigationPanel : UserControl
    {
        /// <summary>
        /// Starts as None and afterwards holds the page type of the last PrepareView call that did
        /// not throw.
        /// </summary>
        private EnumPageType CurrentPage { get; set; }
        #region private string BUTTON... 

        /// <summary>
        /// Captions that PrepareView places on the buttons; other captions can be set through
        /// SetLeftButtonText, SetCenterButtonText and SetRightButtonText.
        /// </summary>
        private readonly string
            BUTTON_NEXT = "ВПЕРЕД",
            BUTTON_BACK = "НАЗАД",
            BUTTON_MENU = "НА ГЛАВНУЮ",
            BUTTON_COMMISSION = "КОМИССИЯ",
            BUTTON_PAY = "ОПЛАТИТЬ",
            BUTTON_DUPLICATE = "ДУБЛИКАТ ЧЕКА",
            BUTTON_FIND = "ПОИСК ПРОВАЙДЕРА";
        #endregion
        public GarmeBexNavigationPanel()
        {
            InitializeComponent();
            CurrentPage = EnumPageType.None;

        }
        /// <summary>
        /// Each case writes only the captions, tags and visibilities it names, so everything else
        /// keeps the state left by the previous call, as the side buttons do for Payment_Accept.
        /// For example, calling Enter_Number and then Validate_Confirm leaves the right button
        /// hidden, because Validate_Confirm never touches visibility.
        /// </summary>
        public void PrepareView(EnumPageType page)
        {
            switch (page)
            {
                case EnumPageType.Main:
                    LeftButtonText.Text = BUTTON_DUPLICATE;
                    CenterButtonText.Text = BUTTON_MENU;
                    RightButtonText.Text = BUTTON_FIND;
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_PrintCheckDuplicate();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_FindProvider();
                    break;
                case EnumPageType.Enter_Number:
                    LeftButtonText.Text = BUTTON_BACK;
                    CenterButtonText.Text = BUTTON_MENU;
                    RightButtonText.Text = BUTTON_NEXT;
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Next();
                    // The Next button gets its caption and tag but starts hidden; a caller has to
                    // reveal it through RightButtonVisibility.
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    break;
                case EnumPageType.Validate_Confirm:
                    LeftButtonText.Text = BUTTON_BACK;
                    CenterButtonText.Text = BUTTON_MENU;
                    RightButtonText.Text = BUTTON_NEXT;
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Next();
                    break;
                case EnumPageType.Enter_Summ:
                    LeftButtonText.Text = BUTTON_COMMISSION;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;

                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Commission();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Pay();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    // The pay button is prepared but hidden, and is shown only when a caller sets
                    // RightButtonVisibility.
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    break;
                case EnumPageType.Payment_Accept:
                    CenterButtonText.Text = BUTTON_MENU;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    break;
                // Hides both side buttons and then jumps into the Validate_Confirm case, which
                // sets the Back, Menu and Next captions and tags without changing visibility. The
                // side buttons therefore carry tags but stay hidden until a caller shows them.
                case EnumPageType.Pages:
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    goto case EnumPageType.Validate_Confirm;
                case EnumPageType.OnLineAuth:
                    LeftButtonText.Text = BUTTON_BACK;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;
                    // All three borders are hidden here, so the whole bar stays invisible until a
                    // caller shows individual buttons.
                    LeftButtonBorder.Visibility = RightButtonBorder.Visibility = CenterButtonBorder.Visibility = Visibility.Hidden;
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Next();
                    break;
                // The right button is wired to pay but stays hidden until a caller reveals it.
                case EnumPageType.Offer://Предложение
                    LeftButtonText.Text = BUTTON_BACK;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Pay();
                    break;
                // Configured like the offer page, except the right tag is left unassigned.
                case EnumPageType.NotEnable:
                    LeftButtonText.Text = BUTTON_BACK;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    break;
                // Follows the same path as Pages: hide the side buttons, then take the captions
                // and tags from the Validate_Confirm case.
                case EnumPageType.FindProviderPages:
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    goto case EnumPageType.Validate_Confirm;
                case EnumPageType.PrintCheckDuplicate: //Страница дубликата чека
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    CenterButtonText.Text = BUTTON_MENU;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    break;
                case EnumPageType.Commission: //Страница комиссии
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    // On this page the center button acts as a back button instead of returning to
                    // the menu.
                    CenterButtonText.Text = BUTTON_BACK;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    break;

                // None, and any value without a case, throws before any element is changed, so
                // CurrentPage keeps its previous value.
                default:
                    throw new ArgumentException("Некорректный аргумент");
            }
            this.CurrentPage = page;
        }

        /// <summary> Делегат, вызывающий при нажатии на любую из кнопок навигации. </summary>
        public event Action<NavigationButton> onNavigationButtonClick;
        public Visibility LeftButtonVisibility
        {
            get
            {
                return this.LeftButtonBorder.Visibility;
            }
            set
            {
                this.LeftButtonBorder.Visibility = value;
            }
        }
        public Visibility CenterButtonVisibility
        {
            get
            {
                return this.CenterButtonBorder.Visibility;
            }
            set
            {
                this.CenterButtonBorder.Visibility = value;
            }
        }
        public Visibility RightButtonVisibility
        {
            get
            {
                return this.RightButtonBorder.Visibility;
            }
            set
            {
                this.RightButtonBorder.Visibility = value;
            }
        }
        /// <summary>
        /// The setter shows or hides the polygon and LeftButtonLine together, while the getter
        /// reports only the polygon.
        /// </summary>
        public Visibility LeftPoligonVisibility
        {
            get
            {
                return this.leftPoligon.Visibility;
            }
            set
            {
                this.leftPoligon.Visibility = value;
                LeftButtonLine.Visibility = value;
            }
        }
        public void SetLeftButtonText(string text)
        {
            LeftButtonText.Text = text;
        }
        public void SetCenterButtonText(string text)
        {
            CenterButtonText.Text = text;
        }
        public void SetRightButtonText(string text)
        {
            RightButtonText.Text = text;
        }

        /// <summary>
        /// Each image handler passes its own border, so the event payload comes from that border's
        /// Tag rather than from the image that was pressed.
        /// </summary>
        private void leftButtonImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            OnNavigationButtonClick(LeftButtonBorder);
        }

        private void centerButtonImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            OnNavigationButtonClick(CenterButtonBorder);
        }

        private void rightButtonImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            OnNavigationButtonClick(RightButtonBorder);
        }
        /// <summary> Вызвать делегат onNavigationButtonClick, если он не пуст с параметром - измененной строкой. </summary>
        private void OnNavigationButtonClick(Border border)
        {
            // Nothing is raised when no handler is subscribed or when the Tag is null or not a
            // NavigationButton.
            if (border.Tag is NavigationButton && onNavigationButtonClick != null)
                onNavigationButtonClick((NavigationButton)border.Tag);
        }
    }
}
