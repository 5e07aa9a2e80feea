namespace WinClient.WinService
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Данные авторизации, которые клиент прикладывает к каждому вызову IWinService2:
    /// терминал, логин, случайная соль и подпись логина и пароля с этой солью.
    /// </summary>
    [DataContract(Name = "AuthData", Namespace = "http://schemas.datacontract.org/2004/07/WinService")]
    public class AuthData
    {
        [DataMember]
        public long TerminalID { get; set; }

        [DataMember]
        public string Login { get; set; }

        [DataMember]
        public string Salt { get; set; }

        [DataMember]
        public string Sign { get; set; }
    }

    /// <summary>
    /// Данные авторизации с ключом машины (первый вход на этом компьютере)
    /// </summary>
    [DataContract(Name = "AuthDataAdvanced", Namespace = "http://schemas.datacontract.org/2004/07/WinService")]
    public class AuthDataAdvanced : AuthData
    {
        [DataMember]
        public string UniqueKey { get; set; }
    }

    /// <summary>
    /// Состояние платежа на сервере (ответ GetStates)
    /// </summary>
    [DataContract(Name = "PaymentState", Namespace = "http://schemas.datacontract.org/2004/07/WinService")]
    public class PaymentState
    {
        [DataMember]
        public long TransactionNumber { get; set; }

        [DataMember]
        public int StateCode { get; set; }

        [DataMember]
        public string StateName { get; set; }

        [DataMember]
        public string ResultCode { get; set; }

        [DataMember]
        public string ResultCodeName { get; set; }

        [DataMember]
        public string Comment { get; set; }
    }
}
