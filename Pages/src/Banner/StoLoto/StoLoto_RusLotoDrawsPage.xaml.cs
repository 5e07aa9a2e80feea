using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Pages.Banner.StoLoto.Helpers;
using Pages.Banner.StoLoto.Helpers.Games;

namespace Pages.Banner.StoLoto
{
    /// <summary>Выбор тиража «Русского лото»</summary>
    public partial class StoLoto_RusLotoDrawsPage : Page
    {
        public event Action<SLControlButton> onControlButtonClick;

        public StoLoto_RusLotoDrawsPage()
        {
            InitializeComponent();
            waitText.Text = "Загрузка...";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((SLControlButton)Enum.Parse(typeof(SLControlButton), (string)((Button)sender).Tag));
        }

        /// <summary>Показывает тиражи; выбранный тираж запоминается для покупки</summary>
        public void StopWait(StoLotoDraw[] draws)
        {
            waitText.Text = draws == null || draws.Length == 0 ? "Нет тиражей" : string.Empty;
            drawsList.Items.Clear();
            if (draws == null)
                return;
            foreach (var draw in draws)
                drawsList.Items.Add(new ListBoxItem { Content = "Тираж " + draw.DrawNumber + ", " + draw.DrawTime.ToString("dd.MM.yyyy HH:mm"), Tag = draw });
            if (draws.Length > 0)
                drawsList.SelectedIndex = 0;
        }

        void Draws_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = drawsList.SelectedItem as ListBoxItem;
            if (item == null)
                return;
            var draw = (StoLotoDraw)item.Tag;
            SLGlobalValues.DrawNumber = draw.DrawNumber;
            SLGlobalValues.DrawTime = draw.DrawTime;
        }
    }
}
