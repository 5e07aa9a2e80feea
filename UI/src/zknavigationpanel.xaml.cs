/*
 * A WPF user control shows three bordered buttons (left, centre, right) and reports which one was
 * clicked. PrepareView takes a page type and sets each button's label and, in the Border's Tag, a
 * fresh VELRELIN navigation marker. Each mouse-down handler passes its Border to
 * OnNavigationButtonClick, which raises onNavigationButtonClick with the Tag when the Tag is a
 * NavigationButton and a handler is attached. The visibility and text properties let callers
 * adjust the buttons after PrepareView. State carries over between calls, because PrepareView only
 * changes what each case names.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace UI
{
    /// <summary>
    /// Панель нвигации с кнопками управления 
    /// </summary>
    public partial class ZKNavigationPanel : UserControl
    {
        #region Переменные
        /// <summary>
        /// Действия, исполняемые по нажатию на одину из кнопок навигационной панели
        /// </summary>
        public event Action<NavigationButton> onNavigationButtonClick;

        /// <summary>
        /// Текущая страница
        /// </summary>
        private EnumPageType CurrentPage { get; set; }

       // Наименование кнопок
       private readonly string BUTTON_NEXT = "ВПЕРЕД";
       /// <summary>
       /// These readonly labels are copied into the three TextBlocks by PrepareView. Callers can
       /// still replace a label afterwards through the text properties.
       /// </summary>
       private readonly string BUTTON_BACK = "НАЗАД";
       private readonly string BUTTON_MENU = "НА ГЛАВНУЮ";
       private readonly string BUTTON_COMMISSION = "КОМИССИЯ";
       private readonly string BUTTON_PAY = "ОПЛАТИТЬ";
       private readonly string BUTTON_DUPLICATE = "ДУБЛИКАТ ЧЕКА";
       private readonly string BUTTON_FIND = "ПОИСК ПРОВАЙДЕРА";
        #endregion Переменные

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ZKNavigationPanel()
        {
            // This call builds the named elements from the XAML. PrepareView and every property
            // dereference them, so none of those can run before it.
            this.InitializeComponent();
            // None has no case in PrepareView, so calling PrepareView(None) throws. This initial
            // value is never the result of a successful call.
            CurrentPage = EnumPageType.None;
        }

        /// <summary>
        /// Подготовка вида кнопок в зависимости от выбранной страницы
        /// </summary>
        /// <param name="page">Тип страницы, на которую переходим</param>
        public void PrepareView(EnumPageType page)
        {
            // Each case rewrites only the text, Tag and visibility it names, and everything else
            // keeps the values from the previous call. Nothing here sets a border back to Visible.
            // Example: after Enter_Number the right border is hidden, and a following
            // Validate_Confirm sets its text and Tag to Next but leaves it hidden.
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
                    // On sum entry the centre text reads as the menu label, and its tag is Menu. A
                    // centre click therefore reports Menu.
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;

                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Commission();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Pay();
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    break;
                case EnumPageType.Payment_Accept:
                                        CenterButtonText.Text = BUTTON_MENU;
                   
                    // Only the centre button is changed. The left and right buttons keep the text,
                    // Tag and visibility left by the page shown before.
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    break;
                case EnumPageType.Pages:
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    // The code hides left and right first, then runs Validate_Confirm's
                    // assignments. That block sets text and Tags (Back, Menu, Next) without
                    // touching visibility, so only the centre Menu button stays shown.
                    goto case EnumPageType.Validate_Confirm;
	case EnumPageType.OnLineAuth:
     	LeftButtonText.Text = BUTTON_BACK;
	    RightButtonText.Text = BUTTON_PAY;
	    CenterButtonText.Text = BUTTON_MENU;
	
	    // All three borders are hidden, but their Tags are still replaced below. A later reveal
	    // through the visibility properties therefore exposes the markers set here.
	    LeftButtonBorder.Visibility = Visibility.Hidden;
	    CenterButtonBorder.Visibility = Visibility.Hidden;
	    RightButtonBorder.Visibility = Visibility.Hidden;
	
     	LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
	    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
   	    RightButtonBorder.Tag = new VELRELINNavigationButton_Next();
	    break;
                case EnumPageType.Offer:
                    LeftButtonText.Text = BUTTON_BACK;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;

                    // The right button is wired to pay but stays hidden until a caller reveals
                    // it.
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    RightButtonBorder.Tag = new VELRELINNavigationButton_Pay();
                    break;
                case EnumPageType.NotEnable:
                    LeftButtonText.Text = BUTTON_BACK;
                    RightButtonText.Text = BUTTON_PAY;
                    CenterButtonText.Text = BUTTON_MENU;

                    RightButtonBorder.Visibility = Visibility.Hidden;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    LeftButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    break;
                case EnumPageType.FindProviderPages:
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    // This takes the same path as Pages: left and right are hidden, then
                    // Validate_Confirm sets the labels and Tags.
                    goto case EnumPageType.Validate_Confirm;
                case EnumPageType.PrintCheckDuplicate:
                    // Left and right are hidden, but their Tags and text remain whatever the
                    // previous page set.
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    CenterButtonText.Text = BUTTON_MENU;
       	            CenterButtonBorder.Tag = new VELRELINNavigationButton_Menu();
                    break;
                case EnumPageType.Commission:
                    LeftButtonBorder.Visibility = Visibility.Hidden;
                    RightButtonBorder.Visibility = Visibility.Hidden;
                    // Here the centre button reports Back instead of Menu, even though the same
                    // element carries Menu on every other page.
                    CenterButtonText.Text = BUTTON_BACK;
                    CenterButtonBorder.Tag = new VELRELINNavigationButton_Back();
                    break;
                default:
                    // An unlisted page, None included, throws before CurrentPage is updated, so
                    // the recorded page stays the last valid one.
                    throw new ArgumentException("Некорректный аргумент");
            }

            // This line is reached only after a listed case completes. The page is recorded after
            // all element changes for it are done.
            CurrentPage = page;
        }


        #region Свойства
        /// <summary>
        /// This setter writes straight to the Border and leaves its Tag alone. Revealing a button
        /// exposes whatever marker the last PrepareView left on it.
        /// </summary>
        public Visibility LeftButtonVisibility
        {
            get { return this.LeftButtonBorder.Visibility; }
            set { this.LeftButtonBorder.Visibility = value; }
        }

        public Visibility CenterButtonVisibility
        {
            get { return this.CenterButtonBorder.Visibility; }
            set { this.CenterButtonBorder.Visibility = value; }
        }

        public Visibility RightButtonVisibility
        {
            get { return this.RightButtonBorder.Visibility; }
            set { this.RightButtonBorder.Visibility = value; }
        }
      

        /// <summary>
        /// PrepareView never changes leftPoligon, so its visibility changes only through this
        /// property.
        /// </summary>
        public Visibility LeftPoligonVisibility
        {
            get { return this.leftPoligon.Visibility; }
            set { this.leftPoligon.Visibility = value; }
        }

        /// <summary>
        /// Setting a label leaves the Border's Tag unchanged. The reported marker follows
        /// PrepareView, not the text shown.
        /// </summary>
        public string LeftMenuButtonText
        {
            get { return this.LeftButtonText.Text; }
            set { this.LeftButtonText.Text = value; }
        }

        public string CenterMenuButtonText
        {
            get { return this.CenterButtonText.Text; }
            set { this.CenterButtonText.Text = value; }
        }

        public string RightMenuButtonText
        {
            get { return this.RightButtonText.Text; }
            set { this.RightButtonText.Text = value; }
        }
        #endregion Свойства

        #region Обработчики событий

        /// <summary>
        /// Обработчик нажатия кнопки
        /// </summary>
        private void leftButtonImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // All three handlers ignore sender and event data. Each forwards its own fixed Border,
            // so clicks are told apart by handler, not by sender.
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
        #endregion Обработчики событий

        #region Внутренние функции
        /// <summary>
        /// Обработчик нажатия кнопки
        /// </summary>
        /// <param name="border"></param>
        private void OnNavigationButtonClick(Border border)
        {
            // A null Tag, or a Tag of any other type such as a ControlButton, is skipped without
            // error. So is any click when no handler is attached.
            if ((border.Tag is NavigationButton) && (this.onNavigationButtonClick != null))
            {
                // The handler receives the same instance stored in the Tag, which is replaced on
                // the next PrepareView call. Hosts should branch on its type, not keep or compare
                // references.
                this.onNavigationButtonClick((NavigationButton)border.Tag);
            }
        }
        #endregion Внутренние функции
    }
}
