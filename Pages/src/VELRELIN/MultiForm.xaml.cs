using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Ввод реквизитов по мультиформе получателя
    /// </summary>
    public partial class MultiForm : Page, INavigationPage, IEnterNumberIndividualPage, IEnterNumberMultiFormPage, IInstructionProviderPage, IDisposable
    {
        public MultiForm()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.Enter_Number);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
            keyboard.onKeyboardClick += keyboard_onKeyboardClick;
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private pelranix.MenuItem provider;
        private string accountNumber = string.Empty;

        /// <summary>Номер набран до длины, заданной провайдером</summary>
        public event Action onNumberEntered;

        /// <summary>Номер платежа по полям формы, а без формы - набранный номер</summary>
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
            ShowNextButton();
        }

        /// <summary>Кнопка «Вперед» видна, когда номер не короче MinLength провайдера</summary>
        private void ShowNextButton()
        {
            var item = provider as pelranix.ProviderItem;
            int minLength = item != null && item.MinLength > 0 ? item.MinLength : MaxLength;
            bool complete = model != null || accountNumber.Length >= minLength;
            navigationPanel.RightButtonVisibility = complete ? Visibility.Visible : Visibility.Hidden;
            navigationPanel.RightEmptyButtonVisibility = complete ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>Длина номера: MaxLength провайдера, для группы мобильных - 10 цифр</summary>
        private int MaxLength
        {
            get
            {
                var item = provider as pelranix.ProviderItem;
                return item != null && item.MaxLength > 0 ? item.MaxLength : 10;
            }
        }

        private void keyboard_onKeyboardClick(string key)
        {
            if (key == "clr")
                accountNumber = string.Empty;
            else if (key == "arr")
            {
                if (accountNumber.Length > 0)
                    accountNumber = accountNumber.Substring(0, accountNumber.Length - 1);
            }
            else if (accountNumber.Length < MaxLength)
            {
                accountNumber += key;
                if (accountNumber.Length == MaxLength)
                {
                    numberText.Text = accountNumber;
                    ShowNextButton();
                    var handler = onNumberEntered;
                    if (handler != null)
                        handler();
                    return;
                }
            }
            numberText.Text = accountNumber;
            ShowNextButton();
        }

        public void Dispose()
        {
            keyboard.Dispose();
        }

        /// <summary>Возвращает в поля формы номер платежа вида "Имя=Значение;"</summary>
        public void SetNumber(string number)
        {
            if (model == null || string.IsNullOrEmpty(number))
            {
                accountNumber = number ?? string.Empty;
                numberText.Text = accountNumber;
                ShowNextButton();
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

        public event Action<UI.ControlButton> onInstructionButtonClick;

        private void instructionButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onInstructionButtonClick;
            if (handler != null)
                handler(new UI.VELRELINControlButton_Instruction());
        }

        private global::MultiForm.Model.MultiForm model;
        private global::MultiForm.Model.MultiFormField currentField;

        /// <summary>Проверка значения поля (вызывает состояние)</summary>
        public Func<global::MultiForm.Model.ValidationEventArgs, bool> onNeedValidation { get; set; }

        public event Action<pelranix.AutoCompleteFieldType, pelranix.AutoCompleteData> onNeedAutoComplete;

        /// <summary>Поля формы: поле выбирают кнопкой, значение набирают клавиатурой</summary>
        public void SetModel(global::MultiForm.Model.MultiForm model)
        {
            this.model = model;
            currentField = null;
            fieldsPanel.Children.Clear();
            if (model == null)
                return;
            titleText.Text = model.Title;
            foreach (var field in model.Fields)
            {
                var button = new Button { Tag = field, FontSize = 24, Margin = new Thickness(4), Padding = new Thickness(12, 4, 12, 4) };
                button.Content = field.Caption + ": " + field.Value;
                button.Click += field_Click;
                fieldsPanel.Children.Add(button);
            }
            if (model.Fields.Count > 0)
                SelectField(model.Fields[0]);
        }

        private void field_Click(object sender, RoutedEventArgs e)
        {
            SelectField((global::MultiForm.Model.MultiFormField)((Button)sender).Tag);
        }

        /// <summary>Уходя с поля, его значение проверяют и просят автозаполнение</summary>
        private void SelectField(global::MultiForm.Model.MultiFormField field)
        {
            if (currentField != null && currentField != field)
            {
                currentField.Value = accountNumber;
                CheckField(currentField);
            }
            currentField = field;
            accountNumber = field.Value ?? string.Empty;
            numberText.Text = field.Caption + ": " + accountNumber;
        }

        private void CheckField(global::MultiForm.Model.MultiFormField field)
        {
            var provider = this.provider as pelranix.ProviderItem;
            var serviceId = provider != null ? provider.Service_Id : string.Empty;
            var validate = onNeedValidation;
            if (validate != null && !string.IsNullOrEmpty(field.Value) &&
                !validate(new global::MultiForm.Model.ValidationEventArgs(serviceId, field.Name, field.Value)))
                infoText.Text = "Неверно заполнено поле " + field.Caption;
            var autoComplete = onNeedAutoComplete;
            if (autoComplete != null && !string.IsNullOrEmpty(field.Value))
            {
                var data = new pelranix.AutoCompleteData { Request = field.Value, ServiceId = serviceId };
                autoComplete(new pelranix.AutoCompleteFieldType { Name = field.Name }, data);
                if (!string.IsNullOrEmpty(data.Response))
                    infoText.Text = data.Response;
            }
            foreach (Button button in fieldsPanel.Children)
                if (button.Tag == field)
                    button.Content = field.Caption + ": " + field.Value;
        }
    }
}
