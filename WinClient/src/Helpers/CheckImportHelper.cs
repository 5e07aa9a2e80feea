/*
 * Builds the receipt export lines for one payment, each as a label, a '#' separator and a value,
 * with amounts formatted by CheckImportSumConverter.
 */
using System.Collections.Generic;
using WinClient.DataLayer;

namespace WinClient.Helpers
{
    public static class CheckImportHelper
    {
        public static List<string> GetTextCheck(PaymentDto obj, string providerName)
        {
            List<string> lst = new List<string>();

            string amount = CheckImportSumConverter.Convert(obj.AmountFrom);
            string siteComission = CheckImportSumConverter.Convert(obj.AmountTo);
            // The commission is AmountFrom minus AmountTo. For example, 100 received and 97
            // credited gives a commission of 3, while siteComission, shown as "На счет", holds 97.
            string providerComission = CheckImportSumConverter.Convert(obj.AmountFrom - obj.AmountTo);
            
            // Date and time are joined with 'T' into the form yyyy-MM-ddTHH:mm:ss.
            lst.Add(string.Format("Дата:#{0}", obj.ReceiptDateTime.ToString("yyyy-MM-dd") + "T" + obj.ReceiptDateTime.ToString("HH:mm:ss")));
            lst.Add(string.Format("Номер чека:#{0}", obj.ReceiptNumber));
            lst.Add(string.Format("Провайдер:#{0}", providerName));
            lst.Add(string.Format("Номер/Счет:#{0}", obj.AccountNumber));
            lst.Add(string.Format("Получено от клиента:#{0}", amount));
            lst.Add(string.Format("Комиссия:#{0}", providerComission));
            lst.Add(string.Format("На счет:#{0}", siteComission));

            return lst;
        }
    }
}
