using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;

namespace Pages.SollaTro
{
    /// <summary>
    /// Строка поиска страницы поиска получателя: буквенная клавиатура и набранный текст
    /// </summary>
    public partial class FindProviderControl : UserControl
    {
        private string filter = string.Empty;

        public event Action<string> onFilterChanged = delegate { };

        public FindProviderControl()
        {
            InitializeComponent();
            Letters.KeyboardClick += Letters_KeyboardClick;
        }

        private void Letters_KeyboardClick(string key)
        {
            if (PageInput.IsEnter(key))
                return;
            ChangeFilter(filter + key);
        }

        private void Erase_Click(object sender, RoutedEventArgs e)
        {
            ChangeFilter(PageInput.Apply(filter, "arr", 0));
        }

        private void ChangeFilter(string value)
        {
            filter = value;
            FilterText.Text = filter.Length > 0 ? filter : " ";
            onFilterChanged(filter);
        }
    }
}
