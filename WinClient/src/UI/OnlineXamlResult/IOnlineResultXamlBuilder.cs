using System.Collections.Generic;

namespace Pages.OnlineXamlResult
{
    /// <summary>
    /// Разбор ответа онлайн-проверки провайдера со счетами (Invoice) и показ счетов на странице.
    /// </summary>
    public interface IOnlineResultXamlBuilder
    {
        /// <summary>Ответ не разобран или в нем нет ни одного счета</summary>
        bool ParseError { get; }

        /// <summary>Дополнительные сведения из ответа (название - значение)</summary>
        IDictionary<string, string> AdditionalInfo { get; }

        /// <summary>Выбранные счета в виде строки, которая добавляется к номеру счета после "xml="</summary>
        string TotalAccount { get; }

        /// <summary>Сумма выбранных счетов (к зачислению)</summary>
        decimal TotalSum { get; }

        /// <summary>Показать счета на странице</summary>
        void PrepareOnlineResult();
    }
}
