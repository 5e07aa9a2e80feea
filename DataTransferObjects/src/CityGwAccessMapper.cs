/*
 * Requests a yes or no Answer for one terminal ID and, through Process, copies it from the
 * matching response.
 */
using System;


namespace DataTransferObjects
{
    public class CityGwAccessMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_CityGwAccess adReq;

        #endregion Переменные

        public bool Answer { get; set; }

        public CityGwAccessMapper(long terminal_id)
        {
            adReq = new Request_CityGwAccess(terminal_id);
        }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_CityGwAccess resp = dto as Response_CityGwAccess;
            // Until a matching response is processed, Answer keeps the bool default of false; null
            // or a foreign DTO throws.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Answer = resp.Answer;
        }

        #endregion
    }
}
