namespace WinClient.WinService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WinService2Client : System.ServiceModel.ClientBase<IWinService2>, IWinService2 {
        
        public WinService2Client() : 
                base(WinClient.WebServices.ServerEndpoint.BindingOf("WinService.IWinService2"), WinClient.WebServices.ServerEndpoint.AddressOf("WinService.IWinService2")) {
        }
        
        public WinService2Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WinService2Client(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WinService2Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WinService2Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public long[] SendPayments(ClientServer.SafePayment[] payments, AuthData data) {
            return base.Channel.SendPayments(payments, data);
        }
        
        public PaymentState[] GetStates(long[] transactions, AuthData data) {
            return base.Channel.GetStates(transactions, data);
        }
        
        public string[] FindUnistreamPayments(bool russianResident, string document, string phone, AuthData data) {
            return base.Channel.FindUnistreamPayments(russianResident, document, phone, data);
        }
        
        public System.Collections.Generic.Dictionary<string, string> GetAgentDetails(AuthData data) {
            return base.Channel.GetAgentDetails(data);
        }
        
        public bool CheckNumber(string service_id, string accountNumber, AuthData data) {
            return base.Channel.CheckNumber(service_id, accountNumber, data);
        }
        
        public string GetComissions(AuthData data) {
            return base.Channel.GetComissions(data);
        }
        
        public string GetAgentBalance(AuthData data) {
            return base.Channel.GetAgentBalance(data);
        }
        
        public bool IsQiwiPredprocessing(AuthData data) {
            return base.Channel.IsQiwiPredprocessing(data);
        }
        
        public int GetLastTransactionAndReceiptNumber(out long transaction, out long receipt, AuthData data) {
            return base.Channel.GetLastTransactionAndReceiptNumber(out transaction, out receipt, data);
        }
        
        public int GetLastTransactionAndReceiptNumberWithUniqueKey(out long transaction, out long receipt, AuthDataAdvanced data) {
            return base.Channel.GetLastTransactionAndReceiptNumberWithUniqueKey(out transaction, out receipt, data);
        }
        
        public ClientServer.CustomProviderMF[] GetCustomProvider(AuthData data) {
            return base.Channel.GetCustomProvider(data);
        }
        
        public ClientServer.FiscalContextResult GetFiscalPayment(long terminal_id, long transaction, decimal sum, bool NeedResult, AuthData data) {
            return base.Channel.GetFiscalPayment(terminal_id, transaction, sum, NeedResult, data);
        }
        
        public string[] GetBanProviders(AuthData data) {
            return base.Channel.GetBanProviders(data);
        }
        
        public decimal GetContactCurrency(AuthData data) {
            return base.Channel.GetContactCurrency(data);
        }
        
        public bool OnlineCheckNumber(out string addInfo, string service_id, string accountNumber, AuthData data) {
            return base.Channel.OnlineCheckNumber(out addInfo, service_id, accountNumber, data);
        }
        
        public bool OnlineCheckNumberWithSum(out string addInfo, string service_id, string accountNumber, decimal userSum, AuthData data) {
            return base.Channel.OnlineCheckNumberWithSum(out addInfo, service_id, accountNumber, userSum, data);
        }
        
        public bool RegisterWallet(string phonenumber, AuthData data) {
            return base.Channel.RegisterWallet(phonenumber, data);
        }
        
        public bool GetIsCreditPayTerminal(AuthData data) {
            return base.Channel.GetIsCreditPayTerminal(data);
        }
        
        public bool EasyPing(AuthData data) {
            return base.Channel.EasyPing(data);
        }
        
        public bool GetCreditPayAgentBalance(out decimal Balance, out decimal Overdraft, AuthData data) {
            return base.Channel.GetCreditPayAgentBalance(out Balance, out Overdraft, data);
        }
        
        public string[] GetServerTopProviders(AuthData data) {
            return base.Channel.GetServerTopProviders(data);
        }
        
        public bool GetAgentBalanceAndDayLimit(out decimal balance, out decimal dayLimit, AuthData data) {
            return base.Channel.GetAgentBalanceAndDayLimit(out balance, out dayLimit, data);
        }
        
        public bool GetBdpnInfo(out string ServiceId, string accountNumber, string userServiceId) {
            return base.Channel.GetBdpnInfo(out ServiceId, accountNumber, userServiceId);
        }
    }
}
