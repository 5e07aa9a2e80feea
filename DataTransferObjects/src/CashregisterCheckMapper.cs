using System;
using System.Collections.Generic;
using ClientServer;

namespace DataTransferObjects
{
    /// <summary>
    /// Этот класс отвечает за посылку запроса на сервер фискализации
    /// </summary>
    public class CashregisterCheckMapper : ITypeDTOMapper
    {
        /// <summary>
        /// Unlike the cloud variant, this request carries FiscalSubject items rather than
        /// FiscalCheckPosition.
        /// </summary>
        private Request_CashregisterCheck adReq;

        // Данные ответа
        public string Response { get; set; }

        /// <summary>
        /// Этот метод предназначен для фискализации чека помимо кассового аппарата
        /// </summary>
        /// <param name="terminal_id">id терминала</param>
        /// <param name="transactionId">id транзакции</param>
        /// <param name="subjects">перечисляемое значение: список объектов чека</param>
        public CashregisterCheckMapper(long terminal_id, long transactionId, List<FiscalSubject> subjects)
        {
            adReq = new Request_CashregisterCheck(terminal_id, transactionId, subjects);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            // A null or wrong response type throws ArgumentException, leaving Response as it was.
            Response_CashregisterCheck response = dto as Response_CashregisterCheck;
            if (response == null)
                throw new ArgumentException("Неверный аргумент");
            // The response field is named Answer here but is exposed as Response, matching the
            // other check mappers.
            this.Response = response.Answer;
        }
    }
}
