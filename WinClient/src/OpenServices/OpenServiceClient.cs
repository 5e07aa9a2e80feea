namespace WinClient.OpenServices {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class OpenServiceClient : System.ServiceModel.ClientBase<IOpenService>, IOpenService {
        
        public OpenServiceClient() : 
                base(WinClient.WebServices.ServerEndpoint.BindingOf("OpenServices.IOpenService"), WinClient.WebServices.ServerEndpoint.AddressOf("OpenServices.IOpenService")) {
        }
        
        public OpenServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public OpenServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OpenServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OpenServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.DateTime GetServerDateTime() {
            return base.Channel.GetServerDateTime();
        }
        
        public byte[] GetClientCertificate(out int result_code, long terminal_id, string sign, string salt, string key, string login) {
            return base.Channel.GetClientCertificate(out result_code, terminal_id, sign, salt, key, login);
        }
    }
}
