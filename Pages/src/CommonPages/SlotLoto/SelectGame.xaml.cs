using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.CommonPages.SlotLoto
{
    /// <summary>
    /// Выбор игры, баланс и вывод кредитов
    /// </summary>
    public partial class SelectGame : Page
    {
        public event Action<UISlotControl.SlotsTypeEnum> onSelectGame;

        public event Action<ButtonType> onControlButtonClick;

        public event Action onExitButtonClick;

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            var handler = onSelectGame;
            if (handler != null)
                handler(UISlotControl.SlotsTypeEnum.Strawberry);
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            var handler = onSelectGame;
            if (handler != null)
                handler(UISlotControl.SlotsTypeEnum.Monkey);
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            var handler = onSelectGame;
            if (handler != null)
                handler(UISlotControl.SlotsTypeEnum.LuckyHaunter);
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            var handler = onSelectGame;
            if (handler != null)
                handler(UISlotControl.SlotsTypeEnum.Toad);
        }

        private void button4_Click(object sender, RoutedEventArgs e)
        {
            var handler = onSelectGame;
            if (handler != null)
                handler(UISlotControl.SlotsTypeEnum.Resident);
        }

        private void button5_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(ButtonType.ToPhone);
        }

        private void button6_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(ButtonType.ToContact);
        }

        private void button7_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(ButtonType.ToSafe);
        }

        private void button8_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(ButtonType.IsSafe);
        }

        private void button9_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(ButtonType.Agree);
        }

        private void button10_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(ButtonType.Info);
        }

        private void button11_Click(object sender, RoutedEventArgs e)
        {
            var handler = onExitButtonClick;
            if (handler != null)
                handler();
        }

        /// <summary>Кнопки вывода на телефон и переводом видны, если вывод включен в настройках</summary>
        public SelectGame(bool toPhone, bool toContact)
        {
            InitializeComponent();
            button5.Visibility = toPhone ? Visibility.Visible : Visibility.Collapsed;
            button6.Visibility = toContact ? Visibility.Visible : Visibility.Collapsed;
        }

        public SelectGame()
            : this(true, true)
        {
        }

        public void SetInfoMessage(string message)
        {
            infoText.Text = message;
        }

        public void SetBalanceValue(int balance)
        {
            sumText.Text = "Баланс: " + balance + " кредитов";
        }

        /// <summary>Кнопка «Забрать из кабинета»</summary>
        public void SetFromSlotLotoButton(Visibility visibility)
        {
            button8.Visibility = visibility;
        }
    }
}
