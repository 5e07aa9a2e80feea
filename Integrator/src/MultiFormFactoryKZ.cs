/*
 * Keeps a fixed table from recipient visualization id to a template form, where each field has a
 * caption, a required flag and a validation regex, or else is a hidden field with a preset value.
 * Small helpers build each regex from length limits, a list of allowed values or an extra pattern.
 * The static constructor fills the month lookups first and then the table, which reads those
 * lookups through MonthValues. IsMultiform and GetModel read the same table. GetModel copies a
 * template field by field into a new form tagged with the id, and it puts the current terminal id
 * into the hidden terminal field when person data exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using pelranix;
using DTO = Integrator;
using MultiFormField = MultiForm.Model.MultiFormField;
namespace Integrator
{
    /// <summary>
    /// Мультиформы получателей Казахстана по номеру визуализации: поля, которые плательщик
    /// заполняет на MultiFormPage вместо одного номера. Таблица строится один раз (статический
    /// конструктор) и дальше не меняется.
    /// </summary>
    public static partial class MultiFormFactoryKZ
    {
        /// <summary>
        /// Template forms keyed by visualization id. After the static constructor they are only
        /// read: GetModel hands out copies, so changes a page makes to a returned form never reach
        /// these templates.
        /// </summary>
        private static IDictionary<long, MultiForm.Model.MultiForm> Dictionary { get; set; }
        /// <summary>
        /// Month number (1 to 12) to Russian month name. Only the keys are used here: MonthValues
        /// iterates them in order, and monthsNumbers is built from them.
        /// </summary>
        private static IDictionary<long, String> months;
        /// <summary>
        /// Month number to its two-digit text, derived from the keys of months. Example: 1 becomes
        /// "01" and 12 becomes "12". The periodmonth choice fields take their allowed values from
        /// here.
        /// </summary>
        private static IDictionary<long, String> monthsNumbers;

        /// <summary>Скрытое поле с номером терминала: значение ставится при выдаче формы</summary>
        private const string TerminalField = "terminal";

        /// <summary>
        /// Runs once before the first use of any static member. Every key in the table initializer
        /// must be unique, because Dictionary.Add throws on a duplicate key. An exception here
        /// makes every later call to IsMultiform or GetModel throw TypeInitializationException, so
        /// one repeated id breaks every form, not just one.
        /// </summary>
        static MultiFormFactoryKZ()
        {
            // Must be assigned before the table is built. Several entries (8090 and 101205 to
            // 101211) call MonthValues while the initializer runs, and that reads months and
            // monthsNumbers. Moving these two assignments after the table would make those calls
            // fail on null and abort the whole static constructor.
            months = new Dictionary<long, String>
            {
                { 1, "Январь" }, { 2, "Февраль" }, { 3, "Март" }, { 4, "Апрель" }, { 5, "Май" }, { 6, "Июнь" },
                { 7, "Июль" }, { 8, "Август" }, { 9, "Сентябрь" }, { 10, "Октябрь" }, { 11, "Ноябрь" }, { 12, "Декабрь" }
            };
            // The "00" format pads single digits to two characters, so the periodmonth regex
            // accepts "03" but not "3". Keys 10 to 12 stay as they are.
            monthsNumbers = months.Keys.ToDictionary(k => k, k => k.ToString("00"));

            // Числовое и текстовое поле: (имя, мин. длина, макс. длина, подпись, обязательное).
            // Поле выбора принимает только свои значения; скрытое поле несет заданное значение.
            Dictionary = new Dictionary<long, MultiForm.Model.MultiForm>
            {
                { 4007, Form(
                        Number("ClientId", 9, 9, "Номер консультанта:", true),
                        Text("ClientName", 1, 64, "Ф.И.О.", true)) },
                { 7972, Form(
                        Text("CarNumber", 5, 12, "Гос. номер авто", true),
                        Number("ParkingPlace", 1, 6, "Номер парковочной зоны", true),
                        Number("ParkingTime", 1, 10, "Время парковки", true)) },
                { 8090, Form(
                        Number("iin", 12, 12, "ИИН плательщика", true),
                        Number("periodyear", 4, 4, "Период(год)", true),
                        Enum(MonthValues(), "periodmonth", "Период(месяц)", true),
                        Enum(new[] { "1", "2" }, "paytype", "Тип платежа", true)) },
                { 7032, Form(Number("account", 5, 6, "Номер лицевого счета", true)) },
                { 8079, Form(
                        Number("ClientIIN", 1, 20, "ИИН клиента", true),
                        Text("PayerName", 1, 64, "Ф.И.О. плательщика", true),
                        Text("AbonentAddress", 1, 64, "Адрес", true),
                        Number("phonenumber", 10, 10, "Номер телефона", true)) },
                { 7910, Form(Number("account", 1, 20, "Номер лицевого счета", true)) },
                { 7075, Form(Number("account", 5, 5, "Номер лицевого счета", true)) },
                { 7830, Form(Number("account", 6, 6, "Номер лицевого счета", true)) },
                { 7039, Form(
                        Number("account", 1, 20, "Номер лицевого счета", true),
                        Number("phonenumber", 10, 10, "Номер телефона", true)) },
                { 7909, Form(Number("account", 1, 20, "Номер лицевого счета", true)) },
                { 10123, Form(Number("account", 1, 20, "Номер лицевого счета", true)) },
                { 7873, Form(Number("account", 1, 20, "Номер лицевого счета", true)) },
                { 7878, Form(Number("account", 1, 20, "Номер лицевого счета", true)) },
                { 7879, Form(Number("account", 1, 20, "Номер лицевого счета", true)) },
                { 7843, Form(Number("account", 8, 10, "Номер лицевого счета", true)) },
                { 4185, Form(
                        Number("account", 7, 14, "Номера счета:", true),
                        Number("phonenumber", 10, 10, "Номер телефона", true)) },
                { 8144, Form(
                        Number("account", 6, 12, "БИН/Код партнера", true),
                        Number("phonenumber", 10, 10, "Номер телефона", true)) },
                { 8145, Form(
                        Number("account", 6, 12, "БИН/Код партнера", true),
                        Number("phonenumber", 10, 10, "Номер телефона", true)) },
                { 7861, Form(Number("account", 1, 20, "Номер лицевого счета", true)) },
                { 7862, Form(Number("account", 1, 20, "Номер лицевого счета", true)) },
                { 7863, Form(Number("account", 1, 20, "Номер лицевого счета", true)) },
                { 7976, Form(Number("account", 9, 9, "Номер лицевого счета", true)) },
                { 7841, Form(
                        Number("account", 4, 10, "Номер лицевого счета", true),
                        Number("phonenumber", 10, 10, "Номер телефона", true)) },
                { 101214, Form(
                        Number("iin", 12, 12, "ИИН ребенка", true),
                        Text("code", 1, 6, "Код группы", true),
                        Text("name", 1, 100, "ФИО ребенка", true)) },
                { 101213, Form(
                        Number("iin", 12, 12, "ИИН ребенка", true),
                        Text("code", 1, 6, "Код группы", true),
                        Text("name", 1, 100, "ФИО ребенка", true)) },
                { 101193, Form(
                        Number("iin", 12, 12, "ИИН ребенка", true),
                        Text("code", 1, 6, "Код группы", true),
                        Text("name", 1, 100, "ФИО ребенка", true)) },
                { 101194, Form(
                        Number("iin", 12, 12, "ИИН ребенка", true),
                        Text("code", 1, 6, "Код группы", true),
                        Text("name", 1, 100, "ФИО ребенка", true)) },
                { 101195, Form(
                        Number("iin", 12, 12, "ИИН ребенка", true),
                        Text("code", 1, 6, "Код группы", true),
                        Text("name", 1, 100, "ФИО ребенка", true)) },
                { 101196, Form(
                        Number("iin", 12, 12, "ИИН ребенка", true),
                        Text("code", 1, 6, "Код группы", true),
                        Text("name", 1, 100, "ФИО ребенка", true)) },
                { 101197, Form(
                        Number("iin", 12, 12, "ИИН ребенка", true),
                        Text("code", 1, 6, "Код группы", true),
                        Text("name", 1, 100, "ФИО ребенка", true)) },
                { 101198, Form(
                        Number("iin", 12, 12, "ИИН ребенка", true),
                        Text("code", 1, 6, "Код группы", true),
                        Text("name", 1, 100, "ФИО ребенка", true)) },
                { 101199, Form(
                        Number("iin", 12, 12, "ИИН ребенка", true),
                        Text("code", 1, 6, "Код группы", true),
                        Text("name", 1, 100, "ФИО ребенка", true)) },
                { 101200, Form(
                        Number("iin", 12, 12, "ИИН ребенка", true),
                        Text("code", 1, 6, "Код группы", true),
                        Text("name", 1, 100, "ФИО ребенка", true)) },
                { 101201, Form(
                        Number("iin", 12, 12, "ИИН ребенка", true),
                        Text("code", 1, 6, "Код группы", true),
                        Text("name", 1, 100, "ФИО ребенка", true)) },
                { 101202, Form(
                        Number("iin", 12, 12, "ИИН ребенка", true),
                        Text("code", 1, 6, "Код группы", true),
                        Text("name", 1, 100, "ФИО ребенка", true)) },
                { 101225, Form(
                        Number("Account", 12, 12, "ИИН", true),
                        Text("contract", 1, 30, "Номер договора", true)) },
                { 101226, Form(
                        Number("Account", 12, 12, "ИИН", true),
                        Text("contract", 1, 30, "Номер договора", true)) },
                { 101227, Form(
                        Number("Account", 12, 12, "ИИН", true),
                        Text("contract", 1, 30, "Номер договора", true)) },
                { 101145, Form(
                        Text("Account", 1, 30, "Номер л/с", true),
                        Text("contract", 1, 30, "Номер договора", true)) },
                { 101130, Form(
                        Text("Account", 1, 30, "Номер л/с", true),
                        Text("contract", 1, 30, "Номер договора", true)) },
                { 101139, Form(
                        Number("Account", 1, 16, "Номер л/с", true),
                        Number("iin", 12, 12, "ИИН", true)) },
                { 101146, Form(
                        Number("account", 1, 12, "Номер договора", true),
                        Enum(new[] { "5", "10", "15", "20", "25", "30" }, "days", "Количество дней", true)) },
                { 101166, Form(
                        Number("iin", 12, 12, "ИИН", true),
                        Number("ticket", 1, 20, "Номер залогового билета", true),
                        Number("contract", 2, 2, "Количество дней \r\nпролонгации (10 -30)", true)) },
                { 101137, Form(
                        Number("account", 1, 12, "Номер договора", true),
                        Enum(new[] { "5", "10", "15", "20", "25", "30" }, "days", "Количество дней", true)) },
                { 101277, Form(
                        Number("iin", 12, 12, "ИИН", true),
                        Text("Contract", 1, 30, "Номер договора", true)) },
                { 101256, Form(
                        Text("Login", 1, 30, "Логин", true),
                        Enum(new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15", "16", "17", "18", "19", "20", "21", "22", "23" }, "GameCode", "Код игры", true)) },
                { 101255, Form(Number("Account", 1, 20, "Номер л/с", true)) },
                { 101249, Form(
                        Number("Card", 10, 10, "Номер карты", true),
                        Number("LiterCount", 1, 3, "Количество литров", true),
                        Number("Contract", 1, 10, "Номер товара", true)) },
                { 101242, Form(
                        Number("iin", 12, 12, "ИИН плательщика", true),
                        Text("Contract", 1, 20, "Номер договора", true)) },
                { 101251, Form(
                        Number("Account", 12, 12, "ИИН плательщика", true),
                        Text("contract", 1, 20, "Номер договора", true)) },
                { 101212, Form(
                        Number("iin", 12, 12, "ИИН плательщика", true),
                        Text("contract", 1, 20, "Контракт", true)) },
                { 101207, Form(
                        Number("iin", 12, 12, "ИИН плательщика", true),
                        Number("periodyear", 4, 4, "Период(год)", true),
                        Enum(MonthValues(), "periodmonth", "Период(месяц)", true)) },
                { 101208, Form(
                        Number("iin", 12, 12, "ИИН плательщика", true),
                        Number("employees_iin", 12, 12, "ИИН сотрудника", true),
                        Number("periodyear", 4, 4, "Период(год)", true),
                        Enum(MonthValues(), "periodmonth", "Период(месяц)", true)) },
                { 101209, Form(
                        Number("iin", 12, 12, "ИИН плательщика", true),
                        Number("employees_iin", 12, 12, "ИИН сотрудника", true),
                        Number("periodyear", 4, 4, "Период(год)", true),
                        Enum(MonthValues(), "periodmonth", "Период(месяц)", true)) },
                { 101210, Form(
                        Number("iin", 12, 12, "ИИН плательщика", true),
                        Number("employees_iin", 12, 12, "ИИН сотрудника", true),
                        Number("periodyear", 4, 4, "Период(год)", true),
                        Enum(MonthValues(), "periodmonth", "Период(месяц)", true)) },
                { 101211, Form(
                        Number("iin", 12, 12, "ИИН плательщика", true),
                        Number("employees_iin", 12, 12, "ИИН сотрудника", true),
                        Number("periodyear", 4, 4, "Период(год)", true),
                        Enum(MonthValues(), "periodmonth", "Период(месяц)", true)) },
                { 101205, Form(
                        Number("iin", 12, 12, "ИИН плательщика", true),
                        Number("employees_iin", 12, 12, "ИИН сотрудника", true),
                        Number("periodyear", 4, 4, "Период(год)", true),
                        Enum(MonthValues(), "periodmonth", "Период(месяц)", true)) },
                { 101206, Form(
                        Number("iin", 12, 12, "ИИН плательщика", true),
                        Number("employees_iin", 12, 12, "ИИН сотрудника", true),
                        Number("periodyear", 4, 4, "Период(год)", true),
                        Enum(MonthValues(), "periodmonth", "Период(месяц)", true)) },
                { 101191, Form(
                        Text("Account", 11, 11, "Номер л/с", true),
                        Text("Addresss", 1, 50, "Адрес", true)) },
                { 101189, Form(
                        Text("Account", 11, 11, "Номер л/с", true),
                        Text("Addresss", 1, 50, "Адрес", true)) },
                { 101129, Form(
                        Text("Account", 1, 32, "Номер заказа", true),
                        Enum(new[] { "1", "2", "3", "4", "5", "6", "8", "9", "10", "11", "12", "13", "14", "15", "16", "17", "18" }, "RegionCode", "Регион", true)) },
                { 101128, Form(
                        Text("PartnerId", 1, 15, "Номер партнера", true),
                        Text("Order", 1, 15, "Номер заказа", true)) },
                { 9001, Form(
                        Number("phonenumber", 10, 10, "Номер телефона (заполнятся при оплате по номеру телефона)", false),
                        Number("account", 1, 15, "Номер счета (заполнятся при оплате по номеру счета)", false),
                        Enum(new[] { "1", "2", "3", "4", "5", "6", "8", "9", "10", "11", "12", "13", "14", "15", "16", "17", "18" }, "region", "Регион обслуживания (указывается при оплате по номеру счета)", false)) },
                { 3036, Form(
                        Number("account", 12, 14, "Номер договора", true),
                        Enum(new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11" }, "type", "Тип услуги", true)) },
                { 3035, Form(
                        Number("account", 1, 7, "Номер договора", true),
                        Enum(new[] { "4", "1", "2", "3" }, "type", "Тип услуги", true)) },
                { 4186, Form(
                        Number("Account", 15, 15, "Номер счета", true),
                        Enum(new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12" }, "RegionCode", "Регион", true)) },
                { 4155, Form(
                        Number("phonenumber", 10, 10, "Телефон\n(для сдачи)", true),
                        Text("account", 1, 32, "Код услуги или e-mail", true)) },
                { 2032, Form(Number("account", 1, 10, "Введите номер телефона\nили лицевого счета:", true)) },
                { 4117, Form(
                        Number("phonenumber", 10, 10, "Введите номер телефона:", true),
                        Text("account", 1, 10, "Введите кодовое слово:", true)) },
                { 4118, Form(
                        Number("phonenumber", 10, 10, "Номер телефона", true),
                        Number("account", 10, 12, "Номер договора:", true),
                        Number("sum", 1, 10, "Сумма\n(необязательно)", false)) },
                { 4115, Form(
                        Number("account", 10, 12, "БИН/ИИН:", true),
                        Hidden("terminal", null),
                        Number("sum", 2, 10, "Сумма", true)) },
                { 4116, Form(
                        Number("account", 10, 12, "БИН/ИИН:", true),
                        Hidden("terminal", null),
                        Number("sum", 2, 10, "Сумма", true)) },
                { 4097, Form(
                        Number("phonenumber", 10, 10, "Номер телефона\nплательщика", true),
                        Number("iin", 12, 12, "ИИН", true),
                        Text("surname", 1, 20, "Фамилия", true),
                        Number("sum", 1, 10, "Сумма\n(необязательно)", false)) },
                { 4098, Form(
                        Number("phonenumber", 10, 10, "Номер телефона\nплательщика", true),
                        Number("iin", 12, 12, "ИИН", true),
                        Text("surname", 1, 20, "Фамилия", true),
                        Number("sum", 1, 10, "Сумма\n(необязательно)", false)) },
                { 4099, Form(
                        Number("phonenumber", 10, 10, "Номер телефона\nплательщика", true),
                        Number("iin", 12, 12, "ИИН", true),
                        Text("surname", 1, 20, "Фамилия", true),
                        Number("sum", 1, 10, "Сумма\n(необязательно)", false)) },
                { 7071, Form(Number("account", 4, 10, "Номер лицевого счета", true)) },
                { 7159, Form(Number("account", 7, 12, "Номер лицевого счета", true)) },
                { 7069, Form(Number("account", 4, 10, "Номер лицевого счета", true)) },
                { 700, Form(Number("account", 1, 10, "Номер лицевого счета", true)) },
                { 7162, Form(Number("account", 1, 14, "Номер лицевого счета", true)) },
                { 7163, Form(Number("account", 10, 14, "Номер лицевого счета", true)) },
                { 7164, Form(Number("account", 1, 14, "Номер лицевого счета", true)) },
                { 7165, Form(Number("account", 1, 14, "Номер лицевого счета", true)) },
                { 7166, Form(Number("account", 1, 14, "Номер лицевого счета", true)) },
                { 7167, Form(Number("account", 1, 14, "Номер лицевого счета", true)) },
                { 7070, Form(
                        Number("account", 4, 10, "Номер лицевого счета", true),
                        Number("phonenumber", 10, 10, "Номер телефона", true)) },
                { 7067, Form(
                        Pattern("account", "^[1-9]{1}[0-9]{0,4}.[1-9]{1}[0-9]{0,3}$", 3, 10, "Номер лицевого счета", true),
                        Hidden("iin", "0")) },
                { 4010, Form(
                        Number("number", 10, 10, "Номер", true),
                        Number("phonenumber", 10, 10, "Телефон (10 цифр)", true),
                        Hidden("sum", "400")) },
                { 7001, Form(
                        Number("account", 8, 10, "Номер счёта", true),
                        Enum(new[] { "0", "1", "11" }, "type", "Тип услуги", true),
                        Enum(new[] { "000", "001", "002", "003", "004", "020", "02", "03", "030", "031", "032", "048", "04", "050", "05", "060", "06", "070", "07", "083", "08", "091", "092", "09", "100", "110", "120", "140", "150", "160", "20", "21", "24", "25" }, "region", "Регион", true)) },
                { 7025, Form(Number("account", 4, 10, "Номер лицевого счета", true)) },
                { 7157, Form(Number("account", 4, 10, "Номер лицевого счета", true)) },
                { 7095, Form(Number("account", 7, 10, "Номер лицевого счета", true)) },
                { 7812, Form(
                        Number("Account", 7, 10, "Номер лицевого счета", true),
                        Enum(new[] { "1", "3", "4", "101", "102", "103", "104", "105", "106", "107", "108", "109", "110", "111", "112" }, "RegionCode", "Регион", true)) },
                { 7037, Form(
                        Number("account", 4, 8, "Номер счёта", true),
                        Enum(new[] { "0", "1" }, "type", "Тип", true)) },
                { 7156, Form(
                        Number("number", 6, 6, "Абонентский номер", true),
                        Enum(new[] { "1", "2", "3" }, "type", "Регион", true)) },
                { 7090, Form(
                        Number("phonenumber", 10, 10, "Номер телефона", true),
                        Number("accountNumber", 1, 10, "Номер счета", true),
                        Number("counter", 1, 10, "Показания счетчика", true)) },
                { 7079, Form(
                        Number("accountNumber", 1, 12, "Номер контракта", true),
                        Number("counter", 1, 10, "Показания счетчика", true)) },
                { 7080, Form(
                        Number("accountNumber", 1, 12, "Номер контракта", true),
                        Number("counter", 1, 10, "Показания счетчика", true)) },
                { 7081, Form(
                        Number("accountNumber", 1, 12, "Номер контракта", true),
                        Number("counter", 1, 10, "Показания счетчика", true)) },
                { 7082, Form(
                        Number("account", 1, 14, "Номер контракта", true),
                        Number("counter", 1, 10, "Показания счетчика", true)) },
                { 7083, Form(
                        Number("accountNumber", 1, 12, "Номер контракта", true),
                        Number("counter", 1, 10, "Показания счетчика", true)) },
                { 4181, Form(
                        Number("phonenumber", 10, 10, "Номер телефона\nплательщика", true),
                        Number("iin", 12, 12, "ИИН", true),
                        Text("drvlicense", 3, 20, "№ водительского\n удостоверения", true),
                        Hidden("anch", "2")) },
                { 4182, Form(
                        Number("phonenumber", 10, 10, "Номер телефона\nплательщика", true),
                        Number("iin", 12, 12, "ИИН", true),
                        Text("series", 1, 5, "Серия протокола", true),
                        Text("number", 3, 20, "Номер протокола", true),
                        Pattern("date", "^[0-9]{4}-[0-9]{2}-[0-9]{2}$", 10, 10, "Дата выдачи протокола\n(ГГГГ-ММ-ДД)", true),
                        Hidden("anch", "3")) },
                { 4183, Form(
                        Number("phonenumber", 10, 10, "Номер телефона\nплательщика", true),
                        Number("iin", 12, 12, "ИИН", true),
                        Text("regnumber", 3, 15, "Гос. номер", true),
                        Text("techpassport", 3, 15, "Тех. паспорт", true),
                        Hidden("anch", "4")) },
                { 4200, Form(
                        Number("phonenumber", 10, 10, "Телефон\n(для сдачи)", true),
                        Number("account", 10, 10, "Номер траспортной карты", true),
                        Hidden("sum", "9500")) },
                { 7118, Form(
                        Number("Account", 1, 32, "Номер лицевого счета", true),
                        Enum(new[] { "1", "2", "3", "4", "5" }, "Region", "Выбор услуги (региона)", true)) },
                { 7195, Form(
                        Number("Account", 1, 32, "Номер лицевого счета", true),
                        Enum(new[] { "9", "10", "11", "12", "13", "14", "15", "16", "17", "18", "19" }, "Region", "Выбор услуги (региона)", true)) },
                { 7127, Form(
                        Number("Account", 1, 32, "Номер лицевого счета", true),
                        Enum(new[] { "6", "7", "8" }, "Region", "Выбор услуги (региона)", true)) },
                { 7844, Form(
                        Text("ChildName", 1, 64, "Ф.И.О. ребёнка", true),
                        Number("Course", 1, 32, "Курс", true),
                        Number("Section", 1, 32, "Кружок", true),
                        Number("Group", 1, 32, "Группа", true),
                        Text("Period", 1, 32, "Период", true)) },
                { 7859, Form(
                        Text("ChildName", 1, 64, "Ф.И.О. ребёнка", true),
                        Number("ChildIIN", 12, 12, "ИНН ребёнка", true),
                        Text("Group", 1, 32, "Группа", true)) },
                { 7858, Form(
                        Text("Child", 1, 64, "Ф.И.О. ребёнка", true),
                        Text("Parent", 1, 32, "Ф.И.О. родителя", true),
                        Number("Class", 1, 32, "Класс обучения", true),
                        Text("Section", 1, 32, "Секция", true),
                        Text("Group", 1, 32, "Группа", true)) },
                { 7856, Form(
                        Text("Booking", 1, 32, "Номер заказа", true),
                        Text("PayerName", 1, 32, "Фамилия", true)) },
                { 7800, Form(
                        Number("Account", 1, 20, "Номер лицевого счета", true),
                        Enum(new[] { "1", "2", "3", "4", "5", "6", "8", "9", "10", "11", "12", "13", "14", "15", "16", "18" }, "Region", "Выбор услуги (региона)", true)) },
                { 7803, Form(
                        Number("Account", 4, 10, "Номер лицевого счета", true),
                        Enum(new[] { "1", "2", "3", "4", "5", "6", "8", "9", "10", "11", "12", "13", "14", "15", "16", "18" }, "Region", "Выбор услуги (региона)", true)) },
                { 7818, Form(
                        Number("ClientIIN", 12, 12, "ИИН клиента:", true),
                        Pattern("Agreement", "^[0-9]{3,4}\\/[0-9]{2}\\/[0-9]{2}\\/[0-9]{4}$", 14, 15, "Номер лицевого счета:\nФормат ввода: 9999/99/99/9999", true)) },
                { 7815, Form(
                        Number("IIN", 12, 12, "ИИН клиента:", true),
                        Text("Account", 12, 12, "Номер договора:", true)) },
                { 7026, Form(
                        Text("Account", 9, 9, "Номер лицевого счета:\nФормат ввода: 999999.00", true),
                        Enum(new[] { "2", "3", "4", "5", "6", "7", "8" }, "ServiceCode", "Выбор услуги", true)) },
                { 4201, Form(
                        Number("phonenumber", 10, 10, "Телефон\n(для сдачи)", true),
                        Number("account", 10, 10, "Номер траспортной карты", true),
                        Hidden("sum", "7500")) },
            };
        }

        /// <summary>Есть ли у получателя с этим номером визуализации мультиформа</summary>
        public static bool IsMultiform(long visualizationId)
        {
            // A true result means GetModel returns a form for the same id, because both read the
            // same table and the table does not change after construction. The answer depends only
            // on whether the id is a key, not on what fields its form has.
            return Dictionary.ContainsKey(visualizationId);
        }

        /// <summary>
        /// Новая копия мультиформы получателя (страница пишет значения в поля, поэтому каждый
        /// платеж получает свою), или null, если формы нет
        /// </summary>
        public static MultiForm.Model.MultiForm GetModel(long visualizationId)
        {
            // Receives the shared template, which must not be returned or modified directly.
            MultiForm.Model.MultiForm form;
            // Unknown ids give null rather than an exception, so callers must either check
            // IsMultiform first or handle null.
            if (!Dictionary.TryGetValue(visualizationId, out form))
                return null;
            // A fresh form object per call. VisualizationID is set here because the templates
            // built by Form carry no id, and the title is copied over from the template.
            var model = new MultiForm.Model.MultiForm { VisualizationID = visualizationId, Title = form.Title };
            // Fields are copied in the order they were passed to Form, so the order in the table
            // entry is the order of the copy.
            foreach (var field in form.Fields)
            {
                // Starts from the template value. That is null for ordinary input fields, and the
                // preset text for hidden fields such as "400" on 4010 or "2" on 4181.
                var value = field.Value;
                // Only a hidden field named exactly "terminal" gets this value, with a
                // case-sensitive comparison against TerminalField. Entries 4115 and 4116 spell
                // that name as a literal in their Hidden call, so renaming either that literal or
                // the constant stops the substitution. When PersonData.Data is null, the field
                // keeps the template value, which is null for those entries.
                if (field.IsHidden && field.Name == TerminalField && PersonData.Data != null)
                    value = PersonData.Data.Terminal_id.ToString();
                // Each field is a new object, so writes to Value on the returned form leave the
                // template untouched. Only these six properties are carried over. A property that
                // a helper sets but that is not listed here would be lost in the copy.
                model.Fields.Add(new MultiFormField
                {
                    Name = field.Name,
                    Caption = field.Caption,
                    Value = value,
                    Regex = field.Regex,
                    IsRequired = field.IsRequired,
                    IsHidden = field.IsHidden
                });
            }
            // Always a separate instance. Two calls for the same id return two unrelated forms
            // whose fields can be filled independently.
            return model;
        }

        /// <summary>
        /// Wraps fields into a template without an id, which GetModel sets on each copy. It relies
        /// on the new form's Fields list existing already, since it adds to that list rather than
        /// assigning one. The params order becomes the display and copy order.
        /// </summary>
        private static MultiForm.Model.MultiForm Form(params MultiFormField[] fields)
        {
            var form = new MultiForm.Model.MultiForm();
            form.Fields.AddRange(fields);
            return form;
        }

        /// <summary>
        /// Builds the regex quantifier for a length range. Equal bounds give the exact form, so
        /// Length(12, 12) is "{12}", while Length(5, 6) is "{5,6}". minLength must not exceed
        /// maxLength, because .NET rejects a quantifier such as {5,3} when the regex is parsed.
        /// </summary>
        private static string Length(int minLength, int maxLength)
        {
            // Both branches match the same lengths when the bounds are equal. The single-number
            // branch only keeps the pattern shorter.
            return minLength == maxLength ? "{" + minLength + "}" : "{" + minLength + "," + maxLength + "}";
        }

        /// <summary>Только цифры, от minLength до maxLength</summary>
        private static MultiFormField Number(string name, int minLength, int maxLength, string caption, bool isRequired)
        {
            // Example: Number("iin", 12, 12, ...) gives "^[0-9]{12}$", so "123456789012" matches,
            // while 11 digits, a space or a letter fail. The anchors make the whole input count,
            // not just a run of digits inside it. A field with isRequired false still carries the
            // same regex.
            return new MultiFormField { Name = name, Caption = caption, IsRequired = isRequired, Regex = "^[0-9]" + Length(minLength, maxLength) + "$" };
        }

        /// <summary>Любой текст, от minLength до maxLength символов</summary>
        private static MultiFormField Text(string name, int minLength, int maxLength, string caption, bool isRequired)
        {
            // Example: Text("ClientName", 1, 64, ...) gives "^.{1,64}$", which accepts any 1 to 64
            // characters. Under default regex options the dot does not match a newline, so a value
            // containing a line break fails.
            return new MultiFormField { Name = name, Caption = caption, IsRequired = isRequired, Regex = "^." + Length(minLength, maxLength) + "$" };
        }

        /// <summary>Текст по шаблону regex и от minLength до maxLength символов</summary>
        private static MultiFormField Pattern(string name, string regex, int minLength, int maxLength, string caption, bool isRequired)
        {
            // The lookahead tests the total length at position 0, and then the given regex must
            // also match from there. Both conditions must hold. Example: for entry 7818 the
            // combined regex is "(?=^.{14,15}$)" followed by the agreement pattern.
            // "123/45/67/8901" has 14 characters and passes both. A four-digit first group gives
            // 15 characters, which also passes.
            return new MultiFormField { Name = name, Caption = caption, IsRequired = isRequired, Regex = "(?=^." + Length(minLength, maxLength) + "$)" + regex };
        }

        /// <summary>Выбор: поле принимает только одно из значений values</summary>
        private static MultiFormField Enum(IEnumerable<string> values, string name, string caption, bool isRequired)
        {
            // Each value is escaped so that any regex metacharacter in it would be taken
            // literally, then the values are joined as alternatives. Example: { "1", "2" } becomes
            // "^(1|2)$". The group keeps the anchors around every alternative. Without it, "^1|2$"
            // would accept "12", whereas here only "1" or "2" matches.
            var regex = "^(" + string.Join("|", values.Select(System.Text.RegularExpressions.Regex.Escape)) + ")$";
            // Choice fields get no length limit and no hidden value. The regex alone restricts
            // input to the listed values, and the match is exact, so for entry 101146 the value
            // "10" passes but "1" does not.
            return new MultiFormField { Name = name, Caption = caption, IsRequired = isRequired, Regex = regex };
        }

        /// <summary>Значения выбора месяца: номер каждого месяца из months ("01".."12")</summary>
        private static IEnumerable<string> MonthValues()
        {
            // Returns a lazy sequence, so monthsNumbers is read only when Enum joins the values.
            // At that point this yields "01" through "12" as the allowed periodmonth values. Each
            // call creates a new sequence, so the entries that use it do not share state.
            return months.Keys.Select(k => monthsNumbers[k]);
        }

        /// <summary>Скрытое поле: плательщик его не видит, в номер платежа идет value</summary>
        private static MultiFormField Hidden(string name, string value)
        {
            // No Regex or Caption is set, and IsRequired keeps its default. Such a field carries
            // only its preset value, or null for "terminal", which GetModel fills from
            // PersonData.Data when that is present.
            return new MultiFormField { Name = name, Value = value, IsHidden = true };
        }
    }
}
