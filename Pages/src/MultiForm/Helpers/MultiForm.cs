using System.Collections.Generic;
using System.Text;

namespace MultiForm.Model
{
    /// <summary>Поле формы реквизитов</summary>
    public class MultiFormField
    {
        /// <summary>Имя поля в номере платежа</summary>
        public string Name { get; set; }

        /// <summary>Подпись поля на странице</summary>
        public string Caption { get; set; }

        public string Value { get; set; }

        /// <summary>Регулярное выражение проверки значения (пусто - любое)</summary>
        public string Regex { get; set; }

        public bool IsRequired { get; set; }

        /// <summary>Скрытое поле: на странице не показывается, в номер платежа идет заданное Value</summary>
        public bool IsHidden { get; set; }
    }

    /// <summary>Форма реквизитов получателя (мультиформа), по которой страница собирает номер платежа</summary>
    public class MultiForm
    {
        public MultiForm()
        {
            Fields = new List<MultiFormField>();
        }

        /// <summary>Номер визуализации получателя, к которой относится форма</summary>
        public long VisualizationID { get; set; }

        public string Title { get; set; }

        public List<MultiFormField> Fields { get; private set; }

        /// <summary>Номер платежа: "Имя=Значение;" по каждому заполненному полю</summary>
        public string AccountNumber
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var field in Fields)
                {
                    if (!string.IsNullOrEmpty(field.Value))
                        sb.AppendFormat("{0}={1};", field.Name, field.Value);
                }
                return sb.ToString();
            }
        }
    }
}
