/*
 * Keeps one fixed, process-wide lookup table that maps numeric visualizationId values to
 * MultiFormModel objects, each built from an ordered list of typed field objects (number, text,
 * choice, pattern-checked and hidden fields). The static constructor fills the table once. After
 * that, IsMultiform only answers whether an id is in it, and GetModel hands back the stored model
 * or null. The table and every model in it are shared by all callers for the life of the process.
 * The first call to either method triggers construction, which also reads the terminal id, so that
 * first call has to come after the terminal data it reads is set up.
 */
using System.Collections.Generic;
using System.Windows;
using pelranix;
using WinClient.UI.PaymentWindows.MultiForm;

namespace WinClient.Helpers
{
    /// <summary>
    /// Being static, the class is never instantiated and holds no per-caller state. Its two public
    /// methods read the single table that the static constructor fills. Adding a new id means
    /// adding one more entry to that initializer; nothing else in the class has to change, because
    /// both lookups work on whatever keys the table holds.
    /// </summary>
    public static class MultiFormFactoryKZ
    {
        /// <summary>
        /// The property is private and only the static constructor assigns it. The declared type is
        /// the IDictionary interface, but the object is a Dictionary&lt;long, MultiFormModel&gt;,
        /// which uses exact key equality. The keys are the same visualizationId values that
        /// IsMultiform and GetModel receive. Each value is one MultiFormModel instance per key,
        /// kept for the whole process. No member writes to the table after construction, so later
        /// concurrent calls only read it.
        /// </summary>
        private static IDictionary<long, MultiFormModel> Dictionary { get; set; }

        /// <summary>
        /// Runs once per process, on the first use of IsMultiform or GetModel. If anything in it
        /// throws, the runtime wraps the error in a TypeInitializationException, and every later
        /// use of this class throws again for the life of the process. A failure here therefore
        /// disables all multi-field forms, not only the one entry that failed. The entries for 4115
        /// and 4116 read pelranix.PersonData.Data.Terminal_id at this moment, so the terminal value
        /// is captured once as text. A terminal id that changes later in the session is not seen by
        /// those hidden fields.
        /// </summary>
        static MultiFormFactoryKZ()
        {
            // The collection initializer calls Add once per entry, in the order written. A key
            // that appears twice, in this outer table or in any inner EnumField dictionary, throws
            // ArgumentException. That error then takes down the whole class as the summary above
            // describes. Each entry builds its own MultiFormModel and its own field objects, so
            // ids with identical layouts, such as 101193 through 101202, still get separate
            // instances. In 7818 the pattern needs 3 or 4 digits and then three slash-separated
            // groups of 2, 2 and 4 digits. That gives 14 or 15 characters, the two integers passed
            // after it. In 4182, 4+1+2+1+2 gives the 10, 10 pair.
            Dictionary = new Dictionary<long, MultiFormModel>
            {
                { 4007, new MultiFormModel(new List<IField>
                {
                    new NumberField("ClientId", 9, 9, "Номер консультанта:", true),
                    new TextField("ClientName", 1, 64, "Ф.И.О.", true)
                })},
                { 7972, new MultiFormModel(new List<IField>
                {
                    new TextField("CarNumber", 5, 12, "Гос. номер авто", true),
                    new NumberField("ParkingPlace", 1, 6, "Номер парковочной зоны", true),
                    new NumberField("ParkingTime", 1, 10, "Время парковки", true)
                })},
                { 8090, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН плательщика", true),
                    new NumberField("periodyear", 4, 4, "Период(год)", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Январь", "01"},
                                {"Февраль", "02"},
                                {"Март", "03"},
                                {"Апрель", "04"},
                                {"Май", "05"},
                                {"Июнь", "06"},
                                {"Июль", "07"},
                                {"Август", "08"},
                                {"Сентябрь", "09"},
                                {"Октябрь", "10"},
                                {"Ноябрь", "11"},
                                {"Декабрь", "12"}
                            },
                            "periodmonth", "Период(месяц)", true
                    ),
                    new EnumField(
                            new Dictionary<string, string>(){
                            {"Село", "1"},
                            {"Город", "2"}},
                            "paytype", "Тип платежа",true
                    )
                })},
                { 7032, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 5, 6, "Номер лицевого счета", true)
                })},
                { 8079, new MultiFormModel(new List<IField>
                {
                    new NumberField("ClientIIN", 1, 20, "ИИН клиента", true),
                    new TextField("PayerName", 1, 64, "Ф.И.О. плательщика", true),
                    new TextField("AbonentAddress", 1, 64, "Адрес", true),
                    new NumberField("phonenumber", 10, 10, "Номер телефона", true )
                })},
                { 7910, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 20, "Номер лицевого счета", true)
                })},
                { 7075, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 5, 5, "Номер лицевого счета", true)
                })},
                { 7830, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 6, 6, "Номер лицевого счета", true)
                })},
                { 7039, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 20, "Номер лицевого счета", true),
                    new NumberField("phonenumber", 10, 10, "Номер телефона", true)
                })},
                { 7909, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 20, "Номер лицевого счета", true)
                })},
                { 10123, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 20, "Номер лицевого счета", true)
                })},
                { 7873, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 20, "Номер лицевого счета", true)
                })},
                { 7878, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 20, "Номер лицевого счета", true)
                })},
                { 7879, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 20, "Номер лицевого счета", true)
                })},
                { 7843, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 8, 10, "Номер лицевого счета", true)
                })},
                { 4185, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 7, 14, "Номера счета:", true),
                    new NumberField("phonenumber", 10, 10, "Номер телефона", true)
                })},
                { 8144, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 6, 12, "БИН/Код партнера", true),
                    new NumberField("phonenumber", 10, 10, "Номер телефона", true)
                })},
                { 8145, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 6, 12, "БИН/Код партнера", true),
                    new NumberField("phonenumber", 10, 10, "Номер телефона", true)
                })},
                { 7861, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 20, "Номер лицевого счета", true)
                })},
                { 7862, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 20, "Номер лицевого счета", true)
                })},
                { 7863, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 20, "Номер лицевого счета", true)
                })},
                { 7976, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 9, 9, "Номер лицевого счета", true)
                })},
                { 7841, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 4, 10, "Номер лицевого счета", true),
                    new NumberField("phonenumber", 10, 10, "Номер телефона", true)
                })},
                { 101214, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН ребенка", true),
                    new TextField("code", 1, 6, "Код группы", true),
                    new TextField("name", 1, 100, "ФИО ребенка", true)
                })},
                { 101213, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН ребенка", true),
                    new TextField("code", 1, 6, "Код группы", true),
                    new TextField("name", 1, 100, "ФИО ребенка", true)
                })},
                { 101193, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН ребенка", true),
                    new TextField("code", 1, 6, "Код группы", true),
                    new TextField("name", 1, 100, "ФИО ребенка", true)
                })},
                { 101194, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН ребенка", true),
                    new TextField("code", 1, 6, "Код группы", true),
                    new TextField("name", 1, 100, "ФИО ребенка", true)
                })},
                { 101195, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН ребенка", true),
                    new TextField("code", 1, 6, "Код группы", true),
                    new TextField("name", 1, 100, "ФИО ребенка", true)
                })},
                { 101196, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН ребенка", true),
                    new TextField("code", 1, 6, "Код группы", true),
                    new TextField("name", 1, 100, "ФИО ребенка", true)
                })},
                { 101197, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН ребенка", true),
                    new TextField("code", 1, 6, "Код группы", true),
                    new TextField("name", 1, 100, "ФИО ребенка", true)
                })},
                { 101198, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН ребенка", true),
                    new TextField("code", 1, 6, "Код группы", true),
                    new TextField("name", 1, 100, "ФИО ребенка", true)
                })},
                { 101199, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН ребенка", true),
                    new TextField("code", 1, 6, "Код группы", true),
                    new TextField("name", 1, 100, "ФИО ребенка", true)
                })},
                { 101200, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН ребенка", true),
                    new TextField("code", 1, 6, "Код группы", true),
                    new TextField("name", 1, 100, "ФИО ребенка", true)
                })},
                { 101201, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН ребенка", true),
                    new TextField("code", 1, 6, "Код группы", true),
                    new TextField("name", 1, 100, "ФИО ребенка", true)
                })},
                { 101202, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН ребенка", true),
                    new TextField("code", 1, 6, "Код группы", true),
                    new TextField("name", 1, 100, "ФИО ребенка", true)
                })},
                { 101225, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 12, 12, "ИИН", true),
                    new TextField("contract", 1, 30, "Номер договора", true)
                })},
                { 101226, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 12, 12, "ИИН", true),
                    new TextField("contract", 1, 30, "Номер договора", true)
                })},
                { 101227, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 12, 12, "ИИН", true),
                    new TextField("contract", 1, 30, "Номер договора", true)
                })},
                { 101145, new MultiFormModel(new List<IField>
                {
                    new TextField("Account", 1, 30,"Номер л/с", true),
                    new TextField("contract", 1, 30, "Номер договора", true)
                })},
                { 101130, new MultiFormModel(new List<IField>
                {
                    new TextField("Account", 1, 30,"Номер л/с", true),
                    new TextField("contract", 1, 30, "Номер договора", true)
                })},
                { 101139, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 1, 16,"Номер л/с", true),
                    new NumberField("iin", 12, 12, "ИИН", true)
                })},
                { 101146, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 12, "Номер договора", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"5 дней", "5"},
                                {"10 дней", "10"},
                                {"15 дней", "15"},
                                {"20 дней", "20"},
                                {"25 дней", "25"},
                                {"30 дней", "30"}
                            },
                            "days", "Количество дней", true
                    )
                })},
                { 101166, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН", true),
                    new NumberField("ticket", 1, 20, "Номер залогового билета", true),
                    new NumberField("contract", 2, 2, "Количество дней \r\nпролонгации (10 -30)", true)
                })},
                { 101137, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 12, "Номер договора", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"5 дней", "5"},
                                {"10 дней", "10"},
                                {"15 дней", "15"},
                                {"20 дней", "20"},
                                {"25 дней", "25"},
                                {"30 дней", "30"}
                            },
                            "days", "Количество дней", true
                    )
                })},
                { 101277, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН", true),
                    new TextField("Contract", 1, 30, "Номер договора", true)
                })},
                { 101256, new MultiFormModel(new List<IField>
                {
                    new TextField("Login", 1, 30, "Логин", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"ArcheAge","1"},
                                {"Bloody World","2"},
                                {"Cross Fire","3"},
                                {"Dragon Nest;","4"},
                                {"Ground War: Tanks;","5"},
                                {"Jade Dynasty","6"},
                                {"Perfect World","7"},
                                {"RIOT","8"},
                                {"Skyforge","9"},
                                {"TimeZero","10"},
                                {"Аллоды Онлайн","11"},
                                {"Бумз","12"},
                                {"Войны престолов","13"},
                                {"Джаггернаут","14"},
                                {"Кодекс пиратов","15"},
                                {"Легенда : Наследие драконов.Сервер: Фэо-минор","16"},
                                {"Легенда : Наследие драконов.Сервер: Фэо-прайм","17"},
                                {"Мини-игры","18"},
                                {"ПараПа: Город танцев","19"},
                                {"Проект Армата","20"},
                                {"Спарта","21"},
                                {"Территория","22"},
                                {"Троецарствие","23"}
                            },
                            "GameCode", "Код игры", true)
                })},
                { 101255, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 1, 20, "Номер л/с", true)
                })},
                { 101249, new MultiFormModel(new List<IField>
                {
                    new NumberField("Card", 10, 10, "Номер карты", true),
                    new NumberField("LiterCount", 1, 3, "Количество литров", true),
                    new NumberField("Contract", 1, 10, "Номер товара", true)
                })},
                { 101242, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН плательщика", true),
                    new TextField("Contract", 1, 20, "Номер договора", true)
                })},
                { 101251, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 12, 12, "ИИН плательщика", true),
                    new TextField("contract", 1, 20, "Номер договора", true)
                })},
                { 101212, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН плательщика", true),
                    new TextField("contract", 1, 20, "Контракт", true)
                })},
                { 101207, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН плательщика", true),
                    new NumberField("periodyear", 4, 4, "Период(год)", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Январь", "01"},
                                {"Февраль", "02"},
                                {"Март", "03"},
                                {"Апрель", "04"},
                                {"Май", "05"},
                                {"Июнь", "06"},
                                {"Июль", "07"},
                                {"Август", "08"},
                                {"Сентябрь", "09"},
                                {"Октябрь", "10"},
                                {"Ноябрь", "11"},
                                {"Декабрь", "12"}
                            },
                            "periodmonth", "Период(месяц)", true
                    )
                })},
                { 101208, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН плательщика", true),
                    new NumberField("employees_iin", 12, 12, "ИИН сотрудника", true),
                    new NumberField("periodyear", 4, 4, "Период(год)", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Январь", "01"},
                                {"Февраль", "02"},
                                {"Март", "03"},
                                {"Апрель", "04"},
                                {"Май", "05"},
                                {"Июнь", "06"},
                                {"Июль", "07"},
                                {"Август", "08"},
                                {"Сентябрь", "09"},
                                {"Октябрь", "10"},
                                {"Ноябрь", "11"},
                                {"Декабрь", "12"}
                            },
                            "periodmonth", "Период(месяц)", true
                    )
                })},
                { 101209, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН плательщика", true),
                    new NumberField("employees_iin", 12, 12, "ИИН сотрудника", true),
                    new NumberField("periodyear", 4, 4, "Период(год)", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Январь", "01"},
                                {"Февраль", "02"},
                                {"Март", "03"},
                                {"Апрель", "04"},
                                {"Май", "05"},
                                {"Июнь", "06"},
                                {"Июль", "07"},
                                {"Август", "08"},
                                {"Сентябрь", "09"},
                                {"Октябрь", "10"},
                                {"Ноябрь", "11"},
                                {"Декабрь", "12"}
                            },
                            "periodmonth", "Период(месяц)", true
                    )
                })},
                { 101210, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН плательщика", true),
                    new NumberField("employees_iin", 12, 12, "ИИН сотрудника", true),
                    new NumberField("periodyear", 4, 4, "Период(год)", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Январь", "01"},
                                {"Февраль", "02"},
                                {"Март", "03"},
                                {"Апрель", "04"},
                                {"Май", "05"},
                                {"Июнь", "06"},
                                {"Июль", "07"},
                                {"Август", "08"},
                                {"Сентябрь", "09"},
                                {"Октябрь", "10"},
                                {"Ноябрь", "11"},
                                {"Декабрь", "12"}
                            },
                            "periodmonth", "Период(месяц)", true
                    )
                })},
                { 101211, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН плательщика", true),
                    new NumberField("employees_iin", 12, 12, "ИИН сотрудника", true),
                    new NumberField("periodyear", 4, 4, "Период(год)", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Январь", "01"},
                                {"Февраль", "02"},
                                {"Март", "03"},
                                {"Апрель", "04"},
                                {"Май", "05"},
                                {"Июнь", "06"},
                                {"Июль", "07"},
                                {"Август", "08"},
                                {"Сентябрь", "09"},
                                {"Октябрь", "10"},
                                {"Ноябрь", "11"},
                                {"Декабрь", "12"}
                            },
                            "periodmonth", "Период(месяц)", true
                    )
                })},
                { 101205, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН плательщика", true),
                    new NumberField("employees_iin", 12, 12, "ИИН сотрудника", true),
                    new NumberField("periodyear", 4, 4, "Период(год)", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Январь", "01"},
                                {"Февраль", "02"},
                                {"Март", "03"},
                                {"Апрель", "04"},
                                {"Май", "05"},
                                {"Июнь", "06"},
                                {"Июль", "07"},
                                {"Август", "08"},
                                {"Сентябрь", "09"},
                                {"Октябрь", "10"},
                                {"Ноябрь", "11"},
                                {"Декабрь", "12"}
                            },
                            "periodmonth", "Период(месяц)", true
                    )
                })},
                { 101206, new MultiFormModel(new List<IField>
                {
                    new NumberField("iin", 12, 12, "ИИН плательщика", true),
                    new NumberField("employees_iin", 12, 12, "ИИН сотрудника", true),
                    new NumberField("periodyear", 4, 4, "Период(год)", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Январь", "01"},
                                {"Февраль", "02"},
                                {"Март", "03"},
                                {"Апрель", "04"},
                                {"Май", "05"},
                                {"Июнь", "06"},
                                {"Июль", "07"},
                                {"Август", "08"},
                                {"Сентябрь", "09"},
                                {"Октябрь", "10"},
                                {"Ноябрь", "11"},
                                {"Декабрь", "12"}
                            },
                            "periodmonth", "Период(месяц)", true
                    )
                })},
                { 101191, new MultiFormModel(new List<IField>
                {
                    new TextField("Account", 11, 11, "Номер л/с", true),
                    new TextField("Addresss", 1, 50, "Адрес", true)
                })},
                { 101189, new MultiFormModel(new List<IField>
                {
                    new TextField("Account", 11, 11, "Номер л/с", true),
                    new TextField("Addresss", 1, 50, "Адрес", true)
                })},
                { 101129, new MultiFormModel(new List<IField>
                {
                    new TextField("Account", 1, 32,"Номер заказа", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"ГЦТ Астанателеком","1"},
                                {"Карагандинская ОДТ","2"},
                                {"Актюбинская ОДТ","3"},
                                {"Атырауская ОДТ","4"},
                                {"Павлодарская ОДТ","5"},
                                {"ЮК ОДТ","6"},
                                {"Костанайская ОДТ","8"},
                                {"СК ОДТ","9"},
                                {"Акмолинская ОДТ","10"},
                                {"Мангистауская ОДТ","11"},
                                {"ВК ОДТ (Усть-Каменогорск)","12"},
                                {"ЗК ОДТ","13"},
                                {"Жамбылская ОДТ","14"},
                                {"Кызылординская ОДТ","15"},
                                {"Алматинская ОДТ","16"},
                                {"ГЦТ Алматытелеком","17"},
                                {"ВК ОДТ (Семипалатинск)","18"}},
                            "RegionCode", "Регион", true
                    )
                })},
                { 101128, new MultiFormModel(new List<IField>
                {
                    new TextField("PartnerId", 1, 15, "Номер партнера", true),
                    new TextField("Order", 1, 15, "Номер заказа", true)
                })},
                { 9001, new MultiFormModel(new List<IField>
                {
                    new NumberField("phonenumber", 10, 10, "Номер телефона (заполнятся при оплате по номеру телефона)", false ),
                    new NumberField("account", 1, 15, "Номер счета (заполнятся при оплате по номеру счета)", false ),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"ГЦТ 'Астанателеком'","1"},
                                {"Карагандинская ОДТ","2"},
                                {"Актюбинская ОДТ","3"},
                                {"Атырауская ОДТ","4"},
                                {"Павлодарская ОДТ","5"},
                                {"ЮК ОДТ","6"},
                                {"Костанайская ОДТ","8"},
                                {"СК ОДТ","9"},
                                {"Акмолинская ОДТ","10"},
                                {"Мангистауская ОДТ","11"},
                                {"ВК ОДТ (Усть-Каменогорск)","12"},
                                {"ЗК ОДТ","13"},
                                {"Жамбылская ОДТ","14"},
                                {"Кызылординская ОДТ","15"},
                                {"Алматинская ОДТ","16"},
                                {"ГЦТ 'Алматытелеком'","17"},
                                {"ВК ОДТ (Семипалатинск)","18"}},
                            "region", "Регион обслуживания (указывается при оплате по номеру счета)", false
                    )       
                })},
                { 3036, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 12, 14, "Номер договора", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"«Ночной»","1"},
                                {"«Наш Футбол»","2"},
                                {"«Детский»","3"},
                                {"«Мультирум»","4"},
                                {"«Детский» месяц","5"},
                                {"«Ночной» месяц","6"},
                                {"«МАТЧ футбол» месяц","7"},
                                {"«Сити» месяц","8"},
                                {"«Ultra HD» год","9"},
                                {"Спутниковый интернет","10"},
                                {"Основной пакет","11"}},
                            "type", "Тип услуги", true
                        )
                    })},
                { 3035, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 7, "Номер договора", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Пополнение баланса","4"},
                                {"Пакет премиум","1"},
                                {"Пакет VIP","2"},
                                {"Премиум + VIP","3"}
                                
                            },
                            "type", "Тип услуги", true
                        )
                })},
                { 4186, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 15, 15, "Номер счета", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Петропавловск","1"},
                                {"Аккайынский РЭС","2"},
                                {"Корнеевский РПБ","3"},
                                {"Есильский УСЭЭ","4"},
                                {"Возвышенский РПБ","5"},
                                {"М.Жумабаева РЭС","6"},
                                {"Соколовский УСЭЭ","7"},
                                {"Кызылжарский РЭС","8"},
                                {"Мамлютский РЭС","9"},
                                {"Благовещенский УСЭЭ","10"},
                                {"Жамбыльский РЭС","11"},
                                {"Тимирязевский РЭС","12"}},
                            "RegionCode", "Регион", true
                    )
                })},
                { 4155, new MultiFormModel(new List<IField>
                {
                    new NumberField("phonenumber", 10, 10, "Телефон\n(для сдачи)", true),
                    new TextField("account", 1, 32,"Код услуги или e-mail", true)
                })},
                { 2032, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 10, "Введите номер телефона\nили лицевого счета:", true)
                })},
                { 4117, new MultiFormModel(new List<IField>
                {
                    new NumberField("phonenumber", 10, 10, "Введите номер телефона:", true),
                    new TextField("account", 1, 10, "Введите кодовое слово:", true)
                })},
                { 4118, new MultiFormModel(new List<IField>
                {
                    new NumberField("phonenumber", 10, 10, "Номер телефона", true),
                    new NumberField("account", 10, 12, "Номер договора:", true),
                    new NumberField("sum", 1, 10, "Сумма\n(необязательно)", false)
                })},
                { 4115, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 10, 12, "БИН/ИИН:", true), 
                    new HiddenField("terminal", pelranix.PersonData.Data.Terminal_id.ToString()),
                    new NumberField("sum", 2, 10, "Сумма", true)
                })},
                { 4116, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 10, 12, "БИН/ИИН:", true), 
                    new HiddenField("terminal", pelranix.PersonData.Data.Terminal_id.ToString()),
                    new NumberField("sum", 2, 10, "Сумма", true)
                })},
                { 4097, new MultiFormModel(new List<IField>
                {
                    new NumberField("phonenumber", 10, 10, "Номер телефона\nплательщика", true),
                    new NumberField("iin", 12, 12, "ИИН", true),
                    new TextField("surname", 1, 20, "Фамилия", true),
                    new NumberField("sum", 1, 10, "Сумма\n(необязательно)", false)
                })},
                { 4098, new MultiFormModel(new List<IField>
                {
                    new NumberField("phonenumber", 10, 10, "Номер телефона\nплательщика", true),
                    new NumberField("iin", 12, 12, "ИИН", true),
                    new TextField("surname", 1, 20, "Фамилия", true),
                    new NumberField("sum", 1, 10, "Сумма\n(необязательно)", false)
                })},
                { 4099, new MultiFormModel(new List<IField>
                {
                    new NumberField("phonenumber", 10, 10, "Номер телефона\nплательщика", true),
                    new NumberField("iin", 12, 12, "ИИН", true),
                    new TextField("surname", 1, 20, "Фамилия", true),
                    new NumberField("sum", 1, 10, "Сумма\n(необязательно)", false)
                })},
                { 7071, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 4, 10, "Номер лицевого счета", true)
                })},
                { 7159, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 7, 12, "Номер лицевого счета", true)
                })},
                { 7069, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 4, 10, "Номер лицевого счета", true)
                })},
                { 700, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 10, "Номер лицевого счета", true)
                })},
                { 7162, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 14, "Номер лицевого счета", true)
                })},
                { 7163, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 10, 14, "Номер лицевого счета", true)
                })},
                { 7164, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 14, "Номер лицевого счета", true)
                })},
                { 7165, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 14, "Номер лицевого счета", true)
                })},
                { 7166, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 14, "Номер лицевого счета", true)
                })},
                { 7167, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 14, "Номер лицевого счета", true)
                })},
                { 7070, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 4, 10, "Номер лицевого счета", true),
                    new NumberField("phonenumber", 10, 10, "Номер телефона", true)
                })},
                { 7067, new MultiFormModel(new List<IField>
                {
                    new RegexpTextField("account", "^[1-9]{1}[0-9]{0,4}.[1-9]{1}[0-9]{0,3}$", 3, 10, "Номер лицевого счета", true),
                    new HiddenField("iin", "0")
                })},
                { 4010, new MultiFormModel(new List<IField>
                {
                    new NumberField("number", 10, 10, "Номер", true),
                    new NumberField("phonenumber", 10, 10, "Телефон (10 цифр)", true),
                    new HiddenField("sum", "400")
                })},
                { 7001, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 8, 10, "Номер счёта", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Плата за электричество", "0"},
                                {"Плата за подключение","1"},
                                {"Штрафная неустойка","11"}
                            }, "type", "Тип услуги", true
                    ),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Семей", "000"},
                                {"Семипалатинский район", "001"},
                                {"Центральный", "002"},
                                {"Затонский", "003"},
                                {"Ауэзовский", "004"},
                                {"Зайсан", "020"},
                                {"Курчатов", "02"},
                                {"Прииртыш", "02"},
                                {"Бескарагай", "03"},
                                {"Усть-Каменогорск", "030"},
                                {"Октябрьский", "031"},
                                {"Ульбинский", "032"},
                                {"Курчум", "048"},
                                {"Абай", "04"},
                                {"Риддер", "050"},
                                {"Кокпекты", "05"},
                                {"Глубокое", "060"},
                                {"Жарма", "06"},
                                {"Самарка", "070"},
                                {"Шульба", "07"},
                                {"Катон-Карагай", "083"},
                                {"Бородулиха", "08"},
                                {"Серебрянка", "091"},
                                {"Зыряновск", "092"},
                                {"Чарск", "09"},
                                {"Шемонайха", "100"},
                                {"Таврия", "110"},
                                {"Тарбагатай", "120"},
                                {"Левый Берег", "140"},
                                {"Маркаколь", "150"},
                                {"Больше-Нарым", "160"},
                                {"Аягоз", "20"},
                                {"Аксуат", "21"},
                                {"Урджар", "24"},
                                {"Маканчи", "25"}
                            }, "region", "Регион", true
                    )
                })},
                { 7025, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 4, 10, "Номер лицевого счета", true)
                })},
                { 7157, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 4, 10, "Номер лицевого счета", true)
                })},
                { 7095, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 7, 10, "Номер лицевого счета", true)
                })},
                { 7812, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 7, 10, "Номер лицевого счета", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"г. Павлодар", "1"},
                                {"г. Аксу", "3"},
                                {"г. Экибастуз", "4"},
                                {"Железинский РЭС", "101"},
                                {"Иртышский РЭС", "102"},
                                {"Качирский РЭС", "103"},
                                {"Актогайский РЭС", "104"},
                                {"Успенский РЭС", "105"},
                                {"Павлодарский РЭС", "106"},
                                {"Щербактинский РЭС", "107"},
                                {"Лебяжинский РЭС", "108"},
                                {"Баянаульский РЭС", "109"},
                                {"Майский РЭС", "110"},
                                {"Аксуский РЭС", "111"},
                                {"п. Ленинский", "112"}
                            }, "RegionCode", "Регион", true
                    )
                })},
                { 7037, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 4, 8, "Номер счёта", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Физ.лицо", "0"},
                                {"Юр.лицо", "1"}
                            }, "type", "Тип", true
                    )
                })},
                { 7156, new MultiFormModel(new List<IField>
                {
                    new NumberField("number", 6, 6, "Абонентский номер", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Центральный участок", "1"},
                                {"г.Абай", "2"},
                                {"г. Шахтинск", "3"}
                            }, "type", "Регион", true
                    )
                })},
                { 7090, new MultiFormModel(new List<IField>
                {
                    new NumberField("phonenumber", 10, 10, "Номер телефона", true),
                    new NumberField("accountNumber", 1, 10, "Номер счета", true),
                    new NumberField("counter", 1, 10, "Показания счетчика", true)
                })},
                { 7079, new MultiFormModel(new List<IField>
                {
                    new NumberField("accountNumber", 1, 12, "Номер контракта", true),
                    new NumberField("counter", 1, 10, "Показания счетчика", true)
                })},
                { 7080, new MultiFormModel(new List<IField>
                {
                    new NumberField("accountNumber", 1, 12, "Номер контракта", true),
                    new NumberField("counter", 1, 10, "Показания счетчика", true)
                })},
                { 7081, new MultiFormModel(new List<IField>
                {
                    new NumberField("accountNumber", 1, 12, "Номер контракта", true),
                    new NumberField("counter", 1, 10, "Показания счетчика", true)
                })},
                { 7082, new MultiFormModel(new List<IField>
                {
                    new NumberField("account", 1, 14, "Номер контракта", true),
                    new NumberField("counter", 1, 10, "Показания счетчика", true)
                })},
                { 7083, new MultiFormModel(new List<IField>
                {
                    new NumberField("accountNumber", 1, 12, "Номер контракта", true),
                    new NumberField("counter", 1, 10, "Показания счетчика", true)
                })},
                { 4181, new MultiFormModel(new List<IField>
                {
                    new NumberField("phonenumber", 10, 10, "Номер телефона\nплательщика", true),
                    new NumberField("iin", 12, 12, "ИИН", true),
                    new TextField("drvlicense", 3, 20, "№ водительского\n удостоверения", true),
                    new HiddenField("anch", "2")
                })},
                { 4182, new MultiFormModel(new List<IField>
                {
                    new NumberField("phonenumber", 10, 10, "Номер телефона\nплательщика", true),
                    new NumberField("iin", 12, 12, "ИИН", true),
                    new TextField("series", 1, 5, "Серия протокола", true),
                    new TextField("number", 3, 20, "Номер протокола", true),
                    new RegexpTextField("date", "^[0-9]{4}-[0-9]{2}-[0-9]{2}$", 10, 10, "Дата выдачи протокола\n(ГГГГ-ММ-ДД)", true),
                    new HiddenField("anch", "3")
                })},
                { 4183, new MultiFormModel(new List<IField>
                {
                    new NumberField("phonenumber", 10, 10, "Номер телефона\nплательщика", true),
                    new NumberField("iin", 12, 12, "ИИН", true),
                    new TextField("regnumber", 3, 15, "Гос. номер", true),
                    new TextField("techpassport", 3, 15, "Тех. паспорт", true),
                    new HiddenField("anch", "4")
                })},
                { 4200, new MultiFormModel(new List<IField>
                {
                    new NumberField("phonenumber", 10, 10, "Телефон\n(для сдачи)", true),
                    new NumberField("account", 10, 10, "Номер траспортной карты", true),
                        new HiddenField("sum", "9500")
                })},
                { 7118, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 1, 32,"Номер лицевого счета", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Зеренда ПЭУ","1"},
                                {"Зеренда РЭС","2"},
                                {"Аксу","3"},
                                {"Бестобе","4"},
                                {"Кокшетау ГорЭлектроСеть","5"}},
                            "Region", "Выбор услуги (региона)", true
                    )
                })},
                { 7195, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 1, 32,"Номер лицевого счета", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Рузаевка","9"},
                                {"Чистополь","10"},
                                {"Тайынша","11"},
                                {"Келеровка","12"},
                                {"Чикалово","13"},
                                {"Акжарский РЭС","14"},
                                {"Ленинградское","15"},
                                {"Уалихановский РЭС","16"},
                                {"Володаровка","17"},
                                {"Арык","18"},
                                {"Целина","19"}},
                            "Region", "Выбор услуги (региона)", true
                    )
                })},
                { 7127, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 1, 32,"Номер лицевого счета", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Щучинск горсеть","6"},
                                {"Щучинск сельск","7"},
                                {"Енбекшелдерский","8"}},
                            "Region", "Выбор услуги (региона)", true
                    )
                })},
                { 7844, new MultiFormModel(new List<IField>
                {
                    new TextField("ChildName", 1, 64, "Ф.И.О. ребёнка", true),
                    new NumberField("Course", 1, 32, "Курс", true),
                    new NumberField("Section", 1, 32, "Кружок", true),
                    new NumberField("Group", 1, 32, "Группа", true),
                    new TextField("Period", 1, 32, "Период", true)
                })},
                { 7859, new MultiFormModel(new List<IField>
                {
                    new TextField("ChildName", 1, 64, "Ф.И.О. ребёнка", true),
                    new NumberField("ChildIIN", 12, 12, "ИНН ребёнка", true),
                    new TextField("Group", 1, 32, "Группа", true)
                })},
                { 7858, new MultiFormModel(new List<IField>
                {
                    new TextField("Child", 1, 64, "Ф.И.О. ребёнка", true),
                    new TextField("Parent", 1, 32, "Ф.И.О. родителя", true),
                    new NumberField("Class", 1, 32, "Класс обучения", true),
                    new TextField("Section", 1, 32, "Секция", true),
                    new TextField("Group", 1, 32, "Группа", true)
                })},
                { 7856, new MultiFormModel(new List<IField>
                {
                    new TextField("Booking", 1, 32, "Номер заказа", true),
                    new TextField("PayerName", 1, 32, "Фамилия", true)
                })},
                { 7800, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 1, 20,"Номер лицевого счета", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"ГЦТ Астанателеком","1"},
                                {"Карагандинская ОДТ","2"},
                                {"Актюбинская ОДТ","3"},
                                {"Атырауская ОДТ","4"},
                                {"Павлодарская ОДТ","5"},
                                {"ЮК ОДТ","6"},
                                {"Костанайская ОДТ","8"},
                                {"СК ОДТ","9"},
                                {"Акмолинская ОДТ","10"},
                                {"Мангистауская ОДТ","11"},
                                {"ВК ОДТ (Усть-Каменогорск)","12"},
                                {"ЗК ОДТ","13"},
                                {"Жамбылская ОДТ","14"},
                                {"Кызылординская ОДТ","15"},
                                {"Алматинская ОДТ","16"},
                                {"ГЦТ Алматытелеком","17"},
                                {"ВК ОДТ (Семипалатинск)","18"}},
                            "Region", "Выбор услуги (региона)", true
                    )
                })},
                { 7803, new MultiFormModel(new List<IField>
                {
                    new NumberField("Account", 4, 10, "Номер лицевого счета", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"ГЦТ Астанателеком","1"},
                                {"Карагандинская ОДТ","2"},
                                {"Актюбинская ОДТ","3"},
                                {"Атырауская ОДТ","4"},
                                {"Павлодарская ОДТ","5"},
                                {"ЮК ОДТ","6"},
                                {"Костанайская ОДТ","8"},
                                {"СК ОДТ","9"},
                                {"Акмолинская ОДТ","10"},
                                {"Мангистауская ОДТ","11"},
                                {"ВК ОДТ (Усть-Каменогорск)","12"},
                                {"ЗК ОДТ","13"},
                                {"Жамбылская ОДТ","14"},
                                {"Кызылординская ОДТ","15"},
                                {"Алматинская ОДТ","16"},
                                {"ГЦТ Алматытелеком","17"},
                                {"ВК ОДТ (Семипалатинск)","18"}},
                            "Region", "Выбор услуги (региона)", true
                    )
                })},
                { 7818, new MultiFormModel(new List<IField>
                {
                    new NumberField("ClientIIN", 12, 12, "ИИН клиента:", true),
                    new RegexpTextField("Agreement", "^[0-9]{3,4}\\/[0-9]{2}\\/[0-9]{2}\\/[0-9]{4}$", 14, 15, "Номер лицевого счета:\nФормат ввода: 9999/99/99/9999", true)
                })},
                { 7815, new MultiFormModel(new List<IField>
                {
                    new NumberField("IIN", 12, 12, "ИИН клиента:", true),
                    new TextField("Account", 12, 12, "Номер договора:", true)
                })},
                { 7026, new MultiFormModel(new List<IField>
                {
                    new TextField("Account", 9, 9, "Номер лицевого счета:\nФормат ввода: 999999.00", true),
                    new EnumField(
                            new Dictionary<string, string>(){
                                {"Вывоз мусора", "2"},
                                {"Услуги КСК (Содержание жилья)", "3"},
                                {"Аварийно-диспетчерская служба", "4"},
                                {"Обслуживание домофона", "5"},
                                {"Уборка подъезда", "6"},
                                {"Услуги лифта", "7"},
                                {"Услуги модернизации жилья", "8"}},
                            "ServiceCode", "Выбор услуги", true
                    )
                })},
                { 4201, new MultiFormModel(new List<IField>
                {
                        new NumberField("phonenumber", 10, 10, "Телефон\n(для сдачи)", true),
                        new NumberField("account", 10, 10, "Номер траспортной карты", true),
                        new HiddenField("sum", "7500")
                })}

            };
        }

        /// <summary>
        /// Returns true only when visualizationId is a key of the table. For example, 4115 gives
        /// true, while 4114, 0 or any negative id gives false, because none of those appear in the
        /// initializer. The method has no other side effect, except that the first call on the
        /// class runs the static constructor. GetModel uses this same test to decide whether to
        /// return null.
        /// </summary>
        public static bool IsMultiform(long visualizationId)
        {
            // The literals in the initializer are int values widened to long keys, so a lookup
            // such as 7001L matches the entry written as 7001. The lookup is an exact match on the
            // whole number: no range or prefix matching is done, so 101193 and 101194 are
            // unrelated keys.
            return Dictionary.ContainsKey(visualizationId);
        }

        /// <summary>
        /// Returns the same stored MultiFormModel reference every time for a given id, not a fresh
        /// copy. Any state a caller changes on that instance or its fields is therefore seen by
        /// every later caller of the same id. Different ids always return different instances, even
        /// when their field lists look the same. Unknown ids return null instead of throwing.
        /// </summary>
        public static MultiFormModel GetModel(long visualizationId)
        {
            // This reuses IsMultiform, so an id counts as a multi-field form here in exactly the
            // cases where IsMultiform reports true. Calling IsMultiform first and then GetModel
            // does the same key test twice, with the same result.
            if (!IsMultiform(visualizationId))
            {
                // Null is the only signal that the id has no multi-field layout; no exception is
                // thrown for unknown, zero or negative ids. Callers that skip IsMultiform must
                // check the result for null before using it.
                return null;
            }

            // The indexer cannot throw KeyNotFoundException here. The key was confirmed on the
            // line above, and no member of the class adds or removes entries after the static
            // constructor finishes. With 4010, for example, this returns the model holding the two
            // number fields and the hidden "sum" field with the fixed string "400".
            return Dictionary[visualizationId];
        }
    }
}
