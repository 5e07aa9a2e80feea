/*
 * Computes and checks an MD5 signature over an encashment's nominal counts, followed by a fixed
 * key and the terminal ID. GetSign always builds a nine-field text. CheckSign accepts either that
 * nine-field text or, when the eighth and ninth nominals are both zero, a seven-field text. Both
 * methods must format the text exactly alike, or valid signatures stop matching.
 */
using System.Data.SqlClient;
using ClientServer;
using pelranix;
using devices;

namespace windows.Encashments
{
    public class EncashmentSigner
    {
        public static string GetSign(EncashmentTerminal encashment, long terminalID)
        {
                 

                // For nominals 1 to 9 this gives "N1-1, N2-2, …, N9-9", with the key and then the
                // terminal ID appended and no separator between them.
                string signData = string.Format("N1-{0}, N2-{1}, N3-{2}, N4-{3}, N5-{4}, N6-{5}, N7-{6}, N8-{7}, N9-{8}",
                                   encashment.Nominal1, encashment.Nominal2, encashment.Nominal3, encashment.Nominal4,
                                   encashment.Nominal5, encashment.Nominal6, encashment.Nominal7, encashment.Nominal8, encashment.Nominal9) +privateKey+terminalID;
                return Security.Get_MD5(signData);
        }

 
        public static bool CheckSign(EncashmentTerminal encashment, long terminalID)
        {
            string legacySignData = string.Format("N1-{0}, N2-{1}, N3-{2}, N4-{3}, N5-{4}, N6-{5}, N7-{6}",
                                   encashment.Nominal1, encashment.Nominal2, encashment.Nominal3, encashment.Nominal4,
                                   encashment.Nominal5, encashment.Nominal6, encashment.Nominal7) + privateKey + terminalID;
            string signData = string.Format("N1-{0}, N2-{1}, N3-{2}, N4-{3}, N5-{4}, N6-{5}, N7-{6}, N8-{7}, N9-{8}",
                               encashment.Nominal1, encashment.Nominal2, encashment.Nominal3, encashment.Nominal4,
                               encashment.Nominal5, encashment.Nominal6, encashment.Nominal7, encashment.Nominal8, encashment.Nominal9) + privateKey + terminalID;
            // The seven-field form is tried only when N8 and N9 are both 0, so a Sign computed
            // over the first seven nominals still verifies.
            if (encashment.Nominal8 == 0 && encashment.Nominal9 == 0 && Security.Get_MD5(legacySignData) == encashment.Sign)
            {
                return true;
            }
            // Otherwise the stored Sign must equal the nine-field hash that GetSign produces.
            if (Security.Get_MD5(signData) == encashment.Sign)
            {
                return true;
            }
            return false;         
        }

        /// <summary>
        /// Both methods use this shared key, so changing it invalidates every existing signature.
        /// </summary>
        static readonly string privateKey = "PRIVATE_KEY_PLACEHOLDER";
 

    }
}
