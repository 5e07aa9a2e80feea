using System.Windows;
using System.Windows.Controls;

namespace WinClient.UI.PaymentWindows.MultiForm
{
    /// <summary>
    /// Тип проверки
    /// </summary>
    public enum ValidationType
    {
        /// <summary>
        /// Selects which format check a field applies to its value.
        /// </summary>
        BankAccount,
        Bik,
        Inn,
        AccountFreeReq,
        KPP,
        Date
    }

    /// <summary>
    /// Формат даты
    /// </summary>
    public enum DateFormat : byte
    {
        /// <summary>
        /// Byte-backed; Default is zero, so an unset format falls back to the default.
        /// </summary>
        Default = 0,
        DDMMYYYY = 1,
        YYYYMMDD = 2
    }

    /// <summary>
    /// Поле
    /// </summary>
    public interface IField
    {
        /// <summary>
        /// Обязательно ли к заполнению
        /// </summary>
        bool IsRequired { get; }

        /// <summary>
        /// Заполнено ли корректно
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// Имя
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Значение
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Value formatted for display, which may differ from the raw Value.
        /// </summary>
        string ReadableValue { get; }

        /// <summary>
        /// Лицевой счет - для связи с API
        /// </summary>
        string AccountNumber { get; }

        /// <summary>
        /// То, что подставляется в начале строки
        /// </summary>
        string Header { get; set; }

        /// <summary>
        /// Визуализированное значение (элемент управления, например TextBox)
        /// </summary>
        UIElement ControlField { get; }

        /// <summary>
        /// Вывод ошибки (элемент управления)
        /// </summary>
        TextBlock ErrorField { get; }

        /// <summary>
        /// Заполняет значения
        /// </summary>
        void FillValue(string accountNumber);
    }
}
