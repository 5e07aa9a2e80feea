namespace pelranix
{
    /// <summary>
    /// Запрос на выдачу из одной кассеты диспенсера
    /// </summary>
    public class DispenseAction
    {
        /// <summary>Номер кассеты</summary>
        public int Index { get; set; }
        public int Nominal { get; set; }
        /// <summary>Сколько купюр выдать</summary>
        public int Count { get; set; }
    }

    /// <summary>
    /// Итог выдачи по одной кассете
    /// </summary>
    public class DispenseResult
    {
        /// <summary>Номер кассеты</summary>
        public int Index { get; set; }
        /// <summary>Вынуто из кассеты</summary>
        public int OutCount { get; set; }
        /// <summary>Выдано клиенту</summary>
        public int UserCount { get; set; }
        /// <summary>Ушло в отбраковку</summary>
        public int RejectCount { get; set; }
    }
}
