using System;
using System.Windows;
using System.Windows.Controls;
using UI;
using devices.PinPad;

namespace Pages.PinPadTheme
{
    /// <summary>
    /// Сообщение PinPad (PinPad_Info)
    /// </summary>
    public partial class Info : Page, INavigationPage, INotEnable, IPinPadPage
    {
        public Info()
        {
            InitializeComponent();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation(new PinPadNavigationButton_Back());
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void OnNavigation(NavigationButton button)
        {
            RaiseNavigation(button);
        }

        private void RaiseNavigation(NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        /// <summary>Текст сообщения</summary>
        public string TextOnNotEnablePage
        {
            get { return MessageText.Text; }
            set { MessageText.Text = value; }
        }

        /// <summary>Клавиша PinPad приходит из потока устройства</summary>
        public void PinPadKeyDown(PinPadKeys key)
        {
            Dispatcher.BeginInvoke(new Action(() => OnPinPadKey(key)));
        }

        private void OnPinPadKey(PinPadKeys key)
        {
            if (key == PinPadKeys.Btn_Cancel || key == PinPadKeys.Btn_Enter)
            {
                OnNavigation(new PinPadNavigationButton_Back());
                return;
            }
        }
    }
}
