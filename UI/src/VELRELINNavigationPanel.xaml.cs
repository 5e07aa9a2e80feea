/*
 * Drives a three-slot navigation bar whose appearance and click meaning depend on the current
 * page. PrepareView stores the page in currentPage and shows or hides six controls through the
 * visibility properties. Each slot (left, center, right) has a main button and an "empty" variant.
 * PrepareView also writes captions through SetText or SetText2. The three MouseDown handlers later
 * switch on that same stored page to pick which navigation button object, if any, to raise through
 * onNavigationButtonClick, so PrepareView must run for a page before its clicks mean anything.
 * Captions, the left button's background and the extra text blocks are not reset between pages, so
 * earlier pages leave their mark on later views.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace UI
{
    /// <summary>
    /// Панель навигации
    /// </summary>
    public partial class VELRELINNavigationPanel : UserControl
    {
        public VELRELINNavigationPanel()
        {
            // Builds the controls named in the markup (leftButton, RightButtonText and the rest);
            // every property and handler below reads those controls, so nothing may touch them
            // before this call.
            InitializeComponent();
        }

        /// <summary>
        /// Page last passed to PrepareView; only the click handlers read it. It is stored before
        /// PrepareView's switch, so a value that makes PrepareView throw still becomes current.
        /// That value then matches no handler case, and every click is ignored.
        /// </summary>
        private EnumPageType currentPage;

        /// <summary>
        /// Raised from the click handlers with a newly created object on every click. The action is
        /// carried by which class is created, plus a true/false constructor flag for
        /// LegalSupportPay.
        /// </summary>
        public event Action<NavigationButton> onNavigationButtonClick;

        /// <summary>
        /// Отображение компонента в соответствии с текущей страницей
        /// </summary>
        public void PrepareView(EnumPageType page)
        {
            currentPage = page;
            // Chained assignments evaluate right to left and give every named control the same
            // value. Any control a case leaves unassigned keeps whatever the previous page set.
            // For example, Index and OnLineAuth touch only the three main buttons, so the empty
            // placeholders keep their earlier state.
            switch (page)
            { 
                case EnumPageType.Index:
                    RightButtonVisibility = LeftButtonVisibility = CenterButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.Main:
                    RightButtonVisibility = CenterButtonVisibility = LeftButtonVisibility = Visibility.Visible;
                    RightEmptyButtonVisibility = CenterEmptyButtonVisibility = LeftEmptyButtonVisibility = Visibility.Hidden;
                    // Main shows all three main buttons. Left is relabelled as search and right as
                    // print, matching the FindProvider and PrintCheckDuplicate actions raised by
                    // those buttons; the center caption is never set by this class.
                    SetText("ПОИСК",EnumNavigationButtonNorteRia.FindProvider);
                    SetText("ПЕЧАТЬ", EnumNavigationButtonNorteRia.PrintCheckDuplicate);
                    break;
                case EnumPageType.Enter_Number:
                    // No caption is written here, so the left button keeps its last text. After
                    // Main it still reads ПОИСК even though on this page it raises Back.
                    RightEmptyButtonVisibility = LeftButtonVisibility = CenterButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = CenterEmptyButtonVisibility = LeftEmptyButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.Validate_Confirm:
                    RightButtonVisibility = LeftButtonVisibility = CenterButtonVisibility = Visibility.Visible;
                    RightEmptyButtonVisibility = CenterEmptyButtonVisibility = LeftEmptyButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.Enter_Summ:
                    // SetText routes the Pay caption to RightButtonText. Only the center main
                    // button and the left and right placeholders end up visible, and the center
                    // raises Pay.
                    SetText("ОПЛАТИТЬ",EnumNavigationButtonNorteRia.Pay);
                    RightEmptyButtonVisibility = LeftEmptyButtonVisibility = Visibility.Visible;
                    CenterEmptyButtonVisibility = Visibility.Hidden;
                    CenterButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = LeftButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.Payment_Accept:
                    // Only the right button stays visible, relabelled ВПЕРЕД; it raises Next.
                    SetText("ВПЕРЕД", EnumNavigationButtonNorteRia.Next);
                    RightButtonVisibility = Visibility.Visible;
                    RightEmptyButtonVisibility = LeftButtonVisibility = CenterButtonVisibility = LeftEmptyButtonVisibility = CenterEmptyButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.Pages:
                    // Center raises Menu and right raises Next here; left raises a Back of a
                    // different class than other pages use.
                    RightEmptyButtonVisibility = CenterButtonVisibility = LeftEmptyButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = CenterEmptyButtonVisibility = LeftButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.OnLineAuth:
                    RightButtonVisibility = LeftButtonVisibility = CenterButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.Offer:
                    // Only the left main button is interactive; it raises Back, and the center and
                    // right slots show placeholders.
                    LeftButtonVisibility = CenterEmptyButtonVisibility = RightEmptyButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = LeftEmptyButtonVisibility = CenterButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.Commission:
                    RightEmptyButtonVisibility = LeftButtonVisibility= CenterEmptyButtonVisibility = Visibility.Visible;
                    CenterButtonVisibility = Visibility.Hidden;
                    LeftEmptyButtonVisibility = RightButtonVisibility= Visibility.Hidden;
                    break;
                case EnumPageType.NotEnable:
                    RightEmptyButtonVisibility = LeftEmptyButtonVisibility = CenterButtonVisibility = Visibility.Visible;
                    CenterEmptyButtonVisibility = Visibility.Hidden;
                    LeftButtonVisibility = RightButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.PrintCheckDuplicate:
                    RightEmptyButtonVisibility = CenterButtonVisibility = LeftEmptyButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = CenterEmptyButtonVisibility = LeftButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.Instruction:
                    // Only the left button remains, and it raises Back, the same as for Offer.
                    RightButtonVisibility = LeftEmptyButtonVisibility = CenterEmptyButtonVisibility = RightEmptyButtonVisibility = CenterButtonVisibility = Visibility.Hidden;
                    LeftButtonVisibility = Visibility.Visible;
                    break;
                case EnumPageType.FiscalCheckOnline:
                    CenterEmptyButtonVisibility = LeftEmptyButtonVisibility = RightEmptyButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = CenterButtonVisibility = LeftButtonVisibility = Visibility.Hidden;
                    break;
                case EnumPageType.FiscalCheckPreview:
                    CenterEmptyButtonVisibility = Visibility.Hidden;
                    LeftEmptyButtonVisibility = RightEmptyButtonVisibility = Visibility.Hidden;
                    RightButtonVisibility = CenterButtonVisibility = LeftButtonVisibility = Visibility.Visible;
                    // Caption goes to the left text. On this page, left raises FiscalCheckPreview,
                    // center Menu and right Next.
                    SetText("ФИСКАЛЬНЫЙ ЧЕК", EnumNavigationButtonNorteRia.FiscalCheckPreview);
                    break;
                case EnumPageType.LegalSupportPay:
                    RightEmptyButtonVisibility =  Visibility.Hidden;
                    LeftEmptyButtonVisibility= Visibility.Hidden;
                    RightButtonVisibility = LeftButtonVisibility = Visibility.Visible;
                    CenterEmptyButtonVisibility = Visibility.Hidden;
                    CenterButtonVisibility = Visibility.Visible;
                    // SetText2 relabels both side buttons, restyles the left background and
                    // reveals the second text blocks. Later cases in this switch never undo any of
                    // that.
                    SetText2(EnumNavigationButtonNorteRia.LegalSupportPay);
                    break;
                case EnumPageType.AccreditationInfo:
                    // The right placeholder is hidden here and shown again on the next line. The
                    // later assignment wins, so it ends visible.
                    RightButtonVisibility = LeftEmptyButtonVisibility= CenterEmptyButtonVisibility= RightEmptyButtonVisibility= CenterButtonVisibility= Visibility.Hidden;
                    RightEmptyButtonVisibility = Visibility.Visible;
                    LeftButtonVisibility = Visibility.Visible;
                    // The only case where SetText writes one caption into both right-hand text
                    // blocks, the placeholder's and the main button's.
                    SetText("ОТПРАВИТЬ", EnumNavigationButtonNorteRia.AccreditationInfo);
                    break;
                case EnumPageType.AccreditationSend:
                    RightEmptyButtonVisibility = LeftButtonVisibility= CenterButtonVisibility = Visibility.Visible;
                    RightButtonVisibility = CenterEmptyButtonVisibility= LeftEmptyButtonVisibility = Visibility.Hidden;
                    SetText("ОПЛАТИТЬ", EnumNavigationButtonNorteRia.AccreditationSend);
                    break;
                case EnumPageType.FindProviderPages:
                    // Only records the page; visibility and captions stay as the previous page
                    // left them. No click handler has a case for this page, so clicks raise
                    // nothing.
                    break;
                default:
                    // currentPage already holds the rejected value when this throws (see the field
                    // note).
                    throw new ArgumentException("Некорректный аргумент");
            }
        }

        /// <summary>
        /// The six properties hold no state of their own. Each one reads and writes the Visibility
        /// of a single named control, so an outside change shows at once and is overwritten by the
        /// next PrepareView that assigns that control.
        /// </summary>
        public Visibility LeftButtonVisibility
        {
            get { return  leftButton.Visibility; }
            set { leftButton.Visibility = value; }
        }

        public Visibility RightButtonVisibility
        {
            get { return rightButton.Visibility; }
            set { rightButton.Visibility = value; }
        }

        public Visibility CenterButtonVisibility
        {
            get { return centerButton.Visibility; }
            set { centerButton.Visibility = value; }
        }

        public Visibility LeftEmptyButtonVisibility
        {
            get { return leftEmptyButton.Visibility; }
            set { leftEmptyButton.Visibility = value; }
        }

        public Visibility RightEmptyButtonVisibility
        {
            get { return rightEmptyButton.Visibility; }
            set { rightEmptyButton.Visibility = value; }
        }

        public Visibility CenterEmptyButtonVisibility
        {
            get { return centerEmptyButton.Visibility; }
            set { centerEmptyButton.Visibility = value; }
        }

        /// <summary>
        /// Maps the current page to the left button's action. Most pages mean Back here, while Main
        /// means FindProvider and FiscalCheckPreview reopens its preview action. Index, Enter_Summ,
        /// Payment_Accept, NotEnable, PrintCheckDuplicate, FiscalCheckOnline and FindProviderPages
        /// have no case and raise nothing.
        /// </summary>
        private void leftButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            switch (currentPage)
            {
                case EnumPageType.Main:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_FindProvider());
                    break;
                case EnumPageType.Enter_Number:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Back());
                    break;
                case EnumPageType.Validate_Confirm:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Back());
                    break;
                // Pages raises NorteRiaNavigationButton_Back, unlike the VELRELIN-prefixed Back on
                // the other pages.
                case EnumPageType.Pages:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new NorteRiaNavigationButton_Back());
                    break;
                case EnumPageType.Commission:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Back());
                    break;
                case EnumPageType.OnLineAuth:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Back());
                    break;
                case EnumPageType.Offer:
                case EnumPageType.Instruction:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Back());
                    break;
                case EnumPageType.FiscalCheckPreview:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_FiscalCheckPreview());

                    break;
                case EnumPageType.LegalSupportPay:
                    // Left and right on LegalSupportPay create the same class. The flag tells them
                    // apart: true here, false from the right button.
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_LegalSupportPay(true));
                    break;
                case EnumPageType.AccreditationInfo:
                    // AccreditationInfo backs out with its own Back class rather than the shared
                    // one.
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_AccredatationBack());
                    break;
                case EnumPageType.AccreditationSend:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Back());
                    break;
            }
        }

        /// <summary>
        /// Center mostly means Menu. Enter_Summ and LegalSupportPay mean Pay, and Commission means
        /// Back. Index, Payment_Accept, Offer, Instruction, AccreditationInfo and FindProviderPages
        /// raise nothing.
        /// </summary>
        private void centerButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            switch(currentPage)
            {
                case EnumPageType.Main:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    break;
                case EnumPageType.Enter_Number:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    break;
                case EnumPageType.Validate_Confirm:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    break;
                case EnumPageType.Enter_Summ:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Pay());
                    break;
                case EnumPageType.Pages:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    break;
                case EnumPageType.OnLineAuth:
                        onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    break;
                case EnumPageType.NotEnable:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    break;
                case EnumPageType.Commission:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Back());
                    break;
                case EnumPageType.PrintCheckDuplicate:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    break;
                case EnumPageType.FiscalCheckOnline:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    break;
                case EnumPageType.FiscalCheckPreview:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    break;
                case EnumPageType.LegalSupportPay:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Pay());
                    break;
                case EnumPageType.AccreditationSend:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Menu());
                    break;
            }
        }

        /// <summary>
        /// Right mostly means Next. Main means reprinting a duplicate check, Enter_Summ means Pay,
        /// and AccreditationInfo means sending. Index, Offer, Commission, NotEnable,
        /// PrintCheckDuplicate, Instruction, FiscalCheckOnline and FindProviderPages raise nothing.
        /// </summary>
        private void rightButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            switch (currentPage)
            {
                case EnumPageType.Main:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_PrintCheckDuplicate());
                    break;
                case EnumPageType.Enter_Number:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Next());
                    break;
                case EnumPageType.Validate_Confirm:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Next());
                    break;
                case EnumPageType.Enter_Summ:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Pay());
                    break;
                case EnumPageType.Payment_Accept:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Next());
                    break;
                case EnumPageType.Pages:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Next());
                    break;
                case EnumPageType.OnLineAuth:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Next());
                    break;
                case EnumPageType.FiscalCheckPreview:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Next());
                    break;
                case EnumPageType.LegalSupportPay:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_LegalSupportPay(false));
                    break;
                case EnumPageType.AccreditationInfo:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_AccredatationSend());
                    break;
                case EnumPageType.AccreditationSend:
                    if (onNavigationButtonClick != null)
                        onNavigationButtonClick(new VELRELINNavigationButton_Next());
                    break;
            }
        }
        /// <summary>
        /// Writes text into the caption block tied to the given action: Pay, Next,
        /// PrintCheckDuplicate and LegalSupportPay go to the right, FindProvider and
        /// FiscalCheckPreview to the left. AccreditationInfo writes both right-hand blocks, and
        /// AccreditationSend writes only the right placeholder.
        /// </summary>
        private void SetText(string text,EnumNavigationButtonNorteRia button)
        {
            // Any exception while setting text is swallowed; the caption keeps its previous value
            // and PrepareView carries on with the rest of its case.
            try
            {
                // Enum values without a case leave every caption untouched.
                switch (button)
                {
                    case EnumNavigationButtonNorteRia.Pay:
                        RightButtonText.Text = text;
                        break;
                    case EnumNavigationButtonNorteRia.Next:
                        RightButtonText.Text = text;
                        break;
                    case EnumNavigationButtonNorteRia.FindProvider:
                        LeftButtonText.Text = text;
                        break;
                    case EnumNavigationButtonNorteRia.PrintCheckDuplicate:
                        RightButtonText.Text = text;
                        break;
                    case EnumNavigationButtonNorteRia.FiscalCheckPreview:
                        LeftButtonText.Text = text;
                        break;
                    case EnumNavigationButtonNorteRia.LegalSupportPay:
                        RightButtonText.Text = text;
                        break;
                    case EnumNavigationButtonNorteRia.AccreditationInfo:
                        RightEmptyButtonText.Text = text;
                        RightButtonText.Text = text;
                        break;
                    case EnumNavigationButtonNorteRia.AccreditationSend:
                        RightEmptyButtonText.Text = text;
                        break;

                }
            }
            catch
            { }
        }

        /// <summary>
        /// Acts only for LegalSupportPay and does nothing for any other value. The caption is fixed
        /// here rather than passed in.
        /// </summary>
        private void SetText2(EnumNavigationButtonNorteRia button)
        {
            if (button == EnumNavigationButtonNorteRia.LegalSupportPay)
            {
                LeftButtonText.Text = "ОПЛАТИТЬ";
                RightButtonText.Text = "ОПЛАТИТЬ";

                // Four stops: Silver at offset 0, grey 199 at 0.5, grey 189 at 0.51 and grey 239
                // at 1. The jump from 199 to 189 over one hundredth of the length draws a sharp
                // seam across the middle.
                GradientStopCollection stops = new GradientStopCollection();
                stops.Add(new GradientStop(Colors.Silver, 0.0));
                stops.Add(new GradientStop(Color.FromArgb(255, 199, 199, 199), 0.5));
                stops.Add(new GradientStop(Color.FromArgb(255, 189, 189, 189), 0.51));
                stops.Add(new GradientStop(Color.FromArgb(255, 239, 239, 239), 1.0));

                // Start (0.5, 1) and end (0.5, 0) make the gradient run vertically from bottom to
                // top. Offset 0 (Silver) is therefore at the bottom edge and offset 1 (the
                // lightest grey) at the top.
                leftButton.Background = new LinearGradientBrush(stops, new Point(0.5, 1), new Point(0.5, 0));


                // Reveals the second text blocks on both sides. PrepareView never hides them again
                // or restores the left background, so they carry over to every later page.
                this.LeftButtonText2.Visibility = this.RightButtonText2.Visibility = Visibility.Visible;
            }
        }





    }
}
