/*
 * Edits six boolean client settings. The constructor copies each ClientSettings flag into its
 * checkbox and also into a private field, so the original values are remembered. OK writes back
 * only the flags whose checkbox differs from that value and then closes. The other buttons open
 * the white list, black list or monitor-off dialogs modally, or close without writing anything.
 */
using System.Windows;
using System.Windows.Controls;

using pelranix;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для OptionsInterfaceWindow.xaml
    /// </summary>
    public partial class OptionSettings : Window
    {
        /// <summary>
        /// The values the flags had when the window opened; OK compares each checkbox against them.
        /// </summary>
        private bool isSorted = false;
        private bool isPrepare = false;
        private bool isHide = false;
        private bool isAutoReset = false;
        private bool isCommercialOfferPrint = false;
        private bool isHolidayDesign = false;

        public OptionSettings(ClientSettings cs)
        {
            InitializeComponent();
            ProviderSort.IsChecked = cs.SortProviders;
            isSorted = cs.SortProviders;

            PrepareTOP5.IsChecked = cs.PrepareTOP5;
            isPrepare = cs.PrepareTOP5;

            HideBlockedProviders.IsChecked = cs.HideBlockedProviders;
            isHide = cs.HideBlockedProviders;

            AutoResetComputer.IsChecked = cs.AutoResetComputer;
            isAutoReset = cs.AutoResetComputer;

            CommercialOffer.IsChecked = cs.CommercialOffer;
            isCommercialOfferPrint = cs.CommercialOffer;

            HolidayDesign.IsChecked = cs.HolidayDesignEnable;
            isHolidayDesign = cs.HolidayDesignEnable;

            // Kept so OK can write changed values back to the same settings object.
            clientSettings = cs;
        }

        private ClientSettings clientSettings { get; set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            WhiteListWindow wlw = new WhiteListWindow();
            wlw.ShowDialog();
        }

        /// <summary>
        /// Each flag sits in its own try, so a failure on one still lets the rest be saved. If a
        /// checkbox's IsChecked is null, the comparison sees a difference and .Value throws
        /// InvalidOperationException. The empty catch swallows it and leaves that setting
        /// unchanged.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (isSorted != ProviderSort.IsChecked)
                {
                    clientSettings.SortProviders = ProviderSort.IsChecked.Value;
                }
            }
            catch { }
            try
            {
                if (isPrepare != PrepareTOP5.IsChecked)
                {
                    clientSettings.PrepareTOP5 = PrepareTOP5.IsChecked.Value;
                }
            }
            catch { }
            try
            {
                if (isHide != HideBlockedProviders.IsChecked)
                {
                    clientSettings.HideBlockedProviders = HideBlockedProviders.IsChecked.Value;
                }
            }
            catch { }
            try
            {
                if (isAutoReset != AutoResetComputer.IsChecked)
                {
                    clientSettings.AutoResetComputer = AutoResetComputer.IsChecked.Value;
                }
            }
            catch { }
            try
            {
                if (isCommercialOfferPrint != CommercialOffer.IsChecked)
                {
                    clientSettings.CommercialOffer = CommercialOffer.IsChecked.Value;
                }
            }
            catch { }
            try
            {
                if (isHolidayDesign != HolidayDesign.IsChecked)
                {
                    clientSettings.HolidayDesignEnable = HolidayDesign.IsChecked.Value;
                }
            }
            catch { }
            this.Close();
        }

        /// <summary>
        /// Closes without writing, so every checkbox change is discarded.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            BlackListWindow wlw = new BlackListWindow();
            wlw.ShowDialog();
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            MonitorTurnOffWindow mtow = new MonitorTurnOffWindow();
            mtow.ShowDialog();
        }
    }
}
