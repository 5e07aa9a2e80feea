using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Подача объявления: заголовок, текст и оплата
    /// </summary>
    public partial class AdventAdd : Page
    {
        public AdventAdd()
        {
            InitializeComponent();
            letters.KeyboardClick += letters_KeyboardClick;
        }

        public event Action onAddButtonPress;

        public event Action onExitButtonPress;

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            var handler = onAddButtonPress;
            if (handler != null)
                handler();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            var handler = onExitButtonPress;
            if (handler != null)
                handler();
        }

        private int summ;

        /// <summary>Заголовок объявления</summary>
        public string HeaderText
        {
            get { return headerText.Text; }
        }

        /// <summary>Текст объявления</summary>
        public string BodyText
        {
            get { return bodyText.Text; }
        }

        /// <summary>Страницу можно закрыть по таймеру: деньги не внесены и текст не набирается</summary>
        public bool IsFree
        {
            get { return summ == 0 && headerText.Text.Length == 0 && bodyText.Text.Length == 0; }
        }

        public void SetErrorMsg(string message)
        {
            infoText.Text = message;
        }

        public void SetSumm(int summ)
        {
            this.summ = summ;
            sumText.Text = "Внесено: " + summ + " руб.";
        }

        private TextBlock Field
        {
            get { return headerField.IsChecked == true ? headerText : bodyText; }
        }

        private void letters_KeyboardClick(string key)
        {
            Field.Text += key == "enter" ? Environment.NewLine : key;
        }

        private void eraseButton_Click(object sender, RoutedEventArgs e)
        {
            var field = Field;
            if (field.Text.Length > 0)
                field.Text = field.Text.Substring(0, field.Text.Length - 1);
        }
    }
}
