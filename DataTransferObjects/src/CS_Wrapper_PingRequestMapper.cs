/*
 * Builds status pings from a terminal and receives an array of long task values back.
 * PingRequestMapper sends states, money count and sum, SIM balance, signal level, interface and
 * profile. Ping21RequestMapper sends the same plus coin count and sum, and Ping22RequestMapper
 * sends only states and the terminal id. Each constructor fills a request object created at field
 * initialisation, and Process stores the reply's Tasks array behind a read-only property.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class PingRequestMapper : ITypeDTOMapper
    {
        private long[] tasks;
        /// <summary>
        /// Has no setter, so only Process can change the backing field, and it is null until then.
        /// </summary>
        public virtual long[] Tasks
        {
            get
            {
                return tasks;
            }
        }

        /// <summary>
        /// Initialised with the field, so the constructor only sets properties on an existing
        /// object.
        /// </summary>
        private Request_Ping ping = new Request_Ping();

        /// <summary>
        /// Each argument goes straight onto one request property with no check here, so a null
        /// states array or a negative sum is sent as given.
        /// </summary>
        public PingRequestMapper(long[] states, int moneyCount, int moneySumm, decimal simBalance, long signalLevel, string interfaceV, string profile, long terminal_id)
        {
                ping.States = states;
                ping.MoneyCount = moneyCount;
                ping.MoneySumm = moneySumm;
                ping.SimBalance = simBalance;
                ping.SignalLevel = signalLevel;
                ping.Interface = interfaceV;
                ping.Profile = profile;
                ping.TerminalID = terminal_id;
        }

        public virtual BaseDTO getDTO()
        {
            return ping;
        }

        public void Process(BaseDTO dto)
        {
            Response_Ping resp = dto as Response_Ping;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            tasks = resp.Tasks;
        }
        
    }

    public class Ping21RequestMapper : ITypeDTOMapper
    {
        private long[] tasks;
        public virtual long[] Tasks
        {
            get
            {
                return tasks;
            }
        }

        private Request_Ping21 ping = new Request_Ping21();

        /// <summary>
        /// Extends the PingRequestMapper argument list with coinCount and coinSumm at the end.
        /// </summary>
        public Ping21RequestMapper(long[] states, int moneyCount, int moneySumm, decimal simBalance, long signalLevel, string interfaceV, string profile, long terminal_id, int coinCount, int coinSumm)
        {
            ping.States = states;
            ping.MoneyCount = moneyCount;
            ping.MoneySumm = moneySumm;
            ping.SimBalance = simBalance;
            ping.SignalLevel = signalLevel;
            ping.Interface = interfaceV;
            ping.Profile = profile;
            ping.TerminalID = terminal_id;
            //статистика по монеткам
            ping.CoinCount = coinCount;
            ping.CoinSumm = coinSumm;

        }

        public virtual BaseDTO getDTO()
        {
            return ping;
        }

        public void Process(BaseDTO dto)
        {
            Response_Ping21 resp = dto as Response_Ping21;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            tasks = resp.Tasks;
        }
    }
    public class Ping22RequestMapper : ITypeDTOMapper
    {
        private long[] tasks;
        public virtual long[] Tasks
        {
            get
            {
                return tasks;
            }
        }

        private Request_Ping22 ping = new Request_Ping22();

        /// <summary>
        /// Carries only states and terminal_id; the other ping fields are left at whatever
        /// Request_Ping22 holds by default.
        /// </summary>
        public Ping22RequestMapper(long[] states, long terminal_id)
        {
            ping.States = states;
            ping.TerminalID = terminal_id;
        }

        public virtual BaseDTO getDTO()
        {
            return ping;
        }

        public void Process(BaseDTO dto)
        {
            // Replies from other ping versions are rejected unless they are Response_Ping22
            // instances.
            Response_Ping22 resp = dto as Response_Ping22;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            tasks = resp.Tasks;
        }
    }
}
