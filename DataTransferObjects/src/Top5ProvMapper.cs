/*
 * Requests the five top provider ids for a terminal. Each slot is a nullable long, so fewer than
 * five entries can be shown as nulls.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class Top5ProvMapper : ITypeDTOMapper
    {
        private Request_Top5Prov Req;
        public long? Top1 { get; set; }
        public long? Top2 { get; set; }
        public long? Top3 { get; set; }
        public long? Top4 { get; set; }
        public long? Top5 { get; set; }

        public Top5ProvMapper(long terminal_id)
        {
            Req = new Request_Top5Prov(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_Top5Prov resp = dto as Response_Top5Prov;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            // The slots are copied one by one from a single reply, and all five stay null until
            // Process runs.
            this.Top1 = resp.Top1;
            this.Top2 = resp.Top2;
            this.Top3 = resp.Top3;
            this.Top4 = resp.Top4;
            this.Top5 = resp.Top5;
        }
    }
}
