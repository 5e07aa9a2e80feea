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
