/*
 * Requests the logged-in users without arguments; Process copies the response's string array into
 * Answer.
 */
using System;


namespace DataTransferObjects
{
    public class GetLoggedInUsersMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetLoggedInUsers Req;

        #endregion Переменные

        public string[] Answer { get; set; }

        public GetLoggedInUsersMapper()
        { Req = new Request_GetLoggedInUsers(); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetLoggedInUsers resp = dto as Response_GetLoggedInUsers;
            // The cast check keeps Answer untouched when a foreign or null DTO comes in; it stays
            // null until a match is processed.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Answer = resp.Answer;
        }

        #endregion
    }
}
