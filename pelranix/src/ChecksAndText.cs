using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ClientServer;

namespace pelranix
{
    /// <summary>Тексты чеков для печати</summary>
    public static class ChecksAndText
    {
        /// <summary>Признак ветки агента Artex: в чеке агент назван платёжным субагентом</summary>
        public static bool IsArtex { get; set; }

        /// <summary>Курс доллара от сервера (для платежей в валюте)</summary>
        public static decimal UsdCourse { get; set; }

        /// <summary>Заголовок предварительного (нефискального) чека перед фискализацией</summary>
        public static string FiscalPreviewText
        {
            get { return "ПРЕДВАРИТЕЛЬНЫЙ ЧЕК" + Environment.NewLine + "Не является фискальным документом" + Environment.NewLine; }
        }

        /// <summary>Основания платежа по свободным реквизитам: название → код в номере счёта</summary>
        public static IEnumerable<KeyValuePair<string, string>> FreeRequisitesBaseReason
        {
            get
            {
                return new[]
                {
                    new KeyValuePair<string, string>("Оплата товаров и услуг", "1"),
                    new KeyValuePair<string, string>("Оплата налогов и сборов", "2"),
                    new KeyValuePair<string, string>("Перевод средств", "3"),
                    new KeyValuePair<string, string>("Погашение кредита", "4"),
                    new KeyValuePair<string, string>("Прочее", "5")
                };
            }
        }

        /// <summary>
        /// Чек платежа. customText (текст кастомного провайдера) заменяет строку номера счёта;
        /// ksFactoryNumber и ndsAccount печатаются, если заданы (не "Default"); printEmptyLine -
        /// пустые строки в конце. theme и groupId на текст не влияют.
        /// </summary>
        public static string GetCheckText(string transaction, string receipt, DateTime date, decimal amountFrom, decimal amountTo, string account,
            string terminalId, string provider, string performer, string performerInn, string ownerPhone, string address, string addText,
            bool shortCheck, bool longCheck, Country country, int printEmptyLine, int? theme, int groupId, string supportPhone = "",
            string customText = null, string ksFactoryNumber = "Default", string ndsAccount = "Default", bool legalSupport = false,
            string addressLS = "", bool printCheck = false)
        {
            StringBuilder sb = new StringBuilder();
            PaymentLines(sb, transaction, receipt, date.ToString("dd.MM.yyyy HH:mm:ss"), amountFrom, amountTo, account, terminalId, provider,
                performer, performerInn, ownerPhone, address, addText, shortCheck, longCheck, country, supportPhone, customText,
                ksFactoryNumber, ndsAccount, legalSupport, addressLS, printCheck);
            return End(sb, printEmptyLine);
        }

        /// <summary>Чек платежа для шаблона фискального регистратора: дата без секунд</summary>
        public static string GetCheckText_TemplateDate(string transaction, string receipt, DateTime date, decimal amountFrom, decimal amountTo, string account,
            string terminalId, string provider, string performer, string performerInn, string ownerPhone, string address, string addText,
            bool shortCheck, bool longCheck, Country country, int printEmptyLine, int? theme, int groupId, string supportPhone = "",
            string customText = null, string ksFactoryNumber = "Default", string ndsAccount = "Default", bool legalSupport = false,
            string addressLS = "", bool printCheck = false)
        {
            StringBuilder sb = new StringBuilder();
            PaymentLines(sb, transaction, receipt, date.ToString("dd.MM.yyyy HH:mm"), amountFrom, amountTo, account, terminalId, provider,
                performer, performerInn, ownerPhone, address, addText, shortCheck, longCheck, country, supportPhone, customText,
                ksFactoryNumber, ndsAccount, legalSupport, addressLS, printCheck);
            return End(sb, printEmptyLine);
        }

        /// <summary>
        /// Текст платежа для терминала с фискальным накопителем: суммы, дату и номер чека печатает
        /// сам регистратор, в тексте - сведения о платёжном агенте, поставщике и платеже.
        /// </summary>
        public static string GetCheckText_ForTerminalFA(string transaction, string receipt, DateTime date, decimal amountFrom, decimal amountTo, string account,
            string terminalId, string provider, string performer, string performerInn, string ownerPhone, string address, string addText,
            bool shortCheck, bool longCheck, Country country, int printEmptyLine, int? theme, int groupId, string supportPhone = "",
            string customText = null, string ksFactoryNumber = "Default", string ndsAccount = "Default", bool legalSupport = false,
            string addressLS = "", bool printCheck = false)
        {
            StringBuilder sb = new StringBuilder();
            Lines(sb, IsArtex ? "ПЛАТЕЖНЫЙ СУБАГЕНТ" : "ПЛАТЕЖНЫЙ АГЕНТ", performer, Labelled("ИНН: ", performerInn), address,
                Labelled("Тел.: ", ownerPhone), "Терминал: " + terminalId, "Транзакция № " + transaction, "Поставщик: " + provider,
                string.IsNullOrEmpty(customText) ? new AccountNumberFormater(amountTo).GetAccountNumberLabel(account) : customText,
                Labelled("Вознаграждение агента: ", Money(amountFrom - amountTo, country)));
            Extras(sb, addText, longCheck, supportPhone, ksFactoryNumber, ndsAccount, legalSupport, addressLS);
            return End(sb, printEmptyLine);
        }

        static void PaymentLines(StringBuilder sb, string transaction, string receipt, string date, decimal amountFrom, decimal amountTo,
            string account, string terminalId, string provider, string performer, string performerInn, string ownerPhone, string address,
            string addText, bool shortCheck, bool longCheck, Country country, string supportPhone, string customText, string ksFactoryNumber,
            string ndsAccount, bool legalSupport, string addressLS, bool printCheck)
        {
            Lines(sb, printCheck ? "КАССОВЫЙ ЧЕК" : "КВИТАНЦИЯ");
            if (!shortCheck)
                Lines(sb, IsArtex ? "Платежный субагент:" : null, performer, Labelled("ИНН: ", performerInn), address, Labelled("Тел.: ", ownerPhone));
            Lines(sb, "Терминал: " + terminalId, "Чек № " + receipt, "Транзакция № " + transaction, date, "Услуга: " + provider,
                string.IsNullOrEmpty(customText) ? new AccountNumberFormater(amountTo).GetAccountNumberLabel(account) : customText,
                "Принято: " + Money(amountFrom, country), "Зачислено: " + Money(amountTo, country), "Комиссия: " + Money(amountFrom - amountTo, country));
            Extras(sb, addText, longCheck, supportPhone, ksFactoryNumber, ndsAccount, legalSupport, addressLS);
        }

        static void Extras(StringBuilder sb, string addText, bool longCheck, string supportPhone, string ksFactoryNumber, string ndsAccount,
            bool legalSupport, string addressLS)
        {
            if (longCheck) Lines(sb, addText);
            Lines(sb, Labelled("ЗН КС: ", Given(ksFactoryNumber)), Labelled("Счет НДС: ", Given(ndsAccount)),
                legalSupport ? Labelled("Юридическая поддержка: ", addressLS) : null, Labelled("Телефон поддержки: ", supportPhone));
        }

        static string Given(string value)
        {
            return value == "Default" ? null : value;
        }

        static string Labelled(string label, string value)
        {
            return string.IsNullOrEmpty(value) ? null : label + value;
        }

        /// <summary>Сумма в валюте страны</summary>
        static string Money(decimal amount, Country country)
        {
            string currency;
            switch (country)
            {
                case Country.KZ: currency = "тенге"; break;
                case Country.TM: currency = "манат"; break;
                case Country.Belarus: currency = "бел. руб."; break;
                case Country.Ukraine: currency = "грн."; break;
                case Country.DE: currency = "EUR"; break;
                default: currency = "руб."; break;
            }
            return amount.ToString("0.00", CultureInfo.InvariantCulture) + " " + currency;
        }

        /// <summary>Сдача, зачисленная на телефон</summary>
        public static string GetChangeText(string number, decimal changeFrom, decimal changeTo, decimal commission, string provider)
        {
            StringBuilder sb = new StringBuilder();
            Lines(sb, "СДАЧА", "Услуга: " + provider, "Номер: " + number, "Сдача: " + Money(changeFrom, Country.RU),
                "Комиссия: " + Money(commission, Country.RU), "Зачислено: " + Money(changeTo, Country.RU));
            return sb.ToString();
        }

        /// <summary>Чек платежа неизвестному провайдеру (услуга не определена, деньги на счёте терминала)</summary>
        public static string GetUnknownText(long receipt, long transaction, long terminalId, DateTime date, string account, decimal amountFrom, decimal amountTo)
        {
            StringBuilder sb = new StringBuilder();
            Lines(sb, "ПЛАТЕЖ НЕ ОПРЕДЕЛЕН", "Терминал: " + terminalId, "Чек № " + receipt, "Транзакция № " + transaction,
                date.ToString("dd.MM.yyyy HH:mm:ss"), "Номер: " + account, "Принято: " + Money(amountFrom, Country.RU),
                "К зачислению: " + Money(amountTo, Country.RU), "Сохраните чек до зачисления платежа");
            return sb.ToString();
        }

        /// <summary>Чек пополнения карты QIWI</summary>
        public static string GetQWPCardText(long receipt, long transaction, long terminalId, DateTime date, string account, decimal amountFrom, decimal amountTo)
        {
            StringBuilder sb = new StringBuilder();
            Lines(sb, "ПОПОЛНЕНИЕ КАРТЫ QIWI", "Терминал: " + terminalId, "Чек № " + receipt, "Транзакция № " + transaction,
                date.ToString("dd.MM.yyyy HH:mm:ss"), "Карта: " + account, "Принято: " + Money(amountFrom, Country.RU),
                "Зачислено: " + Money(amountTo, Country.RU));
            return sb.ToString();
        }

        /// <summary>Уведомление о плате за пользование терминалом (платежи до 200)</summary>
        public static string GetPaymentForTerminalText()
        {
            return "ПЛАТА ЗА ПОЛЬЗОВАНИЕ ТЕРМИНАЛОМ" + Environment.NewLine +
                "С платежа взимается плата за пользование терминалом" + Environment.NewLine;
        }

        /// <summary>Подписи чека TM на языке интерфейса: туркменский, английский, иначе русский</summary>
        static string[] TMLabels(Country language)
        {
            switch (language)
            {
                case Country.TM: return new[] { "Çek №", "Terminal", "Hyzmat", "Hasap", "Tölenen", "Geçirilen", "Goldaw" };
                case Country.EN: return new[] { "Receipt No", "Terminal", "Service", "Account", "Paid", "Credited", "Support" };
                default: return new[] { "Чек №", "Терминал", "Услуга", "Номер", "Принято", "Зачислено", "Поддержка" };
            }
        }

        /// <summary>Чек TM по частям для принтера TM: заголовок - агент, подвал - доп. текст и телефон поддержки</summary>
        public static TM_PaymentDetails GetTMCheckDetails(Country language, string performer, string performerInn, string phone, string address,
            long receipt, long terminalId, string account, decimal amountFrom, decimal amountTo, string addText, string supportPhone, string serviceName)
        {
            string[] l = TMLabels(language);
            TM_PaymentDetails details = new TM_PaymentDetails
            {
                Header1 = performer,
                Header2 = string.Join(" ", new[] { address, Labelled("INN ", performerInn), phone }.Where(x => !string.IsNullOrEmpty(x))),
                Footer = string.Join(Environment.NewLine, new[] { addText, Labelled(l[6] + ": ", supportPhone) }.Where(x => !string.IsNullOrEmpty(x)))
            };
            details.Details[l[0]] = receipt.ToString(CultureInfo.InvariantCulture);
            details.Details[l[1]] = terminalId.ToString(CultureInfo.InvariantCulture);
            details.Details[l[2]] = serviceName;
            details.Details[l[3]] = account;
            details.Details[l[4]] = amountFrom.ToString("0.00", CultureInfo.InvariantCulture) + " TMT";
            details.Details[l[5]] = amountTo.ToString("0.00", CultureInfo.InvariantCulture) + " TMT";
            return details;
        }

        /// <summary>Чек TM одним текстом</summary>
        public static string GetTMCheck(Country language, string performer, string performerInn, string phone, string address,
            long receipt, long terminalId, string account, decimal amountFrom, decimal amountTo, string addText, string supportPhone, string serviceName)
        {
            TM_PaymentDetails d = GetTMCheckDetails(language, performer, performerInn, phone, address, receipt, terminalId, account,
                amountFrom, amountTo, addText, supportPhone, serviceName);
            StringBuilder sb = new StringBuilder();
            Lines(sb, d.Header1, d.Header2);
            foreach (KeyValuePair<string, string> line in d.Details) Lines(sb, line.Key + ": " + line.Value);
            Lines(sb, d.Footer);
            return sb.ToString();
        }

        /// <summary>Чек TM для платежа МТС</summary>
        public static string GetTMMTSCheck(Country language, string performer, string performerInn, string phone, string address,
            long receipt, long terminalId, string account, decimal amountFrom, decimal amountTo, string addText, string supportPhone)
        {
            return GetTMCheck(language, performer, performerInn, phone, address, receipt, terminalId, account, amountFrom, amountTo, addText, supportPhone, "МТС");
        }

        /// <summary>Чек купюрной инкассации (восемь позиций номиналов)</summary>
        public static string GetIncassCheckText(uint n1, uint n2, uint n3, uint n4, uint n5, uint n6, uint n7, uint n8,
            string performer, string address, Country country, int printEmptyLine, string addCheckText, long bankIncassation)
        {
            StringBuilder sb = Head("ИНКАССАЦИЯ" + (bankIncassation > 0 ? " № " + bankIncassation : ""), DateTime.Now, performer, address);
            Counts(sb, n1, n2, n3, n4, n5, n6, n7, n8);
            Lines(sb, addCheckText);
            return End(sb, printEmptyLine);
        }

        /// <summary>Чек монетной инкассации</summary>
        public static string GetIncassCoinCheckText(uint n1, uint n2, uint n3, uint n4, string performer, string address, Country country,
            int printEmptyLine, string addCheckText)
        {
            StringBuilder sb = Head("ИНКАССАЦИЯ МОНЕТ", DateTime.Now, performer, address);
            Counts(sb, n1, n2, n3, n4);
            Lines(sb, addCheckText);
            return End(sb, printEmptyLine);
        }

        /// <summary>Дубликат чека монетной инкассации</summary>
        public static string GetIncassCoinDuplicateCheckText(long n1, long n2, long n3, long n4, DateTime date, string performer,
            string address, Country country, int printEmptyLine)
        {
            StringBuilder sb = Head("ДУБЛИКАТ. ИНКАССАЦИЯ МОНЕТ", date, performer, address);
            Counts(sb, n1, n2, n3, n4);
            return End(sb, printEmptyLine);
        }

        /// <summary>Дубликат чека купюрной инкассации (девять позиций номиналов)</summary>
        public static string GetIncassDuplicateCheckText(long n1, long n2, long n3, long n4, long n5, long n6, long n7, long n8, long n9,
            DateTime date, string performer, string address, Country country, int printEmptyLine)
        {
            StringBuilder sb = Head("ДУБЛИКАТ. ИНКАССАЦИЯ", date, performer, address);
            Counts(sb, n1, n2, n3, n4, n5, n6, n7, n8, n9);
            return End(sb, printEmptyLine);
        }

        static StringBuilder Head(string title, DateTime date, string performer, string address)
        {
            StringBuilder sb = new StringBuilder();
            Lines(sb, title, performer, address, "Терминал: " + (PersonData.Data != null ? PersonData.Data.Terminal_id.ToString() : ""),
                date.ToString("dd.MM.yyyy HH:mm:ss"));
            return sb;
        }

        static void Counts(StringBuilder sb, params long[] counts)
        {
            long total = 0;
            for (int i = 0; i < counts.Length; i++)
            {
                sb.AppendLine(string.Format("Номинал {0}: {1} шт.", i + 1, counts[i]));
                total += counts[i];
            }
            sb.AppendLine("Всего: " + total + " шт.");
        }

        static void Lines(StringBuilder sb, params string[] lines)
        {
            foreach (string line in lines)
                if (!string.IsNullOrEmpty(line)) sb.AppendLine(line);
        }

        static string End(StringBuilder sb, int emptyLines)
        {
            for (int i = 0; i < emptyLines; i++) sb.AppendLine();
            return sb.ToString();
        }
    }
}
