/*
 * Wraps a terminal id in a banner-visibility request; the caller sends the object returned by
 * getDTO, then passes the reply to Process, which copies its boolean into Answer.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class GetChurchBannerVisibilityMapper : ITypeDTOMapper
    {
        private Request_GetChurchBannerVisibility adReq;

        // Данные ответа
        public bool Answer { get; set; }

        public GetChurchBannerVisibilityMapper(long terminal_id)
        {
            adReq = new Request_GetChurchBannerVisibility(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetChurchBannerVisibility response = dto as Response_GetChurchBannerVisibility;
            // A null argument or any other DTO type makes the as-cast yield null, so a mismatched
            // reply is rejected before Answer changes.
            if (response == null)
                throw new ArgumentException("Неверный аргумент");
            this.Answer = response.Answer;
        }
    }
}
