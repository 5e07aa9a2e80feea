/*
 * Signs a payment by applying Security.Get_MD5 to its ToString and to the password, then to their
 * joined results; validation recomputes and compares exactly.
 */
using ClientServer;
using WinClient.DataLayer;

namespace WinClient.Helpers
{
    public class PaymentSigner
    {
        public static string GetSign(PaymentDto obj, string password)
        {
            return Security.Get_MD5(Security.Get_MD5(obj.ToString()) + Security.Get_MD5(password));
        }

        public static bool IsValidSign(PaymentDto obj, string sign, string password)
        {
            return GetSign(obj, password) == sign;
        }

    }
}
