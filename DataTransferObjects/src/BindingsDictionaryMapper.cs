using System;
using ClientServer;

namespace DataTransferObjects
{
    /// <summary>
    /// Читать дамп таблицы банковских привязок
    /// </summary>
    public class BindingsDictionaryMapper : ITypeDTOMapper
    {
        private Request_BindingsDictionary adReq;

        // Данные ответа
        public string Answer { get; set; }

        /// <summary>
        /// Этот метод предназначен для чтения дампа таблицы банковских привязок
        /// </summary>
        /// <param name="part_number">Номер порции дампа</param>
        /// <param name="buffer_size">Размер порции дампа</param>
        public BindingsDictionaryMapper(int part_number, int buffer_size)
        {
            adReq = new Request_BindingsDictionary(part_number, buffer_size);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            // A null or mismatched response throws ArgumentException and leaves Answer as it was.
            Response_BindingsDictionary response = dto as Response_BindingsDictionary;
            if (response == null)
                throw new ArgumentException("Неверный аргумент");
            // Answer holds only this portion; the caller joins the portions.
            this.Answer = response.Answer;
        }
    }
}
