/*
 * Serializable model for a fiscal income operation. It carries the account, a change amount as a
 * whole Int64, commodity items and payments, owner, user and password values, and transaction,
 * collation, kkm and kkm cashier ids. It also holds the operation time as text, the currency and
 * whether a printer is available.
 */
using System;
using System.Xml.Serialization;
using ClientServer.KzFiscalization.DTO;
using System.ServiceModel;

namespace ClientServer.KzFiscalization.DTO
{
    [Serializable]
    public class KzFiscalIncome
    {
        public String accountNumber { get; set; }

        public Int64 changeAmount { get; set; }

        public KzFiscalCommodity[] commodityItems { get; set; }

        public KzFiscalPayment[] payments { get; set; }

        public String ownerId { get; set; }

        public String userId { get; set; }

        public String password { get; set; }

        public String transactionId { get; set; }

        public String collationId { get; set; }

        public String kkmId { get; set; }

        public String kkmCashierId { get; set; }

        public String operationDateTime { get; set; }

        public String currency { get; set; }

        public Boolean isPrinterAvailable { get; set; }
   }
}
