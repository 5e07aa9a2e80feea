/*
 * Sends a predprocessing request for one terminal ID and, once Process receives the matching
 * response, exposes its boolean Answer.
 */
using System;


namespace DataTransferObjects
{
    public class QiwiPredprocessingMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_QiwiPredprocessing adReq;

        #endregion Переменные


        public bool Answer { get; set; }

        public QiwiPredprocessingMapper(long terminal_id)
        { adReq = new Request_QiwiPredprocessing(terminal_id);
        }
       
        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_QiwiPredprocessing resp = dto as Response_QiwiPredprocessing;
            // Answer reads false before that; a null or other DTO type throws ArgumentException
            // and leaves it unchanged.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Answer = resp.Answer;
        }

        #endregion
    }

}
