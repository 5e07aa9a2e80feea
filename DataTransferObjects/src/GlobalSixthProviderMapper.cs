/*
 * Requests, for one terminal ID, a single string held in the response's Top6Provider, and keeps it
 * under the same name after Process.
 */
using System;

namespace DataTransferObjects
{
    public class GlobalSixthProviderMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GlobalSixthProvider Req;

        #endregion Переменные

        public string Top6Provider { get; set; }
     

        public GlobalSixthProviderMapper(long terminal_id)
        { Req = new Request_GlobalSixthProvider(terminal_id); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GlobalSixthProvider resp = dto as Response_GlobalSixthProvider;
            // Any input other than this response type, null included, throws ArgumentException,
            // and the string stays null if never set.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Top6Provider = resp.Top6Provider;
        }

        #endregion
    }
}
