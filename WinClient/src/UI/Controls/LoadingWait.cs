using System.Windows;
using System.Windows.Controls;

namespace WinClient.UI.Controls
{
    /// <summary>
    /// Знак ожидания: надпись и бегущая полоса, пока идет долгая операция (проверка обновлений).
    /// </summary>
    public class LoadingWait : UserControl
    {
        public LoadingWait()
        {
            var panel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center };
            panel.Children.Add(new TextBlock { Text = "Подождите...", HorizontalAlignment = HorizontalAlignment.Center });
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Width = 120, Height = 12, Margin = new Thickness(0, 4, 0, 0) });
            Content = panel;
        }
    }
}
