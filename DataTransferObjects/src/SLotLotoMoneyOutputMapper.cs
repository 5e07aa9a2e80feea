/*
 * Requests, for one terminal ID, a dictionary of string keys to flags, and Process stores the
 * response's dictionary in Dict.
 */
using System;
using System.Collections.Generic;

namespace DataTransferObjects
{
    public class SlotLotoMoneyOutputMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_SlotLotoMoneyOutput Req;

        #endregion Переменные

        public Dictionary<string, bool> Dict { get; set; }

        public SlotLotoMoneyOutputMapper(long TerminalID)
        { Req = new Request_SlotLotoMoneyOutput(TerminalID); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_SlotLotoMoneyOutput resp = dto as Response_SlotLotoMoneyOutput;
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            // Dict is the response's own dictionary instance, so changes through one are visible
            // through the other.
            Dict = resp.Dict;
        }

        #endregion
    }
}
