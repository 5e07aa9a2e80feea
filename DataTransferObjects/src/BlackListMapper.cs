/*
 * Requests a list of account numbers for one terminal ID and stores the response's string array in
 * AccountNumbers.
 */
using System;


namespace DataTransferObjects
{
    public class BlackListMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_BlackList adReq;

        #endregion Переменные

        public string[]  AccountNumbers { get; set; }

        public BlackListMapper(long terminal_id)
        { adReq = new Request_BlackList(terminal_id);
        }
       
        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_BlackList resp = dto as Response_BlackList;
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            // The array is taken by reference, so the mapper and the response share one array
            // instance.
            AccountNumbers = resp.AccountNumbers;
        }

        #endregion
    }

}
