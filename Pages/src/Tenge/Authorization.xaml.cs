using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.Tenge
{
    /// <summary>
    /// Онлайн-проверка номера (Tenge_Authorization)
    /// </summary>
    public partial class Authorization : Page, INavigationPage, ICheckNumberPage, ISupportVisualizePage
    {
        public Authorization()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.OnLineAuth);
            NavigationPanel.onNavigationButtonClick += OnNavigation;
            NavigationPanel.RightButtonVisibility = Visibility.Hidden;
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

        private bool result;

        public void SetNumber(string number)
        {
            NumberText.Text = number;
        }

        public void SetProvider(ProviderItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        /// <summary>Ответ онлайн-проверки (приходит не из потока страницы)</summary>
        public void SetResultAuthorization(bool result, string message)
        {
            PageInput.OnPage(this, () =>
            {
                this.result = result;
                ShowResult(result, message);
                NavigationPanel.LeftButtonVisibility = Visibility.Visible;
                NavigationPanel.CenterButtonVisibility = Visibility.Visible;
                UpdateNext();
            });
        }

        private void UpdateNext()
        {
            NavigationPanel.RightButtonVisibility = result ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>Сумма к оплате из ответа (sum=)</summary>
        public decimal TotalSum { get; private set; }

        /// <summary>Сумма с комиссией из ответа (sumwithcomission= или fullsum=)</summary>
        public int TotalSumWithComission { get; private set; }

        /// <summary>Текст из ответа (name= или text=)</summary>
        public string ExtraTextParam { get; private set; }

        /// <summary>Услуга, которую назвал сервер (serviceid=)</summary>
        public string ServiceID { get; private set; }

        private void ShowResult(bool result, string message)
        {
            TotalSum = PageInput.ToDecimal(PageInput.Value(message, "sum"));
            TotalSumWithComission = (int)decimal.Round(PageInput.ToDecimal(PageInput.Value(message, "sumwithcomission", "fullsum")));
            ExtraTextParam = PageInput.Value(message, "name", "text");
            ServiceID = PageInput.Value(message, "serviceid");
            if (!result)
                ResultText.Text = "Данные не подтверждены. " + message;
            else if (TotalSum > 0 || ExtraTextParam != null)
                ResultText.Text = (ExtraTextParam ?? string.Empty) + (TotalSum > 0 ? Environment.NewLine + "К оплате: " + PageInput.Money(TotalSum) : string.Empty);
            else
                ResultText.Text = string.IsNullOrEmpty(message) ? "Данные подтверждены" : message;
        }

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }
    }
}
