/*
 * Fetches parameter tasks for a terminal as a list of ParamsTaskItem values. The request is fixed
 * at construction, and Process copies the list from the reply.
 */
using System;
using System.Collections.Generic;
using ClientServer;

namespace DataTransferObjects
{
    public class ParamsTasksMapper : ITypeDTOMapper
    {
        private Request_ParamsTask adReq;
        /// <summary>
        /// Null until Process runs.
        /// </summary>
        public IList<ParamsTaskItem> Answer { get; set; }

        public ParamsTasksMapper(long terminal_id)
        {
            adReq = new Request_ParamsTask(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_ParamsTask resp = dto as Response_ParamsTask;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }
}
