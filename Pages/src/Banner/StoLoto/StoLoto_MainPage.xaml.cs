using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Pages.Banner.StoLoto.Helpers;
using Pages.Banner.StoLoto.Helpers.Games;

namespace Pages.Banner.StoLoto
{
    /// <summary>Выбор лотереи СТОЛОТО</summary>
    public partial class StoLoto_MainPage : Page
    {
        public event Action<SLControlButton> onControlButtonClick;

        public StoLoto_MainPage()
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

        /// <summary>Показывает ближайшие тиражи игр; null - тираж не получен</summary>
        public void StopWait(StoLotoDraw fourOfTwenty, StoLotoDraw joker, StoLotoDraw rusLoto, StoLotoDraw rusLotoNY)
        {
            waitText.Text = string.Empty;
            fourOfTwentyText.Text = DrawText("4 из 20", fourOfTwenty);
            jokerText.Text = DrawText("Джокер", joker);
            rusLotoText.Text = DrawText("Русское лото", rusLoto);
            rusLotoNYText.Text = DrawText("Новогодний тираж", rusLotoNY);
        }

        static string DrawText(string game, StoLotoDraw draw)
        {
            if (draw == null)
                return game + ": нет тиражей";
            return game + ": тираж " + draw.DrawNumber + ", " + draw.DrawTime.ToString("dd.MM.yyyy HH:mm") + ", от " + draw.MinPrice + " руб.";
        }
    }
}
