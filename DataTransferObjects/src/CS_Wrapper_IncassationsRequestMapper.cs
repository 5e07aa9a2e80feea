/*
 * Reports encashment records to the server. One mapper sends Encashment items and the other sends
 * EncashmentCoin items, and each reads back a map from DateTime to bool. The list goes to the
 * request constructor once; getDTO then returns that request, and Process accepts only the
 * matching response type.
 */
using System;
using System.Collections.Generic;
using ClientServer;
using Encashments;

namespace DataTransferObjects
{
    public class IncassationsRequestMapper : ITypeDTOMapper
    {
        private Request_Incassations Req;
        /// <summary>
        /// Null until Process runs; after that it holds the DateTime-keyed flags from the reply.
        /// </summary>
        public Dictionary<DateTime, bool> Answer { get; set; }

        public IncassationsRequestMapper(List<Encashments.Encashment> items)
        {
            Req = new Request_Incassations(items);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_Incassations resp = dto as Response_Incassations;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }

    public class IncassationsCoinRequestMapper : ITypeDTOMapper
    {
        private Request_IncassationsCoin Req;
        /// <summary>
        /// Same DateTime-to-bool shape as IncassationsRequestMapper.Answer, but filled only from a
        /// Response_IncassationsCoin.
        /// </summary>
        public Dictionary<DateTime, bool> Answer { get; set; }

        public IncassationsCoinRequestMapper(List<Encashments.EncashmentCoin> items)
        {
            Req = new Request_IncassationsCoin(items);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_IncassationsCoin resp = dto as Response_IncassationsCoin;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }






}
