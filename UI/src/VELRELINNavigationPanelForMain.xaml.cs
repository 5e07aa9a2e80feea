/*
 * A navigation bar for the main flow. PrepareView takes the page about to be shown and sets which
 * of the three real buttons and three empty placeholders are visible. It also fills some captions
 * and icons, then records the page in currentPage. The three MouseDown handlers read currentPage,
 * not the captions, to choose which navigation action object to raise through
 * onNavigationButtonClick, so a press follows the rules of the last page that was prepared
 * successfully. The six visibility properties pass straight through to the named XAML elements,
 * and PrepareView changes visibility only through them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using UI;

namespace UI
{
    /// <summary>
    /// Логика взаимодействия для VELRELINNavigationPanelForMain.xaml
    /// </summary>
    public partial class VELRELINNavigationPanelForMain : System.Windows.Controls.UserControl
    {
        #region Свойства и конструктор

        /// <summary>
        /// Текущее окно
        /// </summary>
        private EnumPageType currentPage;

        /// <summary>
        /// Raised once per handled press with a newly created action object. A page and button pair
        /// with no case in the matching handler raises nothing.
        /// </summary>
        public event Action<NavigationButton> onNavigationButtonClick;

        /// <summary>
        /// The panel does nothing visible until PrepareView is called. currentPage starts at the
        /// enum default, so presses before then fall through unless that default is one of the
        /// handled pages.
        /// </summary>
        public VELRELINNavigationPanelForMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Устанавливает выбранный стиль отображения панели навигации
        /// </summary>
        public void PrepareView(EnumPageType page)
        {
            // Each case sets only the visibilities it names, and anything it leaves alone keeps
            // the value the previous page gave it. For example, Index hides the three real buttons
            // but leaves the placeholders in whatever state the last page set.
            switch (page)
            {
                case EnumPageType.Index:
                    #region Indecx

                    // Visibility.Hidden is used throughout rather than Collapsed, so hidden
                    // buttons keep their layout space and the visible ones stay in fixed
                    // positions. In WPF a Hidden element also receives no mouse input.
                    LeftButtonVisibility = RightButtonVisibility = CenterButtonVisibility = System.Windows.Visibility.Hidden;

                    #endregion
                    break;
                case EnumPageType.Enter_Summ:
                    #region Enter_Summ

                    // Only the right caption is rewritten here. The left caption keeps whatever
                    // text an earlier Main call gave it.
                    SetText("ОПЛАТИТЬ", EnumNavigationButtonNorteRia.Pay);
                    LeftEmptyButtonVisibility = CenterEmptyButtonVisibility = System.Windows.Visibility.Visible;
                    RightEmptyButtonVisibility = System.Windows.Visibility.Visible;
                    RightButtonVisibility = System.Windows.Visibility.Hidden;
                    LeftButtonVisibility = CenterButtonVisibility = System.Windows.Visibility.Hidden;

                    #endregion
                    break;
                case EnumPageType.Payment_Accept:
                    #region Payment_Accept

                    // The real right button is the only button left visible on this page. Its
                    // caption is replaced, and a press on it raises Next.
                    SetText("ВПЕРЕД", EnumNavigationButtonNorteRia.Next);
                    RightEmptyButtonVisibility = LeftButtonVisibility = CenterButtonVisibility = LeftEmptyButtonVisibility = CenterEmptyButtonVisibility = System.Windows.Visibility.Hidden;
                    RightButtonVisibility = System.Windows.Visibility.Visible;

                    #endregion
                    break;
                // This page is rejected in the same way as unlisted pages. The exception leaves
                // currentPage and every visibility unchanged.
                case EnumPageType.Payment_Accept_EmailCheck:
                    #region Payment_Accept_EmailCheck

                    // не нужно
                    throw new ArgumentException("Некорректный аргумент");

                    #endregion
                case EnumPageType.Pages:
                    #region Pages

                    // Pages shows the real center button between the left and right placeholders,
                    // and a center press there raises Menu.
                    CenterButtonVisibility = LeftEmptyButtonVisibility = System.Windows.Visibility.Visible;
                    RightButtonVisibility = System.Windows.Visibility.Hidden;
                    CenterEmptyButtonVisibility = LeftButtonVisibility = System.Windows.Visibility.Hidden;
                    RightEmptyButtonVisibility = System.Windows.Visibility.Visible;

                    #endregion
                    break;
                case EnumPageType.Main:
                    #region Main

                    // Main is the only page that shows all three real buttons, hides all three
                    // placeholders and sets both captions and icons.
                    RightButtonVisibility = CenterButtonVisibility = LeftButtonVisibility = System.Windows.Visibility.Visible;
                    RightEmptyButtonVisibility = CenterEmptyButtonVisibility = LeftEmptyButtonVisibility = System.Windows.Visibility.Hidden;

                    SetText("ПОИСК ПРОВАЙДЕРА", EnumNavigationButtonNorteRia.FindProvider);
                    // The left caption goes with the FindProvider action and the right caption
                    // with the PrintCheckDuplicate action, matching what the left and right
                    // handlers raise for Main.
                    SetText("ДУБЛИКАТ      ЧЕКА", EnumNavigationButtonNorteRia.PrintCheckDuplicate);
                    // Any exception while building a Uri or creating a bitmap is swallowed, so the
                    // page still becomes Main. If the second image throws, lupaImg already has its
                    // new source while CheckImg keeps its old one.
                    try
                    {
                        // Environment.CurrentDirectory is the process working directory, which
                        // need not be the executable's folder. The icon paths therefore resolve
                        // against wherever the process was started.
                        string appPath = Environment.CurrentDirectory;
                        System.Windows.Media.Imaging.BitmapImage bitImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(appPath + "/Content/ui/plat_find.png"));
                        lupaImg.Source = bitImage;
                        bitImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(appPath + "/Content/ui/check.png"));
                        CheckImg.Source = bitImage;
                    }
                    catch { }
                    #endregion
                    break;
                case EnumPageType.OnLineAuth:
                    #region OnLineAuth

                    // Only the real buttons are hidden here. The placeholders keep what the
                    // previous page set, so their state after OnLineAuth depends on the order of
                    // pages.
                    RightButtonVisibility = System.Windows.Visibility.Hidden;
                    LeftButtonVisibility = CenterButtonVisibility = System.Windows.Visibility.Hidden;

                    #endregion
                    break;
                case EnumPageType.Offer:
                    #region Offer

                    // Offer shows the real left button, whose press raises Back, next to the
                    // center and right placeholders. All six visibilities are set.
                    LeftButtonVisibility = System.Windows.Visibility.Visible;
                    CenterEmptyButtonVisibility = RightEmptyButtonVisibility = System.Windows.Visibility.Visible;
                    RightButtonVisibility = System.Windows.Visibility.Hidden;
                    LeftEmptyButtonVisibility = CenterButtonVisibility = System.Windows.Visibility.Hidden;

                    #endregion
                    break;
                case EnumPageType.Commission:
                    #region Commission

                    // Commission ends in the same layout as Offer: a real left button with center
                    // and right placeholders, and all six visibilities set.
                    LeftButtonVisibility = CenterEmptyButtonVisibility = System.Windows.Visibility.Visible;
                    RightEmptyButtonVisibility = System.Windows.Visibility.Visible;
                    CenterButtonVisibility = System.Windows.Visibility.Hidden;
                    LeftEmptyButtonVisibility = RightButtonVisibility = System.Windows.Visibility.Hidden;


                    #endregion
                    break;
                case EnumPageType.NotEnable:
                    #region NotEnable

                    // NotEnable ends in the same layout as Pages: a real center button, whose
                    // press raises Menu, between the left and right placeholders.
                    LeftEmptyButtonVisibility = CenterButtonVisibility = System.Windows.Visibility.Visible;
                    RightEmptyButtonVisibility = System.Windows.Visibility.Visible;
                    CenterEmptyButtonVisibility = System.Windows.Visibility.Hidden;
                    LeftButtonVisibility = RightButtonVisibility = System.Windows.Visibility.Hidden;

                    #endregion
                    break;
                case EnumPageType.Index_New:
                    #region Index_New

                    // не нужно
                    throw new ArgumentException("Некорректный аргумент");

                    #endregion
                case EnumPageType.Enter_Number:
                    #region Enter_Number

                    // Enter_Number shows the real left and center buttons, which raise Back and
                    // Menu, with a right placeholder.
                    LeftButtonVisibility = CenterButtonVisibility = System.Windows.Visibility.Visible;
                    RightEmptyButtonVisibility = System.Windows.Visibility.Visible;
                    RightButtonVisibility = System.Windows.Visibility.Hidden;
                    CenterEmptyButtonVisibility = LeftEmptyButtonVisibility = System.Windows.Visibility.Hidden;

                    #endregion
                    break;
                case EnumPageType.Validate_Confirm:
                    #region Validate_Confirm

                    // All three real buttons are shown and no placeholders, as on Main. Captions
                    // and icons are not touched, so they show whatever an earlier call set.
                    RightButtonVisibility = CenterButtonVisibility = System.Windows.Visibility.Visible;
                    RightEmptyButtonVisibility = System.Windows.Visibility.Hidden;
                    LeftButtonVisibility = System.Windows.Visibility.Visible;
                    CenterEmptyButtonVisibility = LeftEmptyButtonVisibility = System.Windows.Visibility.Hidden;

                    #endregion
                    break;
                // Every page not listed throws, so a new EnumPageType value needs its own case
                // here. Otherwise PrepareView fails and currentPage is not updated.
                default: throw new ArgumentException("Некорректный аргумент");
                // FindProviderPages changes no visibility and only records the page. None of the
                // three press handlers has a case for it, so every press is ignored while it is
                // current.
                case EnumPageType.FindProviderPages:
                    break;
            }

            // This is set only after the switch succeeds. A throwing case leaves currentPage on
            // the previous page, and presses keep acting on that page's rules.
            currentPage = page;
        }

        #region Свойства видимости кнопок

        /// <summary>
        /// Видимость левой кнопки
        /// </summary>
        public Visibility LeftButtonVisibility
        {
            // Reads and writes go straight to the named element, so the getter reports the
            // element's current state rather than a cached value.
            get { return leftButton.Visibility; }
            set { leftButton.Visibility = value; }
        }

        /// <summary>
        /// Видимость правой кнопки
        /// </summary>
        public Visibility RightButtonVisibility
        {
            get { return rightButton.Visibility; }
            set { rightButton.Visibility = value; }
        }

        /// <summary>
        /// Видимость центральной кнопки
        /// </summary>
        public Visibility CenterButtonVisibility
        {
            get { return centerButton.Visibility; }
            set
            {
                centerButton.Visibility = value;
            }
        }

        /// <summary>
        /// Placeholder for the left slot. On most pages PrepareView makes it visible when the real
        /// left button is hidden.
        /// </summary>
        public Visibility LeftEmptyButtonVisibility
        {
            get { return leftEmptyButton.Visibility; }
            set
            {
                leftEmptyButton.Visibility = value;
            }
        }

        /// <summary>
        /// Placeholder for the right slot. It is shown on pages where the real right button is
        /// hidden, except Payment_Accept, Index and OnLineAuth, which leave it hidden or unchanged.
        /// </summary>
        public Visibility RightEmptyButtonVisibility
        {
            get { return rightEmptyButton.Visibility; }
            set
            {
                rightEmptyButton.Visibility = value;
            }
        }

        /// <summary>
        /// Placeholder for the center slot. It is set together with the other placeholders in each
        /// PrepareView case that touches them.
        /// </summary>
        public Visibility CenterEmptyButtonVisibility
        {
            get { return centerEmptyButton.Visibility; }
            set
            {
                centerEmptyButton.Visibility = value;
            }
        }
        #endregion

        #endregion

        #region Обработчики

        /// <summary>
        /// What the left button does depends on currentPage, not on its caption. Pages with no case
        /// here ignore the press.
        /// </summary>
        private void leftButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Main raises FindProvider, matching the caption Main sets. Enter_Number,
            // Validate_Confirm, Commission, OnLineAuth and Offer all raise the same VELRELIN Back
            // action.
            switch (currentPage)
            {
                case EnumPageType.Main:
                    #region обработка

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_FindProvider());

                    #endregion
                    break;
                case EnumPageType.Enter_Number:
                    #region Enter_Number

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Back());

                    #endregion
                    break;
                case EnumPageType.Validate_Confirm:
                    #region Validate_Confirm

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Back());

                    #endregion
                    break;
                case EnumPageType.Pages:
                    #region Pages

                    // On Pages the left press raises the NorteRia Back action, while the other
                    // pages raise the VELRELIN Back action.
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new NorteRiaNavigationButton_Back());

                    #endregion
                    break;
                case EnumPageType.Commission:
                    #region Commission

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Back());

                    #endregion
                    break;
                // OnLineAuth has no body of its own and falls through to Offer, so both raise
                // Back.
                case EnumPageType.OnLineAuth:
                case EnumPageType.Offer:
                    #region OnLineAuth

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Back());

                    #endregion
                    break;
            }
        }

        private void centerButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Most listed pages map the center press to Menu. Enter_Summ raises the NorteRia
            // center Back action instead, and Commission raises the VELRELIN Back action.
            switch (currentPage)
            {
                // Main, Enter_Number and Validate_Confirm share one body by falling through, so
                // all three raise Menu.
                case EnumPageType.Main:
                case EnumPageType.Enter_Number:
                case EnumPageType.Validate_Confirm:
                    #region Валидация. Ввод суммы. Вставка купюр.

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Menu());

                    #endregion
                    break;

                case EnumPageType.Enter_Summ:
                    #region Ввод суммы платежа.

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new NorteRiaNavigationButton_BackCenter());

                    #endregion
                    break;

                case EnumPageType.Pages:
                    {
                        if (onNavigationButtonClick != null)
                            onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    }
                    break;
                case EnumPageType.OnLineAuth:
                    {
                        onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    }
                    break;
                case EnumPageType.NotEnable:
                    {
                        if (onNavigationButtonClick != null)
                            onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    }
                    break;
                case EnumPageType.Commission:
                    #region Commission

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Back());

                    #endregion
                    break;
                case EnumPageType.PrintCheckDuplicate:
                    {
                        if (onNavigationButtonClick != null)
                            onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    }
                    break;
            }
        }

        /// <summary>
        /// The right button's action comes from currentPage. On Main it prints a duplicate receipt,
        /// while on the entry pages it moves on.
        /// </summary>
        private void rightButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Enter_Number, Validate_Confirm, Payment_Accept, Pages and OnLineAuth all raise Next.
            // Enter_Summ raises Pay, matching the caption PrepareView gives the right button for
            // that page.
            switch (currentPage)
            {
                case EnumPageType.Main:
                    #region обработка

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_PrintCheckDuplicate());

                    #endregion
                    break;
                case EnumPageType.Enter_Number:
                    #region обработка

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Next());

                    #endregion
                    break;
                case EnumPageType.Validate_Confirm:
                    #region обработка

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Next());

                    #endregion
                    break;

                case EnumPageType.Enter_Summ:
                    #region Ввод суммы - платим.

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Pay());

                    #endregion
                    break;
                case EnumPageType.Payment_Accept:
                    #region Варинты после платежа.

                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Next());

                    #endregion
                    break;
                case EnumPageType.Pages:
                    {
                        if (onNavigationButtonClick != null)
                            onNavigationButtonClick(new VELRELINNavigationButton_Next());
                    }
                    break;
                case EnumPageType.OnLineAuth:
                    {
                        if (onNavigationButtonClick != null)
                            onNavigationButtonClick(new VELRELINNavigationButton_Next());
                    }
                    break;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Установка текста на кнопках
        /// </summary>
        /// <param name="text"></param>
        /// <param name="button"></param>
        private void SetText(string text, EnumNavigationButtonNorteRia button)
        {
            try
            {
                // Pay, Next and PrintCheckDuplicate all write the right caption, and FindProvider
                // writes the left one, so a later right-side call overwrites an earlier one. Any
                // other button kind is ignored, and any exception while setting the text is
                // swallowed.
                switch (button)
                {
                    case EnumNavigationButtonNorteRia.Pay:
                        {
                            RightButtonText.Text = text;
                        }
                        break;
                    case EnumNavigationButtonNorteRia.Next:
                        {
                            RightButtonText.Text = text;
                        }
                        break;
                    case EnumNavigationButtonNorteRia.FindProvider:
                        {
                            LeftButtonText.Text = text;
                        }
                        break;
                    case EnumNavigationButtonNorteRia.PrintCheckDuplicate:
                        {
                            RightButtonText.Text = text;
                        }
                        break;
                }

            }
            catch { }
        }
        #endregion

      
    }
}
