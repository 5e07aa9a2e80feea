/*
 * Requests, for one terminal ID, an array of longs and keeps the response's array as
 * MoreTopProvider.
 */
using System;

namespace DataTransferObjects
{
    public class MoreTopProviderMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_MoreTopProvider Req;

        #endregion Переменные

        public long[] MoreTopProvider { get; set; }


        public MoreTopProviderMapper(long terminal_id)
        { Req = new Request_MoreTopProvider(terminal_id); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_MoreTopProvider resp = dto as Response_MoreTopProvider;
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            // The property takes the response's array reference, so both objects share one
            // instance; it stays null until this runs.
            this.MoreTopProvider = resp.MoreTopProvider;
        }

        #endregion
    }
}
