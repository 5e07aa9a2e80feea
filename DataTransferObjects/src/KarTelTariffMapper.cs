/*
 * Builds a tariff request from a phone number and a tariff code; Process exposes the boolean
 * Answer from the matching response.
 */
using System;
using ClientServer; 

namespace DataTransferObjects
{
   public class KarTelTariffMapper : ITypeDTOMapper
   {
       #region Переменные

       Request_KarTelTariff adReq;

       #endregion Переменные


       public bool Answer { get; set; }

       public KarTelTariffMapper(string phoneNumber, string tariffCode)
       { adReq = new Request_KarTelTariff(phoneNumber, tariffCode);
       }
      
       #region ITypeDTOMapper Members

       public virtual BaseDTO getDTO()
       {
           return adReq;
       }

       public void Process(BaseDTO dto)
       {
           Response_KarTelTariff resp = dto as Response_KarTelTariff;
           // The as cast yields null for both a null DTO and another type, and either way
           // ArgumentException is thrown.
           if (resp == null)
           {
               throw new ArgumentException("Неверный аргумент");
           }
           Answer = resp.Answer;
       }

       #endregion
   }

}
