using System;


namespace DataTransferObjects
{
    /// <summary>
    /// Класс - конвертор (Mapper) задач для классов DTO и их ответов.
    /// Запрос города по привязке терминала.
    /// </summary>
    public class TerminalCityMapper : ITypeDTOMapper
    {
        #region Переменные

        /// <summary>
        /// A single request object is created in the constructor and returned unchanged by every
        /// getDTO call.
        /// </summary>
        Request_TerminalCity Req;

        #endregion Переменные

        /// <summary>
        /// Название города с кодом возможно.
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// Класс - конвертор (Mapper) задач для классов DTO и их ответов.
        /// Запрос города по привязке терминала.
        /// </summary>
        public TerminalCityMapper(long terminalId)
        { Req = new Request_TerminalCity(terminalId); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        /// <summary>
        /// Throws ArgumentException for a null or mismatched reply. City is written only after the
        /// type check succeeds.
        /// </summary>
        public void Process(BaseDTO dto)
        {
            Response_TerminalCity resp = dto as Response_TerminalCity;
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            // Copied exactly as received; no parsing of any code in the city string is done here.
            City = resp.City;
        }

        #endregion
    }
}
