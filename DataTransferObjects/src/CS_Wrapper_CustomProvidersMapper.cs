/*
 * Four mappers, each fetching one terminal-keyed collection from the server. Three return lists of
 * CustomProviderCS, CustomProviderMF and CustomProviderMF2 items, and one returns a long-to-bool
 * map for online check number mode. Each class builds its request in its constructor, returns it
 * unchanged from getDTO, and in Process accepts only its own response type before copying Answer
 * across. The classes share no state and differ only in their request, response and Answer types.
 */
using System;
using System.Collections.Generic;
using ClientServer;

namespace DataTransferObjects
{
    /// <summary>
    /// Answer is null until Process has run with a Response_CustomProviders.
    /// </summary>
    public class CustomProvidersMapper : ITypeDTOMapper
    {
        private Request_CustomProviders adReq;
        public IList<CustomProviderCS> Answer { get; set; }

        public CustomProvidersMapper(long terminal_id)
        {
            adReq = new Request_CustomProviders(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_CustomProviders resp = dto as Response_CustomProviders;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }

    /// <summary>
    /// Same shape as CustomProvidersMapper. It accepts only a Response_CustomProvidersMF or a type
    /// derived from it; anything else throws ArgumentException.
    /// </summary>
    public class CustomProvidersMFMapper : ITypeDTOMapper
    {
        private Request_CustomProvidersMF adReq;
        public IList<CustomProviderMF> Answer { get; set; }

        public CustomProvidersMFMapper(long terminal_id)
        {
            adReq = new Request_CustomProvidersMF(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_CustomProvidersMF resp = dto as Response_CustomProvidersMF;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }

    /// <summary>
    /// The third provider variant: Answer holds CustomProviderMF2 items and is null before Process.
    /// </summary>
    public class CustomProvidersMF2Mapper : ITypeDTOMapper
    {
        private Request_CustomProvidersMF2 adReq;
        public IList<CustomProviderMF2> Answer { get; set; }

        public CustomProvidersMF2Mapper(long terminal_id)
        {
            adReq = new Request_CustomProvidersMF2(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_CustomProvidersMF2 resp = dto as Response_CustomProvidersMF2;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }

    public class OnlineCheckNumberModeMapper : ITypeDTOMapper
    {
        private Request_OnlineCheckNumberMode adReq;
        /// <summary>
        /// One bool per long key. The reply decides which keys are present, so reading a missing
        /// key through the indexer raises KeyNotFoundException.
        /// </summary>
        public IDictionary<long,bool> Answer { get; set; }

        public OnlineCheckNumberModeMapper(long terminal_id)
        {
            adReq = new Request_OnlineCheckNumberMode(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_OnlineCheckNumberMode resp = dto as Response_OnlineCheckNumberMode;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }
}
