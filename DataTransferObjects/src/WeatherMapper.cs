/*
 * Requests weather data for a terminal and keeps it as the raw XML string from the reply.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class WeatherMapper : ITypeDTOMapper
    {
        private Request_Weather adReq;
        public string Xml { get; set; }

        public WeatherMapper(long terminal_id)
        {
            adReq = new Request_Weather(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_Weather resp = dto as Response_Weather;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            // Null until a Response_Weather is processed; no parsing is done here.
            Xml = resp.Xml;
        }
    }
}
