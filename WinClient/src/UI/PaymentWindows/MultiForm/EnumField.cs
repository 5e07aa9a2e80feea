/*
 * Additional form field offering a fixed set of choices in a ComboBox. The dictionary keys are
 * shown and the matching values are what Value returns. Both constructors reject a null or empty
 * set. The second one can make the control raise onEnumValueChanged with the field name and
 * selected value on each selection change. The ComboBox is created only when ControlField is read,
 * so IsValid, Value and ReadableValue report invalid or empty before that.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using ClientServer;

using System.Windows.Input;

namespace WinClient.UI.PaymentWindows.MultiForm
{
    public class EnumField : BaseField
    {
        #region Fields
        
        /// <summary>
        /// Holds the control built by the latest ControlField read. IsValid, Value, ReadableValue
        /// and FillValue all read it.
        /// </summary>
        private ComboBox combobox;
        /// <summary>
        /// Set only by the second constructor. It decides whether ControlField wires the
        /// SelectionChanged notification.
        /// </summary>
        private bool notify = false;

        #endregion //Fields

        #region Properties

        public virtual IDictionary<string, string> Values { get; protected set; }

        /// <summary>
        /// Оповещать ли о изменении значения
        /// </summary>
        public bool DoNotify
        {
            get { return notify; }
        }

        #endregion //Properties

        #region Constructor

        /// <summary>
        /// Создание дополнительного поля с заданным перечислением значений
        /// </summary>
        /// <param name="values">Перечисление значений</param>
        /// <param name="name">Имя</param>
        /// <param name="header">Заголовок</param>
        /// <param name="isRequired">Обязательное ли поле</param>
        public EnumField(IDictionary<string, string> values, string name, string header, bool isRequired = true)
        {
            // A field with no choices could never be valid, so construction fails instead.
            if (values == null || values.Count == 0)
            {
                throw new ArgumentException("Неверный параметр"); 
            }

            Values = values;
            Name = name;
            Header = header;
            IsRequired = isRequired;
        }

        /// <summary>
        /// Same as the first constructor, but also stores whether selection changes should raise
        /// onEnumValueChanged.
        /// </summary>
        public EnumField(IDictionary<string, string> values, string name, string header, bool doNotifyEvent, bool isRequired = true)
        {
            if (values == null || values.Count == 0)
            {
                throw new ArgumentException("Неверный параметр");
            }

            Values = values;
            Name = name;
            Header = header;
            IsRequired = isRequired;
            this.notify = doNotifyEvent;
        }

        /// <summary>
        /// Событие, вышающее при изменении значения
        /// </summary>
        public event Action<string, string> onEnumValueChanged;

        #endregion
        /// <summary>
        /// Возвращает элемент управления c выпадающим списком со значениями из заданного списка
        /// </summary>
        public override UIElement ControlField
        {
            get
            {
                // Each read builds a new ComboBox and replaces the stored one, so only the latest
                // control feeds Value and IsValid.
                this.combobox = new ComboBox();
                this.combobox.PreviewKeyDown += field_PreviewKeyDown;
                this.combobox.ItemsSource = this.Values;
                // The items are the dictionary's key-value pairs. Key is displayed and Value is
                // selected, so for {"Label", "code"} the user sees "Label" and Value returns
                // "code".
                this.combobox.DisplayMemberPath = "Key";
                this.combobox.SelectedValuePath = "Value";
                this.combobox.Width = 195;
                // The handler is attached only when notification was requested, and it fires only
                // if someone has subscribed.
                if (notify)
                    this.combobox.SelectionChanged += (obj, args) => { 
                        if(this.onEnumValueChanged != null)
                            this.onEnumValueChanged(this.Name, combobox.SelectedValue.ToString()); 
                    };
                return this.combobox;
            }
        }

        /// <summary>
        /// Возвращает состояние корректности заполнения поля
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // A field whose control was never built, or has no selection, is invalid and sets
                // the message shown to the user.
                if (this.combobox == null || this.combobox.SelectedValue == null)
                {
                    this.ErrorMessage = "Выберите значение из списка";
                    return false;
                }

                this.ErrorMessage = string.Empty;
                return true;
            }
        }

        /// <summary>
        /// Возвращает значение для заполнения поля
        /// </summary>
        public override string Value
        {
            get
            {
                if (this.combobox == null || this.combobox.SelectedValue == null)
                {
                    return string.Empty;
                }

                return this.combobox.SelectedValue.ToString();
            }
        }

        public override string ReadableValue
        {
            get
            {
                if (this.combobox == null || this.combobox.SelectedValue == null)
                {
                    return string.Empty;
                }

                // Returns the displayed key text rather than the stored value.
                return this.combobox.Text;
            }
        }

        /// <summary>
        /// Заполнение поля по умолчанию
        /// </summary>
        /// <param name="accountNumber">Номер счета</param>
        public override void FillValue(string accountNumber)
        {
            // Reads this field's parameter out of an account string by its Name and preselects it.
            // The combobox must already exist, so ControlField has to be read first. An empty
            // parameter leaves the selection unchanged.
            StringParser parser = new StringParser(accountNumber);
            string paramValue = parser.GetParamValue(this.Name);
            if (!string.IsNullOrEmpty(paramValue))
            {
                this.combobox.SelectedValue = paramValue;
            }
        }
    }
}
