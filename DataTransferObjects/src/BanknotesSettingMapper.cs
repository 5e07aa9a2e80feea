/*
 * Requests banknote settings for one terminal ID; Process stores the response's dictionary of int
 * keys to flags in Answer.
 */
using System;
using System.Collections.Generic;

namespace DataTransferObjects
{
   public class BanknotesSettingMapper : ITypeDTOMapper
   {
       #region Переменные

       Request_BanknotesSetting adReq;

       #endregion Переменные

       public Dictionary<int, bool> Answer { get; set; }

       public BanknotesSettingMapper(long terminal_id)
       {
         adReq = new Request_BanknotesSetting(terminal_id);
       }
      
       #region ITypeDTOMapper Members

       public virtual BaseDTO getDTO()
       {
           return adReq;
       }

       public void Process(BaseDTO dto)
       {
           Response_BanknotesSetting resp = dto as Response_BanknotesSetting;
           if (resp == null)
           {
               throw new ArgumentException("Неверный аргумент");
           }
           // Answer receives the response's own dictionary reference, not a copy, so later edits
           // through either object are seen by both.
           Answer = resp.Answer;
       }

       #endregion
   }

}
