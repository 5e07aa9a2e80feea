/*
 * An open trader deal: deal id, amount, integer factor, currency type and the buy rate.
 */
namespace ClientServer.RenneBex
{
    public class TraderOpenDeal
    {
        public virtual long DealID { set; get; }
        public virtual decimal Amount { set; get; }
        public virtual int Factor { set; get; }
        public virtual int CurrencyType { set; get; }
        public virtual decimal BuyCurrencyRate { set; get; }
    }
}
