namespace WinClient.OpenServices {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="OpenServices.IOpenService")]
    public interface IOpenService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOpenService/GetServerDateTime", ReplyAction="http://tempuri.org/IOpenService/GetServerDateTimeResponse")]
        System.DateTime GetServerDateTime();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOpenService/GetClientCertificate", ReplyAction="http://tempuri.org/IOpenService/GetClientCertificateResponse")]
        byte[] GetClientCertificate(out int result_code, long terminal_id, string sign, string salt, string key, string login);
    }
}
