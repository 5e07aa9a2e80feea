/*
 * Bottom navigation bar with left, center and right buttons. For a given page type, PrepareView
 * sets each button's caption and stores a navigation-button object in its Border's Tag. The click
 * handlers read that Tag back and pass it to onNavigationButtonClick subscribers. PrepareView only
 * ever hides buttons, so callers reveal them again through the visibility properties. Callers can
 * also override captions with the SetXButtonText methods without changing the Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace UI
{
    public partial class TMNavigationPanel : UserControl
    {
        /// <summary>
        /// Set by PrepareView after a page is applied and never read in this class.
        /// </summary>
        private EnumPageType CurrentPage { get; set; }
        /// <summary>
        /// Raised with the Tag of the clicked button's Border.
        /// </summary>
        public event Action<NavigationButton> onNavigationButtonClick;

        #region Константы отображаемых кнопок

        /// <summary>
        /// Captions that PrepareView assigns; the SetXButtonText methods can replace them.
        /// </summary>
        private readonly string BUTTON_NEXT = "ВПЕРЕД";
        private readonly string BUTTON_BACK = "НАЗАД";
        private readonly string BUTTON_MENU = "НА ГЛАВНУЮ";
        private readonly string BUTTON_COMMISSION = "КОМИССИЯ";
        private readonly string BUTTON_PAY = "ОПЛАТИТЬ";
        private readonly string BUTTON_DUPLICATE = "ДУБЛИКАТ ЧЕКА";
        private readonly string BUTTON_FIND = "ПОИСК ПРОВАЙДЕРА";

        #endregion

        public TMNavigationPanel()
        {
            InitializeComponent();
            // None has no case in PrepareView, so it marks that no page has been applied yet.
            CurrentPage = EnumPageType.None;
        }

        /// <summary>
        /// Изменить внешний вид панели навигации
        /// </summary>
        /// <param name="page">Страница для которой надо кнопки в панели подготовить</param>
        public void PrepareView(EnumPageType page)
        {
            // Each case sets only the members it names. Captions, Tags and visibility that a case
            // does not touch keep their values from earlier calls, and nothing is made visible
            // again here.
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

                // The right button gets the Next Tag but stays hidden until a caller shows it.
                case EnumPageType.Enter_Number:
                    LeftButtonText.Text = BUTTON_BACK;
                    CenterButtonText.Text = BUTTON_MENU;
                    RightButtonText.Text = BUTTON_NEXT;

                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Next();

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

                    RightButtonBorder.Visibility = Visibility.Hidden;
                    break;

                // Only the center button is set; the left and right buttons keep the caption, Tag
                // and visibility of the previous page.
                case EnumPageType.Payment_Accept:
                    CenterButtonText.Text = BUTTON_MENU;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    break;

                // Hides the side buttons, then reuses Validate_Confirm's captions and
                // Back/Menu/Next Tags. That case leaves visibility alone, so the sides stay hidden
                // but are ready if shown.
                case EnumPageType.Pages:
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    goto case EnumPageType.Validate_Confirm;

                // All three buttons are hidden. The right caption reads the pay text while its Tag
                // is the Next button, so a right button shown later raises Next.
                case EnumPageType.OnLineAuth:

                    LeftButtonText.Text = BUTTON_BACK;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;

                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    CenterButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;

                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Next();
                    break;

                // The right button is wired to pay but stays hidden until a caller reveals it.
                case EnumPageType.Offer:
                    LeftButtonText.Text = BUTTON_BACK;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;

                    RightButtonBorder.Visibility = Visibility.Hidden;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Pay();

                    break;

                // The right button's Tag is not assigned here, so it keeps the object set by the
                // previous page; the button is also hidden.
                case EnumPageType.NotEnable:
                    LeftButtonText.Text = BUTTON_BACK;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;

                    RightButtonBorder.Visibility = Visibility.Hidden;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();

                    break;

                // Same flow as Pages: the side buttons are hidden, then Validate_Confirm supplies
                // the captions and Tags.
                case EnumPageType.FindProviderPages:
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    goto case EnumPageType.Validate_Confirm;

                // Only the center Menu button remains; left and right are hidden with their
                // previous captions and Tags.
                case EnumPageType.PrintCheckDuplicate:
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    CenterButtonText.Text = BUTTON_MENU;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    break;

                // Here the center button carries the Back object, and both sides are hidden.
                case EnumPageType.Commission:
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;

                    CenterButtonText.Text = BUTTON_BACK;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    break;

                // None and any unlisted page throw here. The text and Tags stay as they were and
                // CurrentPage is not updated.
                default: throw new ArgumentException("Некорректный аргумент");
            }
            // Reached only when a case matched, since default throws first.
            CurrentPage = page;
        }

        /// <summary>
        /// Видимость левой кнопки
        /// </summary>
        public Visibility LeftButtonVisibility
        {
            // Passes straight through to the Border, which lets a caller show a button that
            // PrepareView hid.
            get { return LeftButtonBorder.Visibility; }
            set { LeftButtonBorder.Visibility = value; }
        }

        /// <summary>
        /// Видимость центральной кнопки
        /// </summary>
        public Visibility CenterButtonVisibility
        {
            get { return CenterButtonBorder.Visibility; }
            set { CenterButtonBorder.Visibility = value; }
        }

        /// <summary>
        /// Видимость правой кнопки
        /// </summary>
        public Visibility RightButtonVisibility
        {
            get { return RightButtonBorder.Visibility; }
            set { RightButtonBorder.Visibility = value; }
        }

        /// <summary>
        /// Видимость полигона левой кнопки
        /// </summary>
        public Visibility LeftPoligonVisibility
        {
            // The getter reports only leftPoligon, while the setter also applies the value to
            // LeftButtonLine. The two stay in step only when set through this property.
            get { return leftPoligon.Visibility; }
            set
            {
                leftPoligon.Visibility = value;
                LeftButtonLine.Visibility = value;
            }
        }

        #region SetButtonTexts

        /// <summary>
        /// Задать кастомный текст для левой кнопки панели навигации
        /// </summary>
        /// <param name="text">Текст</param>
        public void SetLeftButtonText(string text)
        {
            // Changes only the caption. The Tag, and so the object sent on click, stays as
            // PrepareView set it. A later PrepareView case that assigns this caption overwrites
            // the custom text.
            LeftButtonText.Text = text;
        }

        /// <summary>
        /// Задать кастомный текст для центральной кнопки панели навигации
        /// </summary>
        /// <param name="text">Текст</param>
        public void SetCenterButtonText(string text)
        {
            CenterButtonText.Text = text;
        }

        /// <summary>
        /// Задать кастомный текст для правой кнопки панели навигации
        /// </summary>
        /// <param name="text">Текст</param>
        public void SetRightButtonText(string text)
        {
            RightButtonText.Text = text;
        }

        #endregion

        /// <summary>
        /// Each handler forwards its own Border, whichever element raised the event.
        /// </summary>
        private void leftButtonImage_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OnNavigationButtonClick(LeftButtonBorder);
        }

        private void centerButtonImage_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OnNavigationButtonClick(CenterButtonBorder);
        }

        private void rightButtonImage_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OnNavigationButtonClick(RightButtonBorder);
        }

        private void OnNavigationButtonClick(Border border)
        {
            // A Tag that is null or not a NavigationButton is ignored, as is a click with no
            // subscribers.
            if (border.Tag is NavigationButton)
                if (onNavigationButtonClick != null)
                    onNavigationButtonClick(border.Tag as NavigationButton);

        }

    }
}
