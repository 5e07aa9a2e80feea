namespace WinClient.WinService {
    using System;
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WinService.IWinService2")]
    
    public interface IWinService2
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/SendPayments", ReplyAction="http://tempuri.org/IWinService2/SendPaymentsResponse")]
        long[] SendPayments(ClientServer.SafePayment[] payments, AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetStates", ReplyAction="http://tempuri.org/IWinService2/GetStatesResponse")]
        PaymentState[] GetStates(long[] transactions, AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/FindUnistreamPayments", ReplyAction="http://tempuri.org/IWinService2/FindUnistreamPaymentsResponse")]
        string[] FindUnistreamPayments(bool russianResident, string document, string phone, AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetAgentDetails", ReplyAction="http://tempuri.org/IWinService2/GetAgentDetailsResponse")]
        System.Collections.Generic.Dictionary<string, string> GetAgentDetails(AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/CheckNumber", ReplyAction="http://tempuri.org/IWinService2/CheckNumberResponse")]
        bool CheckNumber(string service_id, string accountNumber, AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetComissions", ReplyAction="http://tempuri.org/IWinService2/GetComissionsResponse")]
        string GetComissions(AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetAgentBalance", ReplyAction="http://tempuri.org/IWinService2/GetAgentBalanceResponse")]
        string GetAgentBalance(AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/IsQiwiPredprocessing", ReplyAction="http://tempuri.org/IWinService2/IsQiwiPredprocessingResponse")]
        bool IsQiwiPredprocessing(AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetLastTransactionAndReceiptNumber", ReplyAction="http://tempuri.org/IWinService2/GetLastTransactionAndReceiptNumberResponse")]
        int GetLastTransactionAndReceiptNumber(out long transaction, out long receipt, AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetLastTransactionAndReceiptNumberWithUniqueKey", ReplyAction="http://tempuri.org/IWinService2/GetLastTransactionAndReceiptNumberWithUniqueKey" +
            "Response")]
        int GetLastTransactionAndReceiptNumberWithUniqueKey(out long transaction, out long receipt, AuthDataAdvanced data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetCustomProvider", ReplyAction="http://tempuri.org/IWinService2/GetCustomProviderResponse")]
        ClientServer.CustomProviderMF[] GetCustomProvider(AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetFiscalPayment", ReplyAction="http://tempuri.org/IWinService2/GetFiscalPaymentResponse")]
        ClientServer.FiscalContextResult GetFiscalPayment(long terminal_id, long transaction, decimal sum, bool NeedResult, AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetBanProviders", ReplyAction="http://tempuri.org/IWinService2/GetBanProvidersResponse")]
        string[] GetBanProviders(AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetContactCurrency", ReplyAction="http://tempuri.org/IWinService2/GetContactCurrencyResponse")]
        decimal GetContactCurrency(AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/OnlineCheckNumber", ReplyAction="http://tempuri.org/IWinService2/OnlineCheckNumberResponse")]
        bool OnlineCheckNumber(out string addInfo, string service_id, string accountNumber, AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/OnlineCheckNumberWithSum", ReplyAction="http://tempuri.org/IWinService2/OnlineCheckNumberWithSumResponse")]
        bool OnlineCheckNumberWithSum(out string addInfo, string service_id, string accountNumber, decimal userSum, AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/RegisterWallet", ReplyAction="http://tempuri.org/IWinService2/RegisterWalletResponse")]
        bool RegisterWallet(string phonenumber, AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetIsCreditPayTerminal", ReplyAction="http://tempuri.org/IWinService2/GetIsCreditPayTerminalResponse")]
        bool GetIsCreditPayTerminal(AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/EasyPing", ReplyAction="http://tempuri.org/IWinService2/EasyPingResponse")]
        bool EasyPing(AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetCreditPayAgentBalance", ReplyAction="http://tempuri.org/IWinService2/GetCreditPayAgentBalanceResponse")]
        bool GetCreditPayAgentBalance(out decimal Balance, out decimal Overdraft, AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetServerTopProviders", ReplyAction="http://tempuri.org/IWinService2/GetServerTopProvidersResponse")]
        string[] GetServerTopProviders(AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetAgentBalanceAndDayLimit", ReplyAction="http://tempuri.org/IWinService2/GetAgentBalanceAndDayLimitResponse")]
        bool GetAgentBalanceAndDayLimit(out decimal balance, out decimal dayLimit, AuthData data);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWinService2/GetBdpnInfo", ReplyAction="http://tempuri.org/IWinService2/GetBdpnInfoResponse")]
        bool GetBdpnInfo(out string ServiceId, string accountNumber, string userServiceId);
    }
}
