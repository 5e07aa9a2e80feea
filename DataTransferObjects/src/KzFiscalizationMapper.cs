/*
 * Wraps a single KzFiscalOperation in a fiscalization request and stores the string answer from
 * the matching response; the request is built once in the constructor, and every getDTO call
 * returns that same instance.
 */
using System;
using ClientServer.KzFiscalization.DTO;

namespace DataTransferObjects
{
    public class KzFiscalizationMapper : ITypeDTOMapper
    {
        private Request_KzFiscalization adReq;

        // Данные ответа
        public string Answer { get; set; }

        /// <summary>
        /// Этот метод предназначен для фискализации КЗ
        /// </summary>
        public KzFiscalizationMapper(KzFiscalOperation operation)
        {
            adReq = new Request_KzFiscalization(operation);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_KzFiscalization response = dto as Response_KzFiscalization;
            // Rejects null or foreign DTOs before Answer is touched.
            if (response == null)
                throw new ArgumentException("Неверный аргумент");
            this.Answer = response.Answer;
        }
    }
}
