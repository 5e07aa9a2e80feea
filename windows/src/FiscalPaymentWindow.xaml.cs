/*
 * Lets the user choose a payment fiscalization mode with three radio buttons. The window reads the
 * current mode from the client settings, checks the matching button, and holds the selection in a
 * local field. Each mode enables at most one of two buttons that open a further settings dialog.
 * The mode is written back to the settings only on Save; Exit closes without changing them.
 */
using System.Windows;
using System.Windows.Controls;
using pelranix;
using Ras;


namespace windows
{
    public partial class FiscalPaymentWindow : Window
    {
        /// <summary>
        /// Shared settings object. This window writes only RealFiscalizationMode, and only on Save.
        /// The same object is passed to the dialog behind btnMode2.
        /// </summary>
        ClientSettings cs;

        /// <summary>
        /// Режим фискализации платежей
        /// </summary>
        PaymentFiscalizationMode mode;

        public FiscalPaymentWindow(ClientSettings settings)
        {
            InitializeComponent();
            cs = settings;
            mode = cs.RealFiscalizationMode;
            Load();
        }

        /// <summary>
        /// Загрузить данные
        /// </summary>
        private void Load()
        {
            // A mode other than these three leaves no radio button checked.
            if (mode == PaymentFiscalizationMode.NA)
                rb_0.IsChecked = true;
            else if (mode == PaymentFiscalizationMode.EmulReceipt)
                rb_1.IsChecked = true;
            else if (mode == PaymentFiscalizationMode.RealFiscalization)
                rb_2.IsChecked = true;
        }

        /// <summary>
        /// Нажатие на один из радиобатонов
        /// </summary>
        /// <param name="sender">Оправитель</param>
        /// <param name="e">Аргумент</param>
        private void rb_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                // In emulated-receipt mode, btnMode1 is enabled and opens
                // RealFiscalizationSettingsWindow. In real fiscalization mode, btnMode2 is enabled
                // and opens RegularClientWindow with the settings. The NA mode disables both.
                if (rb == rb_0)
                {
                    mode = PaymentFiscalizationMode.NA;
                    btnMode1.IsEnabled = btnMode2.IsEnabled = false;
                }
                else if (rb == rb_1)
                {
                    mode = PaymentFiscalizationMode.EmulReceipt;
                    btnMode1.IsEnabled = true;
                    btnMode2.IsEnabled = false;
                }
                else if (rb == rb_2)
                {
                    mode = PaymentFiscalizationMode.RealFiscalization;
                    btnMode1.IsEnabled = false;
                    btnMode2.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Кнопка для вызова окна реальной фискализации
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргумент</param>
        private void btnMode1_Click(object sender, RoutedEventArgs e)
        {
            // Topmost together with ShowDialog keeps the dialog above this window and blocks here
            // until it closes.
            var realFiscalizationSettingsWindow = new RealFiscalizationSettingsWindow { Topmost = true };
            realFiscalizationSettingsWindow.ShowDialog();
        }

        private void btnMode2_Click(object sender, RoutedEventArgs e)
        {
            var robot = new RegularClientWindow(cs) { Topmost = true };
            robot.ShowDialog();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // This is the only place the selection is copied into the settings; closing any other
            // way discards it.
            cs.RealFiscalizationMode = mode;
            Close();
        }
    }
}
