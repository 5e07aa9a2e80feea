using System;
using ClientServer;

namespace DataTransferObjects
{
    /// <summary>
    /// Этот класс отвечает за посылку запроса на отправку ткекста электронной почтой
    /// </summary>
    public class EmailCheckMapper : ITypeDTOMapper
    {
        /// <summary>
        /// Answer is false until Process accepts a matching response, so false may also mean no
        /// reply was processed.
        /// </summary>
        private Request_EmailCheck adReq;

        // Данные ответа
        public bool Answer { get; set; }

        /// <summary>
        ///  Этот метод предназначен для отправки текста электронной почтой
        /// </summary>
        /// <param name="email">адрес</param>
        /// <param name="checkText">текст</param>
        public EmailCheckMapper(string email, string checkText)
        {
            // The address and text go into the request unchecked here.
            adReq = new Request_EmailCheck(email, checkText);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            // A null or mismatched response throws ArgumentException instead of reporting false.
            Response_EmailCheck response = dto as Response_EmailCheck;
            if (response == null)
                throw new ArgumentException("Неверный аргумент");
            this.Answer = response.Answer;
        }
    }
}
