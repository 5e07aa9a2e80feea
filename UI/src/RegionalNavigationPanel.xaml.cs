/*
 * Drives a three-button navigation bar whose pictures and actions are reconfigured per page by
 * PrepareView. Each image's Tag holds a NavigationButton object, and a mouse down on an image
 * raises onNavigationButtonClick with that Tag. PrepareView sets only the properties a case names,
 * so any visibility, picture or tag it leaves alone carries over from the previous page. For
 * example, Enter_Number hides the right button and a later Main does not show it again, so callers
 * use the visibility properties to reveal buttons.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace UI
{
    /// <summary>
    /// Логика взаимодействия для RegionalNavigationPanel.xaml
    /// </summary>
    public partial class RegionalNavigationPanel : UserControl
    {
        /// <summary>
        /// Starts as None and changes only after a page's case has finished without throwing.
        /// </summary>
        private EnumPageType CurrentPage { get; set; }
        /// <summary>
        /// Receives the Tag of the pressed image; with no subscriber a click does nothing.
        /// </summary>
        public event Action<NavigationButton> onNavigationButtonClick;
        
        /// <summary>
        /// Each path is built from Environment.CurrentDirectory when the panel is constructed, so
        /// the pictures depend on the working directory at that moment.
        /// </summary>
        readonly string BUTTON_NEXT = Environment.CurrentDirectory + @"\Content\Regional\navigationPanelNext.PNG";
        readonly string BUTTON_BACK = Environment.CurrentDirectory + @"\Content\Regional\navigationPanelBack.PNG";
        readonly string BUTTON_MENU = Environment.CurrentDirectory + @"\Content\Regional\navigationPanelMenu.PNG";
        readonly string BUTTON_COMMISSION = Environment.CurrentDirectory + @"\Content\Regional\navigationPanelCommission.PNG";
        readonly string BUTTON_PAY = Environment.CurrentDirectory + @"\Content\Regional\navigationPanelPay.PNG";
        readonly string BUTTON_DUPLICATE = Environment.CurrentDirectory + @"\Content\Regional\navigationPanelDuplicateCheck.PNG";
        readonly string BUTTON_FIND = Environment.CurrentDirectory + @"\Content\Regional\navigationPanelFindProvider.PNG";
        readonly string BUTTON_FISCAL_CHECK = Environment.CurrentDirectory + @"\Content\Regional\navigationPanelFiscalCheck.PNG";
        readonly string BUTTON_PAY_WITHCHECK = Environment.CurrentDirectory + @"\Content\Regional\navigationPanelPay_withcheck.PNG";
        /// <summary>
        /// Names the same file as BUTTON_PAY, so both constants load the same picture.
        /// </summary>
        readonly string BUTTON_PAY_WITHOUTCHECK = Environment.CurrentDirectory + @"\Content\Regional\navigationPanelPay.PNG";
        public RegionalNavigationPanel()
        {
            InitializeComponent();
            CurrentPage = EnumPageType.None;
        }
        public void PrepareView(EnumPageType page)
        {


            // An unlisted page throws ArgumentException before CurrentPage is changed.
            switch (page)
            {
                case EnumPageType.Main:
                    leftButtonImage.Source = new BitmapImage(new Uri(BUTTON_DUPLICATE));
                    centerButtonImage.Source = new BitmapImage(new Uri(BUTTON_MENU));
                    rightButtonImage.Source = new BitmapImage(new Uri(BUTTON_FIND));
                    leftButtonImage.Tag = new VELRELINNavigationButton_PrintCheckDuplicate();
                    centerButtonImage.Tag = new VELRELINNavigationButton_Menu();
                    rightButtonImage.Tag = new VELRELINNavigationButton_FindProvider();
                    break;
                // Back, Menu and Next are loaded, but the right button is hidden, so Next receives
                // no clicks until a caller sets RightButtonVisibility to Visible.
                case EnumPageType.Enter_Number:
                    leftButtonImage.Source = new BitmapImage(new Uri(BUTTON_BACK));
                    centerButtonImage.Source = new BitmapImage(new Uri(BUTTON_MENU));
                    rightButtonImage.Source = new BitmapImage(new Uri(BUTTON_NEXT));
                    leftButtonImage.Tag = new VELRELINNavigationButton_Back();
                    centerButtonImage.Tag = new VELRELINNavigationButton_Menu();
                    rightButtonImage.Tag = new VELRELINNavigationButton_Next();

                    rightButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case EnumPageType.Validate_Confirm:
                    leftButtonImage.Source = new BitmapImage(new Uri(BUTTON_BACK));
                    centerButtonImage.Source = new BitmapImage(new Uri(BUTTON_MENU));
                    rightButtonImage.Source = new BitmapImage(new Uri(BUTTON_NEXT));
                    leftButtonImage.Tag = new VELRELINNavigationButton_Back();
                    centerButtonImage.Tag = new VELRELINNavigationButton_Menu();
                    rightButtonImage.Tag = new VELRELINNavigationButton_Next();
                    break;
                // Commission is on the left, Menu in the center and Pay on the right, with Pay
                // hidden like Next on Enter_Number.
                case EnumPageType.Enter_Summ:
                    leftButtonImage.Source = new BitmapImage(new Uri(BUTTON_COMMISSION));
                    rightButtonImage.Source = new BitmapImage(new Uri(BUTTON_PAY));
                    leftButtonImage.Tag = new VELRELINNavigationButton_Commission();
                    rightButtonImage.Tag = new VELRELINNavigationButton_Pay();

                    centerButtonImage.Source = new BitmapImage(new Uri(BUTTON_MENU));
                    // The center button shows the menu picture and carries the menu action.
                    centerButtonImage.Tag = new VELRELINNavigationButton_Menu();

                    rightButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    break;
                // Only the center button is set here; the side buttons keep the previous page's
                // picture, tag and visibility.
                case EnumPageType.Payment_Accept:
                case EnumPageType.Offer:
                case EnumPageType.NotEnable:
                    centerButtonImage.Source = new BitmapImage(new Uri(BUTTON_MENU));
                    centerButtonImage.Tag = new VELRELINNavigationButton_Menu();
                    break;
                // goto case runs the Validate_Confirm body, which sets pictures and tags but not
                // visibility, so the hiding done here survives. The hidden side buttons still
                // carry Back and Next tags.
                case EnumPageType.Pages:
                    leftButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    rightButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    goto case EnumPageType.Validate_Confirm;
                // All three buttons are hidden, so no click can reach the event even though tags
                // are assigned.
                case EnumPageType.OnLineAuth:
                    leftButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    centerButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    rightButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    goto case EnumPageType.Validate_Confirm;
                case EnumPageType.FindProviderPages:
                    leftButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    rightButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    goto case EnumPageType.Validate_Confirm;
                // Only the right Next button is hidden; left Back and center Menu stay usable if
                // they were already visible.
                case EnumPageType.PrintCheckDuplicate:
                    rightButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    goto case EnumPageType.Validate_Confirm;

                // Only the center button changes, taking the Back picture and action; the side
                // buttons are left as they were.
                case EnumPageType.Commission:
                    centerButtonImage.Source = new BitmapImage(new Uri(BUTTON_BACK));
                    centerButtonImage.Tag = new VELRELINNavigationButton_Back();
                     break;

             

                // The left button gets the Back action but no new Source, so it shows whatever
                // picture the previous page left there.
                case EnumPageType.Instruction:
                    centerButtonImage.Visibility = rightButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    leftButtonImage.Visibility = System.Windows.Visibility.Visible;
                    leftButtonImage.Tag = new VELRELINNavigationButton_Back();
                    break;

                // Only visibility changes here, so the earlier tags remain on the hidden buttons.
                case EnumPageType.FiscalCheckOnline:
                    leftButtonImage.Visibility = centerButtonImage.Visibility = rightButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    break;
                // Sets all three buttons to Visible, undoing hiding left by earlier pages.
                case EnumPageType.FiscalCheckPreview:
                    leftButtonImage.Visibility = centerButtonImage.Visibility = rightButtonImage.Visibility = System.Windows.Visibility.Visible;
                    leftButtonImage.Source = new BitmapImage(new Uri(BUTTON_FISCAL_CHECK));
                    centerButtonImage.Source = new BitmapImage(new Uri(BUTTON_MENU));
                    rightButtonImage.Source = new BitmapImage(new Uri(BUTTON_NEXT));

                    leftButtonImage.Tag = new VELRELINNavigationButton_FiscalCheckPreview();
                    centerButtonImage.Tag = new VELRELINNavigationButton_Menu();
                    rightButtonImage.Tag = new VELRELINNavigationButton_Next();
                    break;
                // The center and right buttons both carry LegalSupportPay: true with the
                // with-check picture and false with the plain pay picture. Both start hidden,
                // which leaves the left Commission button as the only one possibly clickable.
                case EnumPageType.LegalSupportPay:
                    leftButtonImage.Source = new BitmapImage(new Uri(BUTTON_COMMISSION));
                    rightButtonImage.Source = new BitmapImage(new Uri(BUTTON_PAY_WITHOUTCHECK));
                    leftButtonImage.Tag = new VELRELINNavigationButton_Commission();
                    rightButtonImage.Tag = new VELRELINNavigationButton_LegalSupportPay(false);

                    centerButtonImage.Source = new BitmapImage(new Uri(BUTTON_PAY_WITHCHECK));
                    centerButtonImage.Tag = new VELRELINNavigationButton_LegalSupportPay(true);

                    rightButtonImage.Visibility = centerButtonImage.Visibility = System.Windows.Visibility.Hidden;
                    break;
                default:
                    throw new ArgumentException("Некорректный аргумент");
            }
            // Reached only through a break, because every goto case ends in a case that breaks.
            CurrentPage = page;
        }

        /// <summary>
        /// Lets callers reveal or hide buttons after PrepareView, which is how hidden Next, Pay or
        /// pay-with-check buttons become clickable.
        /// </summary>
        public System.Windows.Visibility LeftButtonVisibility
        {
            get
            {
                return leftButtonImage.Visibility;
            }
            set
            {
                leftButtonImage.Visibility = value;
            }
        }

        public System.Windows.Visibility CenterButtonVisibility
        {
            get
            {
                return centerButtonImage.Visibility;
            }
            set
            {
                centerButtonImage.Visibility = value;
            }
        }

        public System.Windows.Visibility RightButtonVisibility
        {
            get
            {
                return rightButtonImage.Visibility;
            }
            set
            {
                rightButtonImage.Visibility = value;
            }
        }

        private void leftButtonImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            OnNavigationButtonClick(leftButtonImage);
        }

        private void centerButtonImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            OnNavigationButtonClick(centerButtonImage);
        }

        private void rightButtonImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            OnNavigationButtonClick(rightButtonImage);
        }

        private void OnNavigationButtonClick(Image image)
        {
            // If the Tag is not a NavigationButton, the click raises nothing.
            if (image.Tag is NavigationButton)
            {
                if (onNavigationButtonClick != null)
                {
                        // The handler gets the same tag instance on every click until the next
                        // PrepareView replaces it.
                        onNavigationButtonClick((NavigationButton)image.Tag);
                }
            }
        }
    }
}
