using System.Globalization;
using pelranix.LorraRel;

namespace MultiForm.Model
{
    /// <summary>Форма реквизитов для оплаты провайдера кошелька</summary>
    public static class MultiFormConverter
    {
        /// <summary>
        /// Поле на каждое поле провайдера (все обязательны); поле телефона ("phone") заполняется
        /// номером пользователя кошелька.
        /// </summary>
        public static MultiForm ConvertFromLorraRelProvider(Provider provider, string phone)
        {
            long id;
            MultiForm form = new MultiForm
            {
                Title = provider.ProviderName,
                VisualizationID = long.TryParse(provider.ProviderId, NumberStyles.None, CultureInfo.InvariantCulture, out id) ? id : 0
            };
            if (provider.Fields != null)
                foreach (ProviderField field in provider.Fields)
                    form.Fields.Add(new MultiFormField
                    {
                        Name = field.Name,
                        Caption = field.Title,
                        IsRequired = true,
                        Value = string.Equals(field.Name, "phone", System.StringComparison.OrdinalIgnoreCase) ? phone : null
                    });
            return form;
        }
    }
}
