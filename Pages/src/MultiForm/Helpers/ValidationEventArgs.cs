using System;

namespace MultiForm.Model
{
    /// <summary>Запрос страницы на проверку значения поля мультиформы</summary>
    public class ValidationEventArgs : EventArgs
    {
        public ValidationEventArgs(string serviceId, string fieldName, string value)
        {
            ServiceId = serviceId;
            FieldName = fieldName;
            Value = value;
        }

        public string ServiceId { get; private set; }

        public string FieldName { get; private set; }

        public string Value { get; private set; }
    }
}
