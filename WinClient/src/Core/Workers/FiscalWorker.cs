/*
 * Prints a fiscal sale receipt on the global fiscal printer, either for a stored payment or for a
 * single product sale passed to the constructor. ExecuteInternal checks that the printer exists
 * and is fiscal, calls OpenCheck with true and then with false, and picks the amounts, section,
 * count and receipt text before sending them in one Payment call. When Payment is set, its
 * amounts, the configured payments section and the text from GetTextCheck replace the constructor
 * values. Every printer failure goes through CheckError, which turns the device state into a
 * readable message and always throws a ServiceException.
 */
using System;
using System.Collections.Generic;
using pelranix;
using WinClient.Core.Exceptions;
using WinClient.DataLayer;
using WinClient.Helpers;
using ClientServer;
using devices;
using ClientSettings = WinClient.Helpers.ClientSettings;

namespace WinClient.Core.Workers
{
    /// <summary>
    /// Фискализация платежа
    /// </summary>
    class FiscalWorker : AbstractWorker
    {
        #region Свойства

        /// <summary>
        /// Payment to fiscalize; when null, ExecuteInternal falls back to the product and cost
        /// given to the constructor.
        /// </summary>
        public PaymentDto Payment { get; set; }

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        protected override string ErrorMessage
        {
            get { return "Ошибка проведения фискального платежа"; }
        }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Read only for PaymentsFiscalSection, and only when Payment is set.
        /// </summary>
        private ClientSettings clientSettings;
        /// <summary>
        /// Section 1 and count 1 stay in force for the parameterless constructor; both are
        /// overwritten whenever Payment is set.
        /// </summary>
        int _fiscalSection = 1;
        int _count = 1;
        string _product;
        decimal _cost;

        /// <summary>
        /// Leaves _product null and _cost zero, so without a Payment this instance would print a
        /// zero-cost sale with an empty product line.
        /// </summary>
        public FiscalWorker()
        {
            clientSettings = new ClientSettings();
        }

        public FiscalWorker(int fiscalSection, int Count, string Product, decimal cost)
        {
            _fiscalSection = fiscalSection;
            _count = Count;
            _product = Product;
            _cost = cost;
            clientSettings = new ClientSettings();
        }
        #endregion

        #region List

        protected override void ExecuteInternal()
        {
            // The printer is taken from global state on each run; a missing printer and a
            // non-fiscal one end in different exception types.
            var fp = GlobalApp.FR;
            if (fp == null)
                throw new Exception("Не удалось инициализировать фискальный регистратор");

            if (!fp.IsFiscal)
                throw new ServiceException("ККМ нефискализирована. Вы можете использовать ККМ как обычный термопринтер", new Exception());

            // A false from either OpenCheck call goes to CheckError, which reports the device
            // state and throws.
            if (!fp.OpenCheck(true))
            {
                CheckError(fp);
                return;
            }

            if (!fp.OpenCheck(false))
            {
                CheckError(fp);
                return;
            }

            string textCheck;
            decimal postedCash;
            decimal postedECash;

            if (this.Payment == null)
            {
                // The product path stamps the current local time and sets both amounts to _cost;
                // for example, a cost of 150 gives 150 and 150.
                textCheck = String.Format("\r\nДата: {0:dd.MM.yyyy HH:mm:ss}\r\nПродажа товара:\r\n{1}", DateTime.Now, _product);
                postedCash = postedECash = _cost;
            }
            else
            {
                // AmountFrom and AmountTo fill the two amounts, and count is forced to 1,
                // discarding any constructor values.
                postedCash = Payment.AmountFrom;
                postedECash = Payment.AmountTo;
                _fiscalSection = clientSettings.PaymentsFiscalSection;
                _count = 1;
                textCheck = GetTextCheck();
            }

            // The third argument is always an empty string.
            var cp = new PrintFiscalCheckParams(
                postedCash, postedECash, string.Empty, textCheck, _fiscalSection, _count);

            fp.Payment(cp);

            // A nonzero LastErrorByte after printing goes to CheckError, which throws, so
            // ResetLastMode runs only after a Payment call with no error byte.
            if (fp.LastErrorByte != 0)
            {
                CheckError(fp);
            }
            fp.ResetLastMode();
        }

        /// <summary>
        /// Builds the receipt text from Payment, the terminal id, agent details and the provider
        /// found by Payment.ServiceID. It is called only on the Payment branch, so Payment is
        /// non-null there, and the provider's label and custom text both come from that lookup.
        /// </summary>
        protected virtual string GetTextCheck()
        {
            var providerItem = WinClient.Helpers.UIDataLayerManagerFactory.GetInstance()
                .GetProviderByServiceId(Payment.ServiceID);

            return ChecksAndText.GetCheckText(
                Payment.TransactionNumber.ToString(),
                Payment.ReceiptNumber.ToString(),
                Payment.ReceiptDateTime,
                Payment.AmountFrom,
                Payment.AmountTo,
                Payment.AccountNumber,
                PersonData.Data.Terminal_id.ToString(),
                providerItem.Label,
                AgentDetailsHelper.PerformerName,
                AgentDetailsHelper.PerformerTynName,
                AgentDetailsHelper.OwnerPhoneName,
                AgentDetailsHelper.AddressName,
                AgentDetailsHelper.AddCheckTextName,
                false,
                false,
                Country.RU,
                0,
                null,
                1,
                string.IsNullOrEmpty(AgentDetailsHelper.SupportPhoneName) ? string.Empty : AgentDetailsHelper.SupportPhoneName,
                CustomProviderHelper.GetCustomProviderTextCheck(providerItem, Payment.AccountNumber), "Default"
                , "Default"
                , false, "", false
                );
        }

        /// <summary>
        /// Starts from a fixed text and appends a reason that depends on the printer type.
        /// </summary>
        private void CheckError(IFiscalPrinter fp)
        {
            string msg = "Невозможно открыть чек продажи в ККМ. ";
            if (fp is BaseYarusDevice)
            {
                // For this device family the high part of FiscalMode chooses the message: 8 maps
                // to the open-receipt text and 3 to the 24-hour shift text. Any other value shows
                // the raw error byte and mode.
                if (fp.FiscalMode.Hi == 8)
                    msg += "Обнаружен ранее открытый чек продажи, необходимо его закрыть";
                else if (fp.FiscalMode.Hi == 3)
                    msg += "Смена превысила 24 часа, необходимо снять Z-Отчет";
                else
                    msg += string.Format("Ошибка={0}; Режим ККМ={1}", fp.LastErrorByte, fp.FiscalMode.ToString());
            }
            else if (fp is BasePayKioskDevice)
            {
                // For this family the error byte itself chooses the message: 0x88 maps to the
                // shift text and 0x9B to the open-receipt text.
                if (fp.LastErrorByte == 0x88)
                    msg += "Смена превысила 24 часа, необходимо снять Z-Отчет";
                else if (fp.LastErrorByte == 0x9B)
                    msg += "Обнаружен ранее открытый чек продажи, необходимо его закрыть";
                else
                    msg += string.Format("Ошибка={0}", fp.LastErrorByte);
            }
            // Other printer types get only the base text. The throw is unconditional, so a caller
            // never continues past this method.
            throw new ServiceException(msg, new Exception());
        }
        #endregion
    }
}
