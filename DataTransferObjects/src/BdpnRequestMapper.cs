/*
 * Sends one account string in a Bdpn request; Process takes the boolean Answer and the ServiceId
 * string from the matching response.
 */
using System;

using ClientServer; 

namespace DataTransferObjects
{
   public class BdpnRequestMapper : ITypeDTOMapper
   {
       #region Переменные

       Request_Bdpn adReq;

       #endregion Переменные


       public bool Answer { get; set; }
       public string ServiceId { get; set; }
       public BdpnRequestMapper(string account)
       {
         adReq = new Request_Bdpn(account);
       }

       #region ITypeDTOMapper Members

       public virtual BaseDTO getDTO()
       {
           return adReq;
       }

       public void Process(BaseDTO dto)
       {
           Response_Bdpn resp = dto as Response_Bdpn;
           // Both values are read only after this type check, so a rejected DTO changes neither
           // property.
           if (resp == null)
           {
               throw new ArgumentException("Неверный аргумент");
           }
           Answer = resp.Answer;
           ServiceId = resp.ServiceId;
       }

       #endregion
   }

}
