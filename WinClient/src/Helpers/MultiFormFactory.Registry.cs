/*
 * Keeps form models keyed by visualization id. AddCustomProviderMF turns a custom provider's field
 * list into field objects chosen by FieldMask and registers the resulting MultiFormModel.
 * IsMultiform and GetModel look entries up; GetModel returns null when none exists, which
 * CustomProviderHelper relies on. The dictionary has no locking, so callers share it as is.
 */
using System;
using System.Collections.Generic;
using WinClient.UI.PaymentWindows.MultiForm;
using ClientServer;

namespace WinClient.Helpers
{
    public static partial class MultiFormFactory
    {
        static Dictionary<string, string> m_CountryDictionary;

        //Коллекция смен заголовков для провайдеров данного типа
        private static IDictionary<long, MultiFormModel> Dictionary { get; set; }

        /// <summary>
        /// Creates the empty registry before any lookup or registration.
        /// </summary>
        static MultiFormFactory()
        {
            Dictionary = new Dictionary<long, MultiFormModel>();
        }

        /// <summary>
        /// Проверяет, есть ли для данного провайдера такой тип формы
        /// </summary>
        public static bool IsMultiform(long visualizationId)
        {
            return Dictionary.ContainsKey(visualizationId);
        }
        /// <summary>
        /// Получение модели заголовков, соответствующей этому ProviderId
        /// </summary>
        public static MultiFormModel GetModel(long visualizationId)
        {
            if (!IsMultiform(visualizationId)) return null;
            else return Dictionary[visualizationId];
        }

        public static void AddCustomProviderMF(CustomProviderMF2 cpmf)
        {
            try
            {
                List<IField> listField = new List<IField>();
                foreach (CustomProviderMFField field in cpmf.ListField)
                {
                    // Masks other than 1, 2 and 3 add no field, and neither does mask 3 with an
                    // empty value list, so the model can end up with fewer fields than the source.
                    switch (field.FieldMask)
                    {
                        case 1:
                            TextField text_field = new TextField(field.ParamName, 1, 255, field.FieldName, field.isRequired);
                            listField.Add(text_field);
                            break;
                        case 2:
                            NumberField number_field = new NumberField(field.ParamName, 1, 50, field.FieldName, field.isRequired);
                            listField.Add(number_field);
                            break;
                        case 3:
                            if (String.IsNullOrEmpty(field.FieldEnumValues)) break;
                            // Each item becomes both key and value, e.g. "a;b;c" gives {a:a, b:b,
                            // c:c}; a repeated item such as "a;a" makes Add throw, and the outer
                            // catch then drops the whole provider.
                            var items = field.FieldEnumValues.Split(';');
                            if (items != null)
                            {
                                var values = new Dictionary<string, string>();
                                foreach (var value in items)
                                    values.Add(value, value);
                                    
                                EnumField list_field = new EnumField(values, field.ParamName, field.FieldName, field.isRequired);
                                listField.Add(list_field);
                            }
                            break;
                    }
                }
                MultiFormModel model = new MultiFormModel(listField);
                // Add throws on a visualization id that is already registered, and the catch
                // swallows it, so the first registration for an id is the one kept.
                Dictionary.Add(cpmf.VisualID, model);
            }
            catch { }
        }

        public static Dictionary<string, string> CountryDictionary
        {
            get { return m_CountryDictionary; }
        }
    }
}
