using System.Collections.Generic;
using System.Windows;
using ClientServer;

namespace Integrator
{
    public static partial class MultiFormFactory
    {
        /// <summary>
        /// Map of document type names, shared by every caller of the factory.
        /// </summary>
        private static Dictionary<string, string> m_DocumentTypes;

        /// <summary>
        /// Registry of multi-part forms keyed by numeric id.
        /// </summary>
        private static IDictionary<long, MultiForm.Model.MultiForm> Dictionary { get; set; }

        static MultiFormFactory()
        {
            Dictionary = new Dictionary<long, MultiForm.Model.MultiForm>();
        }

        /// <summary>
        /// Проверяет, есть ли для данной визуализации форма реквизитов
        /// </summary>
        public static bool IsMultiform(long visualizationId)
        {
            return Dictionary.ContainsKey(visualizationId);
        }

        /// <summary>
        /// Форма реквизитов визуализации; null - формы нет
        /// </summary>
        public static MultiForm.Model.MultiForm GetModel(long visualizationId)
        {
            MultiForm.Model.MultiForm model;
            return Dictionary.TryGetValue(visualizationId, out model) ? model : null;
        }

        /// <summary>
        /// Строит форму из полей провайдера сервера и регистрирует ее под VisualID. Маска 1 - текст
        /// до 255 символов, 2 - число до 50 цифр, 3 - список (значения через ';'); поле с другой
        /// маской или пустым списком не добавляется. Уже зарегистрированная визуализация сохраняет
        /// прежнюю форму.
        /// </summary>
        public static void AddCustomProviderMF(CustomProviderMF2 cpmf)
        {
            if (cpmf == null || cpmf.ListField == null || Dictionary.ContainsKey(cpmf.VisualID))
                return;

            MultiForm.Model.MultiForm model = new MultiForm.Model.MultiForm { VisualizationID = cpmf.VisualID, Title = cpmf.Name };
            foreach (CustomProviderMFField field in cpmf.ListField)
            {
                string regex;
                switch (field.FieldMask)
                {
                    case 1:
                        regex = "^.{1,255}$";
                        break;
                    case 2:
                        regex = "^[0-9]{1,50}$";
                        break;
                    case 3:
                        if (string.IsNullOrEmpty(field.FieldEnumValues))
                            continue;
                        List<string> items = new List<string>();
                        foreach (string item in field.FieldEnumValues.Split(';'))
                            items.Add(System.Text.RegularExpressions.Regex.Escape(item));
                        regex = "^(" + string.Join("|", items) + ")$";
                        break;
                    default:
                        continue;
                }
                model.Fields.Add(new MultiForm.Model.MultiFormField
                {
                    Name = field.ParamName,
                    Caption = field.FieldName,
                    Value = field.DefaultValue,
                    Regex = regex,
                    IsRequired = field.isRequired
                });
            }
            Dictionary.Add(cpmf.VisualID, model);
        }

        /// <summary>
        /// Проверка значения поля формы: обязательное поле не пустое, непустое значение подходит под
        /// выражение поля. Поле, которого в форме нет (или нет формы), не проверяется.
        /// </summary>
        public static bool IsValid(MultiForm.Model.MultiForm model, string fieldName, string value)
        {
            if (model == null)
                return true;
            foreach (MultiForm.Model.MultiFormField field in model.Fields)
            {
                if (field.Name != fieldName)
                    continue;
                if (string.IsNullOrEmpty(value))
                    return !field.IsRequired;
                return string.IsNullOrEmpty(field.Regex) || System.Text.RegularExpressions.Regex.IsMatch(value, field.Regex);
            }
            return true;
        }
    }
}
