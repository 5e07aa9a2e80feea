using System;

namespace pelranix
{
    /// <summary>Данные терминала (config\terminal.dat, копия в backups\terminal.dat)</summary>
    public static class TerminalData
    {
        [Serializable]
        public class TerminalDataInfo
        {
            public long Terminal_id;
            public long Last_transaction;
            public long Last_receipt;
            public decimal Account;
            public decimal Overdraft;
            public string Secret_phone;
            public string Secret_password;
            public bool Was_auth;
            public string Login;
            public bool IsCreditPayTerminal;

            /// <summary>Следующие номера транзакции и чека (для очередного платежа); сохраняется сразу</summary>
            public void Increment()
            {
                lock (this)
                {
                    Last_transaction++;
                    Last_receipt++;
                    DataFile.Save("terminal.dat", this);
                }
            }

            public void SetLastTransaction(long transaction) { lock (this) { Last_transaction = transaction; DataFile.Save("terminal.dat", this); } }
            public void SetLastReceipt(long receipt) { lock (this) { Last_receipt = receipt; DataFile.Save("terminal.dat", this); } }
            public void SetAccount(decimal account) { lock (this) { Account = account; DataFile.Save("terminal.dat", this); } }
            public void SetOverdraft(decimal overdraft) { lock (this) { Overdraft = overdraft; DataFile.Save("terminal.dat", this); } }
        }

        public static TerminalDataInfo Data { get; private set; }

        public static void SaveData(long terminalId, long lastTransaction, long lastReceipt, decimal account, decimal overdraft,
            string secretPhone, string secretPassword, bool wasAuth, string login, bool isCreditPayTerminal)
        {
            TerminalDataInfo data = new TerminalDataInfo
            {
                Terminal_id = terminalId, Last_transaction = lastTransaction, Last_receipt = lastReceipt, Account = account, Overdraft = overdraft,
                Secret_phone = secretPhone, Secret_password = secretPassword, Was_auth = wasAuth, Login = login, IsCreditPayTerminal = isCreditPayTerminal
            };
            DataFile.Save("terminal.dat", data);
            Data = data;
        }

        public static bool LoadData()
        {
            TerminalDataInfo data = DataFile.Load<TerminalDataInfo>("terminal.dat");
            if (data != null) Data = data;
            return data != null;
        }
    }
}
