/*
 * Registers a payment on an online cash register. ExecuteInternal checks the settings, the device
 * and the payment, then builds receipt lines from the payment amounts. It prints the receipt text
 * and sends the lines to the device with tax and agent codes. The device lives in static fields,
 * so every instance shares one device, which the device property creates on first use. A failed
 * initialization sets a static flag that stops any retry. Payment must be assigned before Execute
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using pelranix;
using WinClient.DataLayer;
using WinClient.Helpers;
using Common.Cashregisters;
using WinClient.Core.Exceptions;

namespace WinClient.Core.Workers
{
    class FiscalWorker_Online54 : AbstractWorker
    {
        #region Init

        /// <summary>
        /// Shared by all instances. Only InitDevice assigns it, and it is reset to null when
        /// Initialize throws.
        /// </summary>
        private static devices.Kit_Online dev;
        private static bool fz54=false;
        private WinClient.Helpers.ClientSettings clientSettings;
        /// <summary>
        /// Once true it stays true for the process lifetime, so the device property returns null
        /// from then on without another attempt.
        /// </summary>
        private static Boolean InitError = false;
        /// <summary>
        /// Set only in the constructor, when the device exists and reports fiscalized; nothing here
        /// sets it back to false.
        /// </summary>
        private static Boolean _ready = false;
        
        public FiscalWorker_Online54()
        {
            clientSettings = new WinClient.Helpers.ClientSettings();
            
            // Reading device here triggers InitDevice on the first construction, so creating a
            // worker may already open the configured port.
            if((device!=null)&&(device.IsFiscalized))
            {
                _ready = true;
            }
        }


        public PaymentDto Payment { get; set; } 

        #endregion


        private devices.Kit_Online device
        {
            get
            {
                // Both conditions are needed: checking only for a null dev would retry a device
                // that already failed, and checking only InitError would skip the first creation.
                if (!InitError && dev == null)
                {
                    InitDevice();
                }

                return dev;
            }
        }

        #region Device Interface

        private void InitDevice()
        {
                // dev is assigned before Initialize, so the device property used on the next line
                // returns this object instead of calling InitDevice again.
                dev = new devices.Kit_Online(clientSettings.FiscalOnlinePort54, null);

                try
                {
                    // Any exception from Initialize, cash register specific or not, leaves dev
                    // null and InitError set, which the device property then treats as final.
                    device.Initialize();
                }
                catch (Common.Cashregisters.CashregisterException)
                {
                    InitError = true;
                    dev = null;
                }
                catch(Exception)
                {
                    InitError = true;
                    dev = null;
                }

        }

        public Boolean IsFiscalized
        {
            get
            {
                // Reads dev directly, so unlike the device property it never starts initialization
                // and reports false before the device exists.
                if ((dev != null) && (dev.IsFiscalized))
                    return true;
                else return false;

            }
        }

        public static  bool Ready
        {
            get
            {
                return _ready;
            }
        }
        public bool TaxAgentCompare(byte tax, byte agent)
        {
            return device.TaxAgentCompare(tax, agent);
        }

        public CashregisterStateEnum Validate()
        {
            return device.Validate();
        }

        public Boolean OpenSessionManual(out String err)
        {
            err = String.Empty;
            // Only the Nothing state counts as success. Any other state returns false with err
            // left empty, while a CashregisterException returns false with its message in err. The
            // two methods below map results the same way.
            try
            {
                var result = device.OpenSessionManual();
                if (result == CashregisterStateEnum.Nothing)
                    return true;
                else return false;
            }
            catch (CashregisterException ex)
            {
                err = ex.Message;
            }
            return false;
        }

        public Boolean CloseSessionManual(out String err)
        {
            err = String.Empty;
            try
            {
                var result = device.CloseSessionManual();
                if (result == CashregisterStateEnum.Nothing)
                    return true;
                else return false;
            }
            catch (CashregisterException ex)
            {
                err = ex.Message;
            }
            return false;
        }

        public Boolean MoneyCountersPrint(out String err)
        {
            err = String.Empty;
            try
            {
                var result = device.MoneyCountersPrint();
                if (result == CashregisterStateEnum.Nothing)
                    return true;
                else return false;
            }
            catch (CashregisterException ex)
            {
                err = ex.Message;
            }
            return false;
        }

        #endregion

        protected override string ErrorMessage
        {
            get { return "Ошибка регистрации продажи в онлайн ККТ"; }
        }

        protected override void ExecuteInternal()
        {

            // Each check throws a ServiceException. The device check is what first creates the
            // device if no constructor did.
            if ((clientSettings.IsFiscalOnline54) == false)
                throw new ServiceException("Укажите настрйоки онлайн-фискализации");
            
            if (device==null)
                throw new ServiceException("Не удалось нициализировать ККТ");

            if (device.IsFiscalized == false)
                throw new ServiceException("ККТ не зарегистрирована в ФНС");

            if (Payment == null)
                throw new ServiceException("Не задан объект Payment");

            // Looked up here only to fail early; GetCalulationSubjects and GetTextCheck each look
            // the provider up again.
            var provider = UIDataLayerManagerFactory.GetInstance().GetProviderByServiceId(Payment.ServiceID);

            if (provider == null)
                throw new ServiceException("Не определен объект Provider");

            var calc =GetCalulationSubjects(clientSettings.NdsRate);
            var text = GetTextCheck();

            device.PrintSingleLine(text);
            // The receipt text has already gone out through PrintSingleLine, so Check receives an
            // empty string as its text.
            text = String.Empty;
            // Negative settings are clamped to zero before the byte cast; for example, a TaxMode
            // of -1 becomes 0 and 3 stays 3.
            Byte tax = (Byte)((clientSettings.TaxMode<0)?0:clientSettings.TaxMode);
            Byte agent = (Byte)((clientSettings.AgentType<0) ? 0 : clientSettings.AgentType);

            device.Check(calc, text, agent, tax);
        }

        /// <summary>
        /// Builds one line for the amount passed to the provider, plus an agent award line with the
        /// given NDS rate whenever the two payment amounts differ. For example, AmountFrom 105 and
        /// AmountTo 100 give lines of 100 and 5, while equal amounts give one line. Any exception
        /// returns null.
        /// </summary>
        private List<CalculationSubject> GetCalulationSubjects(int AgentAwardNdsRate)
        {
            try
            {
                var provider = UIDataLayerManagerFactory.GetInstance().GetProviderByServiceId(Payment.ServiceID);
                List<CalculationSubject> calc = new List<CalculationSubject>();
                decimal comm = Payment.AmountFrom - Payment.AmountTo;
                calc.Add(new CalculationSubject()
                {
                    SubjectName = provider.Label,
                    ProviderPhone = String.Empty,
                    Sum = (double)Payment.AmountTo
                });

                if(comm!=0)
                calc.Add(new CalculationSubject()
                {
                    SubjectName = "Агентское вознаграждение",
                    Sum = (double)comm,
                    IsAgentAward = true,
                    NdsRate=AgentAwardNdsRate
                });
                return calc;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected virtual string GetTextCheck()
        {
            var provider = UIDataLayerManagerFactory.GetInstance().GetProviderByServiceId(Payment.ServiceID);
            var groupId = UIDataLayerManagerFactory.GetInstance().GetItemGroupId(provider);

            bool checkPrinterType = false;
            bool cashPrinterOrReceiptPrinter = false;
            ClientServer.Country country = ClientServer.Country.Russia;
            // These fixed values are passed to GetCheckText_ForTerminalFA as they stand; only
            // currency_const varies, taking the provider's item group id.
            int definition_const = 0x2;
            int? currency = null;
            int currency_const = groupId;
            string recipientInn = string.Empty;
            string recipientTaxationType = null;
            string recipientSignCalculated = string.Empty;
            string recipientPrintAutomatNumber = string.Empty;
            bool recipientRussianPost = false;
            string recipientAddress = string.Empty;
            bool recipientDirectToBank = false;

            // The receipt is stamped with the current local time and the terminal id from
            // PersonData, and the agent detail fields come from AgentDetailsHelper.
            var checkText = ChecksAndText.GetCheckText_ForTerminalFA(Payment.TransactionNumber.ToString(),
                Payment.ReceiptNumber.ToString(),
                DateTime.Now,
                Payment.AmountFrom,

                Payment.AmountTo,
                Payment.AccountNumber,
                PersonData.Data.Terminal_id.ToString(),
                provider.Label, AgentDetailsHelper.PerformerName, AgentDetailsHelper.PerformerTynName, AgentDetailsHelper.OwnerPhoneName, AgentDetailsHelper.AddressName, AgentDetailsHelper.AddCheckTextName, checkPrinterType, cashPrinterOrReceiptPrinter, country, definition_const, currency, currency_const, recipientInn, recipientTaxationType, recipientSignCalculated, recipientPrintAutomatNumber, recipientRussianPost, recipientAddress, recipientDirectToBank);
            return checkText;
        }
    }
}
