using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Theme1
{
    /// <summary>
    /// Ввод реквизитов по мультиформе получателя (NorteRia_IndividualEnterNumber, NorteRia_RapidaAuthorization)
    /// </summary>
    public partial class MultiForm : Page, INavigationPage, IEnterNumberIndividualPage, IEnterNumberMultiFormPage, IDisposable
    {
        public MultiForm()
        {
            InitializeComponent();
            keyboard.KeyboardClick += keyboard_onKeyboardClick;
            ShowValue();
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.NorteRiaNavigationButton_Back());
        }

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.NorteRiaNavigationButton_Menu());
        }

        private pelranix.MenuItem provider;
        private string accountNumber = string.Empty;
        private bool numberEnteredRaised;

        /// <summary>Реквизиты заполнены и нажата кнопка "Далее"</summary>
        public event Action onNumberEntered;

        /// <summary>Номер платежа по полям формы ("Имя=Значение;"), а без формы - набранный текст</summary>
        public string AccountNumber
        {
            get
            {
                if (model == null)
                    return accountNumber;
                if (currentField != null)
                    currentField.Value = accountNumber;
                return model.AccountNumber;
            }
        }

        public void SetProvider(pelranix.MenuItem provider)
        {
            this.provider = provider;
            providerText.Text = provider != null ? provider.Label : string.Empty;
        }

        private string ServiceId
        {
            get
            {
                var item = provider as pelranix.ProviderItem;
                return item != null ? item.Service_Id : string.Empty;
            }
        }

        private void keyboard_onKeyboardClick(string key)
        {
            if (key == "enter")
            {
                if (nextButton.Visibility == Visibility.Visible)
                    nextButton_Click(nextButton, null);
                return;
            }
            accountNumber += key;
            ShowValue();
        }

        private void eraseButton_Click(object sender, RoutedEventArgs e)
        {
            if (accountNumber.Length > 0)
                accountNumber = accountNumber.Substring(0, accountNumber.Length - 1);
            ShowValue();
        }

        private void ShowValue()
        {
            numberEnteredRaised = false;
            if (currentField != null)
            {
                currentField.Value = accountNumber;
                numberText.Text = currentField.Caption + ": " + accountNumber;
                foreach (Button button in fieldsPanel.Children)
                    if (button.Tag == currentField)
                        button.Content = currentField.Caption + ": " + accountNumber;
            }
            else
                numberText.Text = accountNumber;
            nextButton.Visibility = IsFilled() ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>Заполнены все обязательные поля (без формы - набран хотя бы один знак)</summary>
        private bool IsFilled()
        {
            if (model == null)
                return accountNumber.Length > 0;
            foreach (var field in model.Fields)
                if (field.IsRequired && string.IsNullOrEmpty(field.Value))
                    return false;
            return true;
        }

        /// <summary>Перед переходом каждое заполненное поле проверяется по выражению формы и у состояния</summary>
        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            if (model != null)
            {
                foreach (var field in model.Fields)
                {
                    if (string.IsNullOrEmpty(field.Value))
                        continue;
                    if (!string.IsNullOrEmpty(field.Regex) && !System.Text.RegularExpressions.Regex.IsMatch(field.Value, field.Regex))
                    {
                        infoText.Text = "Неверно заполнено поле " + field.Caption;
                        SelectField(field);
                        return;
                    }
                    var validate = onNeedValidation;
                    if (validate != null && !validate(new global::MultiForm.Model.ValidationEventArgs(ServiceId, field.Name, field.Value)))
                    {
                        infoText.Text = "Неверно заполнено поле " + field.Caption;
                        SelectField(field);
                        return;
                    }
                }
            }
            if (!numberEnteredRaised)
            {
                numberEnteredRaised = true;
                var handler = onNumberEntered;
                if (handler != null)
                    handler();
            }
            RaiseNavigation(new UI.NorteRiaNavigationButton_Next());
        }

        /// <summary>Возвращает в поля формы номер платежа вида "Имя=Значение;"</summary>
        public void SetNumber(string number)
        {
            if (model == null || string.IsNullOrEmpty(number))
            {
                accountNumber = number ?? string.Empty;
                ShowValue();
                return;
            }
            foreach (var pair in number.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                foreach (var field in model.Fields)
                    if (parts.Length == 2 && field.Name == parts[0])
                        field.Value = parts[1];
            }
            SetModel(model);
        }

        private global::MultiForm.Model.MultiForm model;
        private global::MultiForm.Model.MultiFormField currentField;

        /// <summary>Проверка значения поля (задает состояние)</summary>
        public Func<global::MultiForm.Model.ValidationEventArgs, bool> onNeedValidation { get; set; }

        public event Action<pelranix.AutoCompleteFieldType, pelranix.AutoCompleteData> onNeedAutoComplete;

        /// <summary>Поля формы: поле выбирают кнопкой, значение набирают на клавиатуре</summary>
        public void SetModel(global::MultiForm.Model.MultiForm model)
        {
            this.model = model;
            currentField = null;
            fieldsPanel.Children.Clear();
            if (model != null)
            {
                if (!string.IsNullOrEmpty(model.Title))
                    titleText.Text = model.Title;
                foreach (var field in model.Fields)
                {
                    var button = new Button { Tag = field, FontSize = 24, Margin = new Thickness(4), Padding = new Thickness(12, 4, 12, 4) };
                    button.Content = field.Caption + ": " + field.Value;
                    button.Click += field_Click;
                    fieldsPanel.Children.Add(button);
                }
                if (model.Fields.Count > 0)
                {
                    SelectField(model.Fields[0]);
                    return;
                }
            }
            ShowValue();
        }

        private void field_Click(object sender, RoutedEventArgs e)
        {
            SelectField((global::MultiForm.Model.MultiFormField)((Button)sender).Tag);
        }

        /// <summary>Уходя с заполненного поля, страница просит у состояния автозаполнение</summary>
        private void SelectField(global::MultiForm.Model.MultiFormField field)
        {
            if (currentField != null && currentField != field && !string.IsNullOrEmpty(currentField.Value))
            {
                var autoComplete = onNeedAutoComplete;
                if (autoComplete != null)
                {
                    var data = new pelranix.AutoCompleteData { Request = currentField.Value, ServiceId = ServiceId };
                    autoComplete(new pelranix.AutoCompleteFieldType { Name = currentField.Name }, data);
                    if (!string.IsNullOrEmpty(data.Response))
                        infoText.Text = data.Response;
                }
            }
            currentField = field;
            accountNumber = field.Value ?? string.Empty;
            ShowValue();
        }

        public void Dispose()
        {
            keyboard.KeyboardClick -= keyboard_onKeyboardClick;
        }
    }
}
