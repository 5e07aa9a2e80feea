/*
 * Four mappers for a phone-based exchange. One requests a PIN code for a phone number, one checks
 * a phone and PIN pair, one fetches a money sum for that pair, and one fetches two algorithm
 * strings with a MayBeWork flag. The shown code enforces no order among them; each is an
 * independent request/reply pair built in its constructor and filled by Process.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class SlotLotoGetPinCodeMapper : ITypeDTOMapper
    {
        private Request_SlotLotoGetPinCode Req;
        /// <summary>
        /// False both before Process and when the reply reports false, so this value alone cannot
        /// tell the two apart.
        /// </summary>
        public bool Success { get; set; }

        public SlotLotoGetPinCodeMapper(string phoneNumber)
        {
            Req = new Request_SlotLotoGetPinCode(phoneNumber);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_SlotLotoGetPinCode resp = dto as Response_SlotLotoGetPinCode;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Success = resp.Success;
        }
    }


    public class SlotLotoCheckUserMapper : ITypeDTOMapper
    {
        private Request_SlotLotoCheckUser Req;
        public bool Success { get; set; }

        /// <summary>
        /// The phone number and PIN go straight to the request constructor, with no check here.
        /// </summary>
        public SlotLotoCheckUserMapper(string phoneNumber, string pinCode)
        {
            Req = new Request_SlotLotoCheckUser(phoneNumber, pinCode);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_SlotLotoCheckUser resp = dto as Response_SlotLotoCheckUser;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Success = resp.Success;
        }
    }

    public class SlotLotoGetMoneyMapper : ITypeDTOMapper
    {
        private Request_SlotLotoGetMoney Req;
        /// <summary>
        /// Integer sum from the reply, and 0 until Process runs.
        /// </summary>
        public int MoneySumm { get; set; }

        public SlotLotoGetMoneyMapper(string phoneNumber, string pinCode)
        {
            Req = new Request_SlotLotoGetMoney(phoneNumber, pinCode);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_SlotLotoGetMoney resp = dto as Response_SlotLotoGetMoney;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            MoneySumm = resp.MoneySumm;
        }
    }

    public class SlotLotoAlgorithmMapper : ITypeDTOMapper
    {
        private Request_SlotLotoAlgorithm Req;
        /// <summary>
        /// All three values come from one Response_SlotLotoAlgorithm; the two strings are null
        /// until Process runs.
        /// </summary>
        public bool MayBeWork { get; set; }
        public string Algorithm1 { get; set; }
        public string Algorithm2 { get; set; }

        /// <summary>
        /// Takes no arguments, so this class puts no terminal, phone or PIN into the request.
        /// </summary>
        public SlotLotoAlgorithmMapper()
        {
            Req = new Request_SlotLotoAlgorithm();
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_SlotLotoAlgorithm resp = dto as Response_SlotLotoAlgorithm;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            MayBeWork = resp.MayBeWork;
            Algorithm1 = resp.Algorithm1;
            Algorithm2 = resp.Algorithm2;
        }
    }

}
