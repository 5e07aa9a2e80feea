using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using pelranix.LorraRel;
using System.Linq;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Ввод реквизитов платежа с баланса кошелька</summary>
    public partial class EnterNumberMultiForm : Page, ILorraRelEnterNumberPage, IValnoRenHomePage, IDisposable
    {
        public event Action onBackButtonClick;
        public event Action onCenterButtonClick;
        public event Action onReplanishButtonClick;
        public event Action onNextButtonClick;

        public EnterNumberMultiForm()
        {
            InitializeComponent();
            numberKeyboard.onKeyboardClick += Keyboard_Click;
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onBackButtonClick": handler = onBackButtonClick; break;
                case "onCenterButtonClick": handler = onCenterButtonClick; break;
                case "onReplanishButtonClick": handler = onReplanishButtonClick; break;
                case "onNextButtonClick": handler = onNextButtonClick; break;
            }
            if (handler != null)
                handler();
        }

        public void SetWalletInfo(decimal balance, string phoneNumber)
        {
            walletText.Text = "Кошелек " + phoneNumber + ", баланс: " + balance;
        }

        public event Action onNumberEntered;

        readonly List<Button> formButtons = new List<Button>();
        MultiForm.Model.MultiForm model;
        int activeField;

        /// <summary>Поля формы в виде "имя=значение;имя=значение"</summary>
        public string AccountNumber
        {
            get
            {
                if (model == null)
                    return string.Empty;
                return string.Join(";", model.Fields.Select(f => f.Name + "=" + f.Value));
            }
        }

        public void SetModel(MultiForm.Model.MultiForm form)
        {
            model = form;
            formPanel.Children.Clear();
            formButtons.Clear();
            activeField = 0;
            if (model == null)
                return;
            for (int i = 0; i < model.Fields.Count; i++)
            {
                formPanel.Children.Add(new TextBlock { Text = model.Fields[i].Caption, FontSize = 22 });
                var button = new Button { Tag = i, FontSize = 30, MinWidth = 400, MinHeight = 50, HorizontalContentAlignment = HorizontalAlignment.Left };
                button.Click += (s, e) => { activeField = (int)((Button)s).Tag; ShowForm(); };
                formButtons.Add(button);
                formPanel.Children.Add(button);
            }
            ShowForm();
        }

        public void SetProvider(Provider provider)
        {
            providerText.Text = provider != null ? provider.ProviderName : string.Empty;
        }

        public void SetError(bool isError, string message, bool isBalanceError)
        {
            errorText.Text = isError ? message : string.Empty;
        }

        void Keyboard_Click(string key)
        {
            if (model == null || activeField >= model.Fields.Count)
                return;
            var field = model.Fields[activeField];
            field.Value = global::Pages.Banner.InputText.Apply(field.Value, key, 30);
            ShowForm();
            var handler = onNumberEntered;
            if (handler != null)
                handler();
        }

        void ShowForm()
        {
            for (int i = 0; i < formButtons.Count; i++)
                formButtons[i].Content = model.Fields[i].Value + (i == activeField ? "_" : "");
        }

        public void Dispose()
        {
            numberKeyboard.Dispose();
        }
    }
}
