using System;

namespace DataTransferObjects
{
    /// <summary>
    /// Класс - конвертор (Mapper) задач для классов DTO и их ответов.
    /// Конкретно - заводской номер платежного киоска.
    /// </summary>
    public class GetFiscalCheckMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetFiscalCheck Req;

        #endregion Переменные

        public string KSFactoryNumber { get; set; }

        /// <summary>
        /// Класс - конвертор (Mapper) задач для классов DTO и их ответов.
        /// Конкретно - заводской номер платежного киоска.
        /// </summary>
        public GetFiscalCheckMapper(long TerminalID)
        { Req = new Request_GetFiscalCheck(TerminalID); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        /// <summary>
        /// A reply of any other response type, or null, is rejected with ArgumentException, and
        /// KSFactoryNumber keeps its old value.
        /// </summary>
        public void Process(BaseDTO dto)
        {
            Response_GetFiscalCheck resp = dto as Response_GetFiscalCheck;
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            // This may be null if the reply carried no number.
            KSFactoryNumber = resp.KSFactoryNumber;
        }

        #endregion
    }
}
