using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;
using MultiFormModel = MultiForm.Model.MultiForm;
using MultiFormField = MultiForm.Model.MultiFormField;
using ValidationEventArgs = MultiForm.Model.ValidationEventArgs;

namespace Pages
{
    /// <summary>
    /// Ввод реквизитов по мультиформе получателя (SollaTroIndividualProvider): поле выбирают
    /// кнопкой, значение набирают клавиатурой; "Вперед" проверяет поля и отдаёт номер платежа
    /// вида "Имя=Значение;"
    /// </summary>
    public partial class MultiFormPage : Page, INavigationPage, IEnterNumberPage, IEnterNumberMultiFormPage, IDisposable
    {
        public MultiFormPage()
        {
            InitializeComponent();
            BackButton.Tag = new SollaTroNavigationButton_Back();
            NextButton.Tag = new SollaTroNavigationButton_Next();
            Keyboard.KeyboardClick += Keyboard_KeyboardClick;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        public event Action onNumberEntered;

        public event Action<AutoCompleteFieldType, AutoCompleteData> onNeedAutoComplete;

        /// <summary>Проверка значения поля (задаёт состояние)</summary>
        public Func<ValidationEventArgs, bool> onNeedValidation { get; set; }

        private MenuItem provider;
        private MultiFormModel model;
        private MultiFormField currentField;
        private string text = string.Empty;

        /// <summary>Номер платежа по полям формы, а без формы - набранный текст</summary>
        public string AccountNumber
        {
            get
            {
                KeepField();
                return model != null ? model.AccountNumber : text;
            }
        }

        public void SetProvider(MenuItem provider)
        {
            this.provider = provider;
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetModel(MultiFormModel model)
        {
            this.model = model;
            currentField = null;
            FieldsPanel.Children.Clear();
            if (model == null)
                return;
            if (!string.IsNullOrEmpty(model.Title))
                TitleText.Text = model.Title;
            foreach (var field in model.Fields.Where(f => !f.IsHidden))
            {
                var button = new Button { Tag = field, FontSize = 24, MinWidth = 500, Margin = new Thickness(4) };
                button.Click += Field_Click;
                FieldsPanel.Children.Add(button);
            }
            ShowFields();
            var first = model.Fields.FirstOrDefault(f => !f.IsHidden);
            if (first != null)
                SelectField(first);
        }

        private void Field_Click(object sender, RoutedEventArgs e)
        {
            SelectField((MultiFormField)((Button)sender).Tag);
        }

        /// <summary>Уходя с поля, значение сохраняют и просят для него автозаполнение</summary>
        private void SelectField(MultiFormField field)
        {
            KeepField();
            AutoComplete(currentField);
            currentField = field;
            text = field.Value ?? string.Empty;
            FieldCaption.Text = field.Caption;
            FieldText.Text = text.Length > 0 ? text : " ";
            ErrorText.Text = string.Empty;
            ShowFields();
        }

        private void KeepField()
        {
            if (currentField != null)
                currentField.Value = text;
        }

        private void AutoComplete(MultiFormField field)
        {
            var handler = onNeedAutoComplete;
            if (field == null || string.IsNullOrEmpty(field.Value) || handler == null)
                return;
            var data = new AutoCompleteData { ServiceId = provider != null ? provider.Service_Id : null, Request = field.Value };
            handler(new AutoCompleteFieldType { Name = field.Name }, data);
            var next = model.Fields.SkipWhile(f => f != field).Skip(1).FirstOrDefault();
            if (!string.IsNullOrEmpty(data.Response) && next != null && string.IsNullOrEmpty(next.Value))
                next.Value = data.Response;
        }

        private void ShowFields()
        {
            foreach (Button button in FieldsPanel.Children)
            {
                var field = (MultiFormField)button.Tag;
                button.Content = field.Caption + ": " + field.Value;
                button.FontWeight = field == currentField ? FontWeights.Bold : FontWeights.Normal;
            }
        }

        private void Keyboard_KeyboardClick(string key)
        {
            if (PageInput.IsEnter(key))
                return;
            text = PageInput.Apply(text, key, 0);
            FieldText.Text = text.Length > 0 ? text : " ";
            KeepField();
            ShowFields();
        }

        private void Erase_Click(object sender, RoutedEventArgs e)
        {
            Keyboard_KeyboardClick("arr");
        }

        private void NavigationButton_Click(object sender, RoutedEventArgs e)
        {
            var button = (NavigationButton)((Button)sender).Tag;
            if (button is SollaTroNavigationButton_Next)
            {
                KeepField();
                if (!Validate())
                    return;
                var entered = onNumberEntered;
                if (entered != null)
                    entered();
            }
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        /// <summary>Обязательные поля заполнены, и каждое заполненное поле принято проверкой</summary>
        private bool Validate()
        {
            if (model == null)
                return text.Length > 0;
            foreach (var field in model.Fields.Where(f => !f.IsHidden))
            {
                if (string.IsNullOrEmpty(field.Value))
                {
                    if (!field.IsRequired)
                        continue;
                    return Refuse(field, "Заполните поле");
                }
                if (!string.IsNullOrEmpty(field.Regex) && !System.Text.RegularExpressions.Regex.IsMatch(field.Value, field.Regex))
                    return Refuse(field, "Неверное значение");
                var validation = onNeedValidation;
                if (validation != null && !validation(new ValidationEventArgs(provider != null ? provider.Service_Id : null, field.Name, field.Value)))
                    return Refuse(field, "Неверное значение");
            }
            return true;
        }

        private bool Refuse(MultiFormField field, string message)
        {
            SelectField(field);
            ErrorText.Text = message + ": " + field.Caption;
            return false;
        }

        public void Dispose()
        {
            Keyboard.KeyboardClick -= Keyboard_KeyboardClick;
        }
    }
}
