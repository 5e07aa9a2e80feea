/*
 * Signs and verifies coin encashment records. It hashes the four nominal counts, a fixed key and
 * the terminal ID with an MD5 helper. Verification rebuilds the same string and compares its hash
 * with the record's Sign field.
 */
using System;
using System.Security.Cryptography;
using ClientServer;

namespace windows.EncashmentsCoin
{
    public class EncashmentCoinSigner
    {
        private static readonly string privateKey = "<signing-key>";

        public static string GetSign(EncashmentCoinTerminal encashment, Int64 terminalID)
        {
            // Example: nominals 5, 0, 2 and 1 give "N1-5, N2-0, N3-2, N4-1". The key and the
            // terminal ID are then appended before hashing.
            var signData = String.Format("N1-{0}, N2-{1}, N3-{2}, N4-{3}", encashment.Nominal1, encashment.Nominal2, encashment.Nominal3, encashment.Nominal4) + privateKey + terminalID; // подписываем все номиналы + экстра ключ

            return ClientServer.Security.Get_MD5(signData);
        }

        public static bool CheckSign(EncashmentCoinTerminal encashment, Int64 terminalID)
        {
            // This must match GetSign's format character for character, or correctly signed
            // records will fail.
            var signData = String.Format("N1-{0}, N2-{1}, N3-{2}, N4-{3}", encashment.Nominal1, encashment.Nominal2, encashment.Nominal3, encashment.Nominal4) + privateKey + terminalID; // подписываем все номиналы + экстра ключ

            // String equality here is ordinal and case-sensitive, so the stored Sign must use the
            // same letter case that Get_MD5 produces.
            if (ClientServer.Security.Get_MD5(signData) == encashment.Sign)
                return true;
            return false;
        }
    }
}
