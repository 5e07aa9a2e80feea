using pelranix.LorraRel;

namespace MultiForm
{
    /// <summary>Строит форму реквизитов из описания получателя</summary>
    public static class MultiFormConverter
    {
        /// <summary>
        /// Форма платежа из кошелька LorraRel: поля получателя, поле "phone" (если оно есть)
        /// заполнено номером кошелька, последним идет обязательное поле суммы "sum", которое
        /// состояние читает из номера платежа.
        /// </summary>
        public static Model.MultiForm ConvertFromLorraRelProvider(Provider provider, string phone)
        {
            var form = new Model.MultiForm { Title = provider.ProviderName };
            if (provider.Fields != null)
            {
                foreach (var field in provider.Fields)
                {
                    form.Fields.Add(new Model.MultiFormField
                    {
                        Name = field.Name,
                        Caption = field.Title,
                        Regex = field.Regex,
                        IsRequired = true,
                        Value = field.Name == "phone" ? phone : null
                    });
                }
            }
            form.Fields.Add(new Model.MultiFormField { Name = "sum", Caption = "Сумма", IsRequired = true });
            return form;
        }
    }
}
