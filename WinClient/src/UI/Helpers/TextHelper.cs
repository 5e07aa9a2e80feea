/*
 * Turns the raw account string stored for a payment into labelled fields for display. It produces
 * them either as a label-to-value dictionary or as one multi-line text. Both public methods test
 * the input against the same ordered chain: first a custom-provider check on the service ID, then
 * a ten-character string starting with '9' read as a phone number, then key=value formats
 * recognised by plain substring tests and read through StringParser. Custom providers take their
 * fields from CustomProviderHelper, using the provider record fetched by service ID from the data
 * layer singleton. Everything is static and nothing is kept between calls. Exceptions are caught,
 * written to the exception log and turned into a neutral result. A format changed in one method
 * has a counterpart in the other that has to change with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientServer;

using WinClient.Helpers;

using pelranix;


namespace WinClient.UI.Helpers
{
	/// <summary>
	/// Has only static methods and no fields, so each call depends only on its arguments and the
	/// lookups it makes.
	/// </summary>
	public class TextHelper
	{
        /// <summary>
        /// Returns true with labelled pairs for the first format the account string matches, or
        /// false with an empty dictionary. Branch order matters: several formats share keys such as
        /// phonenumber=, inn= and typeaccount=, so the earlier, more specific test must win. Any
        /// exception inside, including from a repeated key, is logged and ends in the same false
        /// result.
        /// </summary>
        public static bool TryParseAccountNumber(string serviceID, string accountNumber, out Dictionary<string, string> dictionary)
        {
            // The try block also covers a null account string outside the custom-provider path.
            // Reading its Length throws, the catch logs it, and the caller gets false with an
            // empty dictionary.
            try
            {
                // The custom-provider check runs before any pattern test, so a custom provider's
                // string is never read as a phone number or a key=value format.
                if (CustomProviderHelper.IsCustomProvider(serviceID))
                {
                    // The dictionary is assigned before the count check because an out parameter
                    // must be set on every return path, including the early false below.
                    dictionary = new Dictionary<string, string>();

                    // The provider record is looked up on every call and handed, together with the
                    // raw string, to GetCustomProviderFields, which produces the name/value
                    // fields.
                    ProviderItem provider = UIDataLayerManagerFactory.GetInstance().GetProviderByServiceId(serviceID);

                    List<ProviderField> list = CustomProviderHelper.GetCustomProviderFields(provider, accountNumber);

                    // A custom provider that yields no fields is reported as not parsed.
                    if (list.Count == 0)
                    {
                        // Unlike the exception path, nothing is logged here. The caller still sees
                        // the same empty dictionary and false.
                        return false;
                    }

                    // The field names from the list are used directly as labels, one row per
                    // field.
                    foreach (ProviderField field in list)
                    {
                        // Dictionary.Add throws on a repeated field name. The catch below then
                        // turns the whole result into false with an empty dictionary, not a
                        // partial one.
                        dictionary.Add(field.Name, field.Value);
                    }

                    // A single field is enough for true here. FormatAccountNumber, by contrast,
                    // falls back to the raw string when there is only one field.
                    return true;
                }
                else if (accountNumber.Length == 10 && accountNumber[0] == '9')
                {
                    // Splits the string into groups of 3, 3, 2 and 2. For example, "9161234567"
                    // becomes "(916)123-45-67".
                    string phoneNumber = "(" + accountNumber.Substring(0, 3) + ")" + accountNumber.Substring(3, 3) + "-" +
                                          accountNumber.Substring(6, 2) + "-" + accountNumber.Substring(8, 2);

                    // Only the length and the first character are tested, so any ten-character
                    // string starting with '9' takes this branch and never reaches the key=value
                    // tests below.
                    dictionary = new Dictionary<string,string>() { { "Номер телефона", phoneNumber } };

                    return true;
                }
                else
                {
                    // One parser serves every key=value branch below. Each branch picks its format
                    // only by substring tests on the raw string, never by parsed values.
                    StringParser parser = new StringParser(accountNumber);

                    // Перевод за границу
                    if (accountNumber.Contains("BIK=") && accountNumber.Contains("account="))
                    {
                        // This is the first key=value test. A string carrying BIK= and account= is
                        // read here even if it also has keys of a later format, such as
                        // phonenumber= or inn=.
                        dictionary = new Dictionary<string, string>();
                            // string.Contains is an ordinal, case-sensitive search, so a
                            // lower-case "bik=" would not have selected this branch.
                            dictionary.Add("БИК", parser.GetParamValue("BIK"));
                            dictionary.Add("Счет", parser.GetParamValue("account"));
                            string number = parser.GetParamValue("number");
                            // The contract number is left out only when it equals "1". An empty or
                            // missing number is still added.
                            if(number != "1")
                                dictionary.Add("Номер договора", number);
                            // The name and phone rows are added whether or not their keys are
                            // present. The receiver name, INN and payment reason rows below are
                            // added only when non-empty.
                            dictionary.Add("Фамилия", parser.GetParamValue("surname"));
                            dictionary.Add("Имя", parser.GetParamValue("firstname"));
                            dictionary.Add("Отчество", parser.GetParamValue("secondname"));
                            dictionary.Add("Телефон", parser.GetParamValue("phonenumber"));
                            string receiverName = parser.GetParamValue("receiverName");
                            if (string.IsNullOrEmpty(receiverName) == false)
                                dictionary.Add("Наименование получателя", receiverName);
                            string inn = parser.GetParamValue("inn");
                            if (string.IsNullOrEmpty(inn) == false)
                                dictionary.Add("ИНН получателя", inn);
                            string reason = parser.GetParamValue("reason");
                            if (string.IsNullOrEmpty(reason) == false)
                                dictionary.Add("Назначение платежа", reason);

                        // Returning here skips every later test, so a string only ever gets the
                        // labels of one format.
                        return true;
                    }
                    // Денежный перевод
                    else if (accountNumber.Contains("surNameSender=") && accountNumber.Contains("surNameReciever="))
                    {
                        // Matches only when both surname keys are present. The key text
                        // surNameReciever is shared by the test and the lookups, so both must keep
                        // the same spelling.
                        dictionary = new Dictionary<string, string>();
                            // The name parts are joined with single spaces. A missing part leaves
                            // a double or trailing space rather than dropping the separator.
                            dictionary.Add("ФИО отправителя", parser.GetParamValue("surNameSender") + " " +
                                                              parser.GetParamValue("nameSender") + " " +
                                                              parser.GetParamValue("middleNameSender"));
                            dictionary.Add("ФИО получателя", parser.GetParamValue("surNameReciever") + " " +
                                                             parser.GetParamValue("nameReciever") + " " +
                                                             parser.GetParamValue("middleNameReciever"));
                            // The country and phone rows are added without an emptiness check,
                            // unlike the optional rows of the first branch.
                            dictionary.Add("Страна получателя", parser.GetParamValue("countryName"));
                            dictionary.Add("Телефон отправителя", parser.GetParamValue("phonenumber"));

                        return true;
                    }
                    // Бронирование туров
                    else if (accountNumber.Contains("tour=1"))
                    {
                        // Contains("tour=1") is a substring test, so "tour=12" or a key ending in
                        // tour, such as "xtour=1", also selects this branch.
                        string service = parser.GetParamValue("trnService");
                        string sum = parser.GetParamValue("sum");
                        string receiptNum = parser.GetParamValue("tReceiptNumber");
                        string prefix = parser.GetParamValue("tPrefix");
                        // The prefix is glued in front of the booking number. Null is replaced so
                        // the concatenation does not depend on how null behaves there.
                        if (prefix == null) prefix = string.Empty;
                        // "summa" is used only when "sum" is missing or empty.
                        if (string.IsNullOrEmpty(sum)) sum = parser.GetParamValue("summa");
                        // Kopecks are read separately and affect only the Сумма row at the end.
                        string cop = parser.GetParamValue("sumcop");
                        string address = parser.GetParamValue("addressSender");
                        string pasport = parser.GetParamValue("passportSender");

                        // The passport, receipt number and address rows are skipped when empty
                        // rather than added with an empty value.
                        dictionary = new Dictionary<string, string>();
                            dictionary.Add("ФИО отправителя", parser.GetParamValue("surnameSender") + " " +
                                                              parser.GetParamValue("firstnameSender") + " " +
                                                              parser.GetParamValue("patronymicSender"));
                            if(string.IsNullOrEmpty(pasport) == false)
                                dictionary.Add("Паспорт", pasport);
                            // Only the trnService codes 32 to 35 get a name. An empty code shows
                            // "?" and any other code shows "-".
                            dictionary.Add("Оплата за", string.IsNullOrEmpty(service) ? "?" :
                                                        service == "32" ? "Турпакет" :
                                                        service == "33" ? "Гостиница" :
                                                        service == "34" ? "Авиабилеты" :
                                                        service == "35" ? "ЖД билеты" : "-");
                            // For example, tPrefix "AB" and tAccountNumber "123" give "AB123".
                            // With no tPrefix, the row is just the booking number.
                            dictionary.Add("Номер брони", prefix + parser.GetParamValue("tAccountNumber"));
                            if (string.IsNullOrEmpty(receiptNum) == false)
                                dictionary.Add("Номер квитанции", receiptNum);
                            dictionary.Add("Телефон", parser.GetParamValue("phoneSender"));
                            if (string.IsNullOrEmpty(address) == false)
                                dictionary.Add("Адрес", address);
                            // Rubles and kopecks are joined with a dot only when kopecks are
                            // present. For example, sum "1500" and sumcop "50" give "1500.50", and
                            // a missing sum gives "?".
                            dictionary.Add("Сумма", (string.IsNullOrEmpty(sum) ? "?" : sum) + (string.IsNullOrEmpty(cop) ? string.Empty : "." + cop));

                        return true;
                    }
                    // Бытовой газ
                    else if (accountNumber.Contains("phonenumber=") && accountNumber.Contains("counter=") && accountNumber.Contains("typeaccount="))
                    {
                        // A string with counter_prev= and counter_now= but no counter= fails this
                        // test, because neither of those contains "counter=". It then goes on to
                        // the Mosvodokanal test.
                        string typeAccount = parser.GetParamValue("typeaccount");
                        string paymentType = string.Empty;
                        // Codes other than 1, 2 or 3 leave the payment type empty, but the row is
                        // still added.
                        if (typeAccount == "1")
                            paymentType = "Оплата за газ";
                        else if (typeAccount == "2")
                            paymentType = "Оплата за техобслуживание";
                        else if (typeAccount == "3")
                            paymentType = "Прочее";

                        dictionary = new Dictionary<string, string>();
                            // The personal account row is read from the phonenumber key, not from
                            // a key of its own.
                            dictionary.Add("Лицевой номер", parser.GetParamValue("phonenumber"));
                            dictionary.Add("Тип платежа", paymentType);
                            dictionary.Add("Показания счетчика", parser.GetParamValue("counter"));

                        return true;
                    }
                    // Мосводоканал
                    else if (accountNumber.Contains("abonnumber=") && accountNumber.Contains("typeaccount=") &&
                             accountNumber.Contains("counter_prev=") && accountNumber.Contains("counter_now="))
                    {
                        // typeaccount= is required for the match, but this branch never reads or
                        // shows its value.
                        dictionary = new Dictionary<string, string>();
                            dictionary.Add("Номер абонента", parser.GetParamValue("abonnumber"));
                            dictionary.Add("Предыдущее показание счетчика", parser.GetParamValue("counter_prev"));
                            dictionary.Add("Текущее показание счетчика", parser.GetParamValue("counter_now"));

                        return true;
                    }
                    else if (accountNumber.Contains("acc=") && accountNumber.Contains("count="))
                    {
                        // The acc value is shown as the personal account number and count as the
                        // meter reading. Both rows are added even when empty.
                        dictionary = new Dictionary<string, string>();
                            dictionary.Add("Номер лицевого счета", parser.GetParamValue("acc"));
                            dictionary.Add("Показания счетчика", parser.GetParamValue("count"));

                        return true;
                    }
                    // Оплата штрафов ГИБДД прочие
                    else if (accountNumber.Contains("docnum=") && accountNumber.Contains("date=") &&
                             accountNumber.Contains("numbervu=") && accountNumber.Contains("inn=") &&
                             accountNumber.Contains("okato="))
                    {
                        // This test comes before the other traffic-fine branch, which also needs
                        // numbervu=. A string with all five keys here, plus fixedSumm=, is shown
                        // with these rows.
                        dictionary = new Dictionary<string, string>();
                            dictionary.Add("Номер постановления", parser.GetParamValue("docnum"));
                            dictionary.Add("Дата постановления", parser.GetParamValue("date"));
                            dictionary.Add("Номер водит. удостоверения", parser.GetParamValue("numbervu"));
                            dictionary.Add("ИНН получателя платежа", parser.GetParamValue("inn"));
                            dictionary.Add("ОКАТО получателя платежа", parser.GetParamValue("okato"));

                        return true;
                    }
                    // Оплата штрафов ГИБДД
                    else if (accountNumber.Contains("fixedSumm=") && accountNumber.Contains("numbervu="))
                    {
                        // Reached only when the five-key test above failed. A string here has
                        // fixedSumm= and numbervu= but lacks at least one of docnum=, date=, inn=
                        // or okato=.
                        dictionary = new Dictionary<string, string>();
                            // Any doctype other than "1", including a missing one, is shown as a
                            // protocol.
                            dictionary.Add("Документ", parser.GetParamValue("doctype") == "1" ? "Постановление" : "Протокол");
                            // fixedSumm is needed for the match but is not shown.
                            dictionary.Add("Номер документа", parser.GetParamValue("docnum"));
                            dictionary.Add("Номер В/У", parser.GetParamValue("numbervu"));
                            dictionary.Add("Фамилия", parser.GetParamValue("surname"));
                            dictionary.Add("Имя", parser.GetParamValue("firstname"));
                            dictionary.Add("Отчество", parser.GetParamValue("secondname"));

                        return true;
                    }
                    // Оплата парковки
                    else if (accountNumber.Contains("car=") && accountNumber.Contains("surname=") &&
                             accountNumber.Contains("firstname=") && accountNumber.Contains("secondname=") &&
                             accountNumber.Contains("phonenumber="))
                    {
                        // The surname, first-name, second-name and phone keys also belong to
                        // formats tested earlier. Those earlier branches win whenever their own
                        // distinguishing keys are present.
                        dictionary = new Dictionary<string, string>();
                            dictionary.Add("Номер машины", parser.GetParamValue("car"));
                            dictionary.Add("Фамилия", parser.GetParamValue("surname"));
                            dictionary.Add("Имя", parser.GetParamValue("firstname"));
                            dictionary.Add("Отчество", parser.GetParamValue("secondname"));
                            dictionary.Add("Телефон", parser.GetParamValue("phonenumber"));

                        return true;
                    }
                    // Перевод по физлицу
                    else if (accountNumber.Contains("R1=") && accountNumber.Contains("S1=") &&
                             accountNumber.Contains("F1=") && accountNumber.Contains("S2=") &&
                             accountNumber.Contains("N1=") && accountNumber.Contains("phonenumber=") && 
                             accountNumber.Contains("sum="))
                    {
                        // All seven keys must occur for a match, and each is shown. The sum row is
                        // plain text, without the kopeck joining of the tour branch.
                        dictionary = new Dictionary<string, string>();
                            dictionary.Add("Назначение платежа", parser.GetParamValue("R1"));
                            dictionary.Add("Фамилия", parser.GetParamValue("S1"));
                            dictionary.Add("Имя", parser.GetParamValue("F1"));
                            dictionary.Add("Отчество", parser.GetParamValue("S2"));
                            dictionary.Add("Номер л.с./Квитанции/Договора", parser.GetParamValue("N1"));
                            dictionary.Add("Телефон", parser.GetParamValue("phonenumber"));
                            dictionary.Add("Сумма", parser.GetParamValue("sum"));

                        return true;
                    }
                    // Перевод по реквизитам
                    else if(accountNumber.Contains("#"))
                    {
                        // This is the last and loosest test: any string that reached this point
                        // and contains '#' anywhere lands here. Values come from phonenumber and
                        // the keys #0 to #9, #A and #B.
                        dictionary = new Dictionary<string, string>();
                            dictionary.Add("Контактный телефон",                parser.GetParamValue("phonenumber")); 
                            dictionary.Add("Бик получателя",                    parser.GetParamValue("#0")); 
                            dictionary.Add("Расчетный счет получателя",         parser.GetParamValue("#1")); 
                            dictionary.Add("КПП получателя",                    parser.GetParamValue("#2")); 
                            dictionary.Add("ИНН получателя",                    parser.GetParamValue("#3")); 
                            dictionary.Add("Наименование получателя платежа",   parser.GetParamValue("#4")); 
                            dictionary.Add("Фамилия плательщика",               parser.GetParamValue("#5")); 
                            dictionary.Add("Имя плательщика",                   parser.GetParamValue("#6")); 
                            dictionary.Add("Отчество плательщика",              parser.GetParamValue("#7")); 
                            dictionary.Add("Адрес отправителя",                 parser.GetParamValue("#8")); 
                            dictionary.Add("ИНН плательщика",                   parser.GetParamValue("#9")); 
                            string reason = parser.GetParamValue("#A");
                            // Reverse lookup by value. If no entry matches, FirstOrDefault returns
                            // a default pair, so the Key is null and the row holds null.
                            KeyValuePair<string, string> keyValue = ChecksAndText.FreeRequisitesBaseReason.FirstOrDefault(kv => kv.Value == reason);
                            dictionary.Add("Назначение платежа", keyValue.Key);
                            dictionary.Add("Назначение платежа. Детализация",   parser.GetParamValue("#B"));

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged. Execution then falls through to the empty-dictionary
                // false result, and the exception is not rethrown.
                Logs.AddToExceptionLog("TextHelper.TryParseAccountNumber()", ex);
            }
            // Reached both after an exception and when no format matched, so the out value is
            // always a fresh, non-null dictionary.
            dictionary = new Dictionary<string, string>();
            return false;
        }

        /// <summary>
        /// Multi-line counterpart of TryParseAccountNumber, using the same branch order and labels.
        /// If no format matches, or anything throws, the raw account string is returned unchanged,
        /// so callers always get something to show.
        /// </summary>
        public static string FormatAccountNumber(string serviceID, string accountNumber)
        {
            // A null account string on the non-custom path throws at Length. The catch logs it,
            // and the final return hands back that same null.
            try
            {
                // The branch order matches TryParseAccountNumber, so both methods classify a given
                // string the same way.
                if (CustomProviderHelper.IsCustomProvider(serviceID))
                {
                    // The provider is fetched again here, because nothing is cached between the
                    // two methods.
                    ProviderItem provider = UIDataLayerManagerFactory.GetInstance().GetProviderByServiceId(serviceID);

                    List<ProviderField> list = CustomProviderHelper.GetCustomProviderFields(provider, accountNumber);

                    // With zero or one field, the labelled form adds nothing, so the raw account
                    // string is shown instead.
                    if (list.Count == 0 || list.Count == 1)
                    {
                        // For example, a custom provider whose string yields one field shows the
                        // raw string here, while TryParseAccountNumber returns that one field with
                        // true.
                        return accountNumber;
                    }

                    string result = string.Empty;

                    // Each field becomes one "Name: Value" line, so two fields give two lines.
                    foreach (ProviderField field in list)
                    {
                        // Each field ends with a newline. The Trim on return removes the final
                        // one.
                        result += field.Name + ": " + field.Value + Environment.NewLine;
                    }

                    // Trim also strips spaces at the very start of the first name and the very end
                    // of the last value, not just the final newline.
                    return result.Trim();
                }
                else if (accountNumber.Length == 10 && accountNumber[0] == '9')
                {
                    // Same 3-3-2-2 grouping as the dictionary form, returned without a label. For
                    // example, "9161234567" gives "(916)123-45-67".
                    return "(" + accountNumber.Substring(0, 3) + ")" + accountNumber.Substring(3, 3) + "-" +
                             accountNumber.Substring(6, 2) + "-" + accountNumber.Substring(8, 2);
                }
                else
                {
                    // Перевод за границу
                    if (accountNumber.Contains("BIK=") && accountNumber.Contains("account="))
                    {
                        // Here the parser is built inside each branch after the match, so an
                        // unmatched string never creates one.
                        StringParser parser = new StringParser(accountNumber);

                        // Every line up to the phone ends in a newline. The reason line does not,
                        // so when reason is empty the text ends in a newline, which the Trim on
                        // return removes.
                        string result = "БИК: " + parser.GetParamValue("BIK") + Environment.NewLine +
                                        "Счет: " + parser.GetParamValue("account") + Environment.NewLine;
                        string number = parser.GetParamValue("number");
                            // Same rule as the dictionary form: only the value "1" hides the
                            // contract number.
                            if(number != "1")
                                result += "Номер договора: " + number + Environment.NewLine;
                            // These four lines appear even when their values are empty, leaving a
                            // label with nothing after it.
                            result += "Фамилия: " + parser.GetParamValue("surname") + Environment.NewLine +
                                      "Имя: " + parser.GetParamValue("firstname") + Environment.NewLine +
                                      "Отчество: " + parser.GetParamValue("secondname") + Environment.NewLine +
                                      "Телефон: " + parser.GetParamValue("phonenumber") + Environment.NewLine;
                        // The receiver name and INN lines are appended only when non-empty, like
                        // the optional dictionary rows.
                        string receiverName = parser.GetParamValue("receiverName");
                        if (string.IsNullOrEmpty(receiverName) == false)
                            result += "Наименование получателя: " + receiverName + Environment.NewLine;
                        string inn = parser.GetParamValue("inn");
                        if (string.IsNullOrEmpty(inn) == false)
                            result += "ИНН получателя: " + inn + Environment.NewLine;
                        string reason = parser.GetParamValue("reason");
                        if (string.IsNullOrEmpty(reason) == false)
                            result += "Назначение платежа: " + reason;

                        return result.Trim();
                    }
                    // Денежный перевод
                    else if (accountNumber.Contains("surNameSender=") && accountNumber.Contains("surNameReciever="))
                    {
                        // Two name lines, then the country and phone lines, are written in that
                        // order, each even if its value is empty.
                        StringParser parser = new StringParser(accountNumber);

                        string result = "ФИО отправителя: " + parser.GetParamValue("surNameSender") + " " +
                                        parser.GetParamValue("nameSender") + " " + parser.GetParamValue("middleNameSender") + Environment.NewLine +
                                        "ФИО получателя: " + parser.GetParamValue("surNameReciever") + " " +
                                        parser.GetParamValue("nameReciever") + " " + parser.GetParamValue("middleNameReciever") + Environment.NewLine +
                                        "Страна получателя: " + parser.GetParamValue("countryName") + Environment.NewLine +
                                        "Телефон отправителя: " + parser.GetParamValue("phonenumber");

                        // Unlike the custom-provider and first branches, later branches are not
                        // trimmed, and their last line has no newline.
                        return result;
                    }
                    // Бронирование туров
                    else if (accountNumber.Contains("tour=1"))
                    {
                        StringParser parser = new StringParser(accountNumber);

                        // Reads the same keys as the dictionary form, with the same tPrefix and
                        // summa fallbacks below.
                        string service = parser.GetParamValue("trnService");
                        string sum = parser.GetParamValue("sum");
                        string receiptNum = parser.GetParamValue("tReceiptNumber");
                        string prefix = parser.GetParamValue("tPrefix");
                        if (prefix == null) prefix = string.Empty;
                        if (string.IsNullOrEmpty(sum)) sum = parser.GetParamValue("summa");
                        string cop = parser.GetParamValue("sumcop");
                        string address = parser.GetParamValue("addressSender");
                        string pasport = parser.GetParamValue("passportSender");

                        // Each optional line carries its own newline inside its conditional, so an
                        // absent passport, receipt number or address leaves no blank line. The
                        // Сумма line ends the text without a newline.
                        string result = "ФИО отправителя: " + parser.GetParamValue("surnameSender") + " " +
                                        parser.GetParamValue("firstnameSender") + " " + parser.GetParamValue("patronymicSender") + Environment.NewLine +
                                        (string.IsNullOrEmpty(pasport) ? string.Empty : "Паспорт: " + pasport + Environment.NewLine)
                                        + "Оплата за: " + (string.IsNullOrEmpty(service) ? "?" :
                                                        service == "32" ? "Турпакет" :
                                                        service == "33" ? "Гостиница" :
                                                        service == "34" ? "Авиабилеты" :
                                                        service == "35" ? "ЖД билеты" : "-") + Environment.NewLine +
                                        "Номер брони: " + prefix + parser.GetParamValue("tAccountNumber") + Environment.NewLine +
                                        (string.IsNullOrEmpty(receiptNum) ? string.Empty : "Номер квитанции: " + receiptNum + Environment.NewLine) +
                                        "Телефон: " + parser.GetParamValue("phoneSender") + Environment.NewLine +
                                        (string.IsNullOrEmpty(address) ? string.Empty : "Адрес: " + address + Environment.NewLine) +
                                        "Сумма: " + (string.IsNullOrEmpty(sum) ? "?" : sum) + (string.IsNullOrEmpty(cop) ? string.Empty : "." + cop);

                        return result;
                    }
                    // Бытовой газ
                    else if (accountNumber.Contains("phonenumber=") && accountNumber.Contains("counter=") && accountNumber.Contains("typeaccount="))
                    {
                        StringParser parser = new StringParser(accountNumber);

                        // Uses the same type codes as the dictionary form. An unknown code gives a
                        // Тип платежа line with nothing after the label.
                        string typeAccount = parser.GetParamValue("typeaccount");
                        string paymentType = string.Empty;
                        if (typeAccount == "1")
                            paymentType = "Оплата за газ";
                        else if (typeAccount == "2")
                            paymentType = "Оплата за техобслуживание";
                        else if (typeAccount == "3")
                            paymentType = "Прочее";

                        // The Лицевой номер line shows the phonenumber value.
                        string result = "Лицевой номер: " + parser.GetParamValue("phonenumber") + Environment.NewLine +
                                        "Тип платежа: " + paymentType + Environment.NewLine +
                                        "Показания счетчика: " + parser.GetParamValue("counter");

                        return result;
                    }
                    // Мосводоканал
                    else if (accountNumber.Contains("abonnumber=") && accountNumber.Contains("typeaccount=") &&
                             accountNumber.Contains("counter_prev=") && accountNumber.Contains("counter_now="))
                    {
                        StringParser parser = new StringParser(accountNumber);

                        // typeaccount= only gates the match. Three lines are written, and its
                        // value is not among them.
                        string result = "Номер абонента: " + parser.GetParamValue("abonnumber") + Environment.NewLine +
                                        "Предыдущее показание счетчика: " + parser.GetParamValue("counter_prev") + Environment.NewLine +
                                        "Текущее показание счетчика: " + parser.GetParamValue("counter_now");

                        return result;
                    }
                    else if (accountNumber.Contains("acc=") && accountNumber.Contains("count="))
                    {
                        StringParser parser = new StringParser(accountNumber);

                        // Two lines are written, the account first and the meter reading second,
                        // with no newline after the second.
                        string result = "Номер лицевого счета: " + parser.GetParamValue("acc") + Environment.NewLine +
                                        "Показания счетчика: " + parser.GetParamValue("count");

                        return result;
                    }
                    // Оплата штрафов ГИБДД прочие
                    else if (accountNumber.Contains("docnum=") && accountNumber.Contains("date=") &&
                             accountNumber.Contains("numbervu=") && accountNumber.Contains("inn=") &&
                             accountNumber.Contains("okato="))
                    {
                        StringParser parser = new StringParser(accountNumber);

                        // Five lines follow the order of the keys in the match test, starting with
                        // docnum.
                        string result = "Номер постановления: " + parser.GetParamValue("docnum") + Environment.NewLine +
                                        "Дата постановления: " + parser.GetParamValue("date") + Environment.NewLine +
                                        "Номер водит. удостоверения: " + parser.GetParamValue("numbervu") + Environment.NewLine +
                                        "ИНН получателя платежа: " + parser.GetParamValue("inn") + Environment.NewLine +
                                        "ОКАТО получателя платежа: " + parser.GetParamValue("okato");

                        return result;
                    }
                    // Оплата штрафов ГИБДД
                    else if (accountNumber.Contains("fixedSumm=") && accountNumber.Contains("numbervu="))
                    {
                        StringParser parser = new StringParser(accountNumber);

                        // A doctype of "1" prints Постановление. Anything else, including a
                        // missing doctype, prints Протокол. fixedSumm is not printed.
                        string result = "Документ: " + (parser.GetParamValue("doctype") == "1" ? "Постановление" : "Протокол") + Environment.NewLine +
                                        "Номер документа: " + parser.GetParamValue("docnum") + Environment.NewLine +
                                        "Номер В/У: " + parser.GetParamValue("numbervu") + Environment.NewLine +
                                        "Фамилия: " + parser.GetParamValue("surname") + Environment.NewLine +
                                        "Имя: " + parser.GetParamValue("firstname") + Environment.NewLine +
                                        "Отчество: " + parser.GetParamValue("secondname");

                        return result;
                    }
                    // Оплата парковки
                    else if (accountNumber.Contains("car=") && accountNumber.Contains("surname=") &&
                             accountNumber.Contains("firstname=") && accountNumber.Contains("secondname=") &&
                             accountNumber.Contains("phonenumber="))
                    {
                        StringParser parser = new StringParser(accountNumber);

                        // Prints the same five keys the match test required, car number first.
                        string result = "Номер машины: " + parser.GetParamValue("car") + Environment.NewLine +
                                        "Фамилия: " + parser.GetParamValue("surname") + Environment.NewLine +
                                        "Имя: " + parser.GetParamValue("firstname") + Environment.NewLine +
                                        "Отчество: " + parser.GetParamValue("secondname") + Environment.NewLine +
                                        "Телефон: " + parser.GetParamValue("phonenumber");

                        return result;
                    }
                    // Перевод по физлицу
                    else if (accountNumber.Contains("R1=") && accountNumber.Contains("S1=") &&
                             accountNumber.Contains("F1=") && accountNumber.Contains("S2=") &&
                             accountNumber.Contains("N1=") && accountNumber.Contains("phonenumber=") && 
                             accountNumber.Contains("sum="))
                    {
                        StringParser parser = new StringParser(accountNumber);

                        // One line for each of the seven keys the test required, with R1 first as
                        // the payment purpose.
                        string result = "Назначение платежа: " + parser.GetParamValue("R1") + Environment.NewLine +
                                        "Фамилия: " + parser.GetParamValue("S1") + Environment.NewLine +
                                        "Имя: " + parser.GetParamValue("F1") + Environment.NewLine +
                                        "Отчество: " + parser.GetParamValue("S2") + Environment.NewLine +
                                        "Номер л.с./Квитанции/Договора: " + parser.GetParamValue("N1") + Environment.NewLine +
                                        "Телефон: " + parser.GetParamValue("phonenumber") + Environment.NewLine +
                                        "Сумма: " + parser.GetParamValue("sum");

                        return result;
                    }
                    // Перевод по реквизитам
                    else if(accountNumber.Contains("#"))
                    {
                        StringParser parser = new StringParser(accountNumber);

                        // The text is built by appending line by line. Every line ends in a
                        // newline except the final detail line.
                        string result = string.Empty;
                            result += "Контактный телефон: " +                 parser.GetParamValue("phonenumber") + Environment.NewLine; 
                            result += "Бик получателя: " +                      parser.GetParamValue("#0") + Environment.NewLine; 
                            result += "Расчетный счет получателя: " +           parser.GetParamValue("#1") + Environment.NewLine; 
                            result += "КПП получателя: " +                      parser.GetParamValue("#2") + Environment.NewLine; 
                            result += "ИНН получателя: " +                      parser.GetParamValue("#3") + Environment.NewLine; 
                            result += "Наименование получателя платежа: " +     parser.GetParamValue("#4") + Environment.NewLine; 
                            result += "Фамилия плательщика: " +                 parser.GetParamValue("#5") + Environment.NewLine; 
                            result += "Имя плательщика: " +                     parser.GetParamValue("#6") + Environment.NewLine; 
                            result += "Отчество плательщика: " +                parser.GetParamValue("#7") + Environment.NewLine; 
                            result += "Адрес отправителя: " +                   parser.GetParamValue("#8") + Environment.NewLine; 
                            result += "ИНН плательщика: " +                     parser.GetParamValue("#9") + Environment.NewLine; 
                            string reason = parser.GetParamValue("#A");
                            // The reverse lookup compares each entry's value with the #A text. If
                            // two entries share that value, the first one met in the collection's
                            // enumeration is used.
                            var keyValue = ChecksAndText.FreeRequisitesBaseReason.FirstOrDefault(kv => kv.Value == reason);
                            // An unmatched #A value yields a null key, which prints as an empty
                            // text after the label.
                            result += "Назначение платежа: " +                  keyValue.Key + Environment.NewLine; 
                            result += "Назначение платежа. Детализация: " +     parser.GetParamValue("#B");

                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                // The method name passed to the log marks where the failure happened. The
                // exception is not rethrown, so the caller still gets a string back.
                Logs.AddToExceptionLog("TextHelper.FormatAccountNumber()", ex);
            }
            // Shared fallback for an unmatched format or a caught exception: the caller gets the
            // input back as is.
            return accountNumber;
        }
    }
}
