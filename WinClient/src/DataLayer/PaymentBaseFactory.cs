/*
 * Lazily creates one PaymentBase on the first GetInstance call and returns that stored instance on
 * every later call.
 */
namespace WinClient.DataLayer
{
    public static class PaymentBaseFactory
    {
        private static IPaymentBase PaymentBase { get; set; }
        
        public static IPaymentBase GetInstance()
        {
            return PaymentBase ?? (PaymentBase = new PaymentBase());
        }
    }
}
