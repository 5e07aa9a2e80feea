/*
 * Builds an argument-free request for the last chat messages; Process stores the response's string
 * array in Answer.
 */
using System;


namespace DataTransferObjects
{
    public class GetLastChatMessagesMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetLastChatMessages Req;

        #endregion Переменные

        public string[] Answer { get; set; }

        public GetLastChatMessagesMapper()
        { Req = new Request_GetLastChatMessages(); }
       
        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetLastChatMessages resp = dto as Response_GetLastChatMessages;
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            // The array reference is shared with the response, and Answer stays null if Process
            // never succeeds.
            Answer = resp.Answer;
        }

        #endregion
    }
}
