/*
 * Requests a registry setting for one terminal ID; Process copies the response's string Answer.
 */
using System;

namespace DataTransferObjects
{
   public class RegistrySettingMapper : ITypeDTOMapper
   {
       #region Переменные

       Request_RegistrySetting adReq;

       #endregion Переменные

       public string Answer { get; set; }

       public RegistrySettingMapper(long terminal_id)
       {
         adReq = new Request_RegistrySetting(terminal_id);
       }
      
       #region ITypeDTOMapper Members

       public virtual BaseDTO getDTO()
       {
           return adReq;
       }

       public void Process(BaseDTO dto)
       {
           // The check covers both null and a wrong DTO type, and in either case Answer stays as
           // it was, null if never set.
           Response_RegistrySetting resp = dto as Response_RegistrySetting;
           if (resp == null)
           {
               throw new ArgumentException("Неверный аргумент");
           }
           Answer = resp.Answer;
       }

       #endregion
   }

}
