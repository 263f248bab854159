namespace ServiceAbrasf202 {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConsultarLoteRpsRequest", WrapperNamespace="http://nfse.abrasf.org.br", IsWrapped=true)]
    public partial class ConsultarLoteRpsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string nfseCabecMsg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string nfseDadosMsg;
        
        public ConsultarLoteRpsRequest() {
        }
        
        public ConsultarLoteRpsRequest(string nfseCabecMsg, string nfseDadosMsg) {
            this.nfseCabecMsg = nfseCabecMsg;
            this.nfseDadosMsg = nfseDadosMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConsultarLoteRpsResponse", WrapperNamespace="http://nfse.abrasf.org.br", IsWrapped=true)]
    public partial class ConsultarLoteRpsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string outputXML;
        
        public ConsultarLoteRpsResponse() {
        }
        
        public ConsultarLoteRpsResponse(string outputXML) {
            this.outputXML = outputXML;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConsultarNfseServicoPrestadoRequest", WrapperNamespace="http://nfse.abrasf.org.br", IsWrapped=true)]
    public partial class ConsultarNfseServicoPrestadoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string nfseCabecMsg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string nfseDadosMsg;
        
        public ConsultarNfseServicoPrestadoRequest() {
        }
        
        public ConsultarNfseServicoPrestadoRequest(string nfseCabecMsg, string nfseDadosMsg) {
            this.nfseCabecMsg = nfseCabecMsg;
            this.nfseDadosMsg = nfseDadosMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConsultarNfseServicoPrestadoResponse", WrapperNamespace="http://nfse.abrasf.org.br", IsWrapped=true)]
    public partial class ConsultarNfseServicoPrestadoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string outputXML;
        
        public ConsultarNfseServicoPrestadoResponse() {
        }
        
        public ConsultarNfseServicoPrestadoResponse(string outputXML) {
            this.outputXML = outputXML;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConsultarNfseServicoTomadoRequest", WrapperNamespace="http://nfse.abrasf.org.br", IsWrapped=true)]
    public partial class ConsultarNfseServicoTomadoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string nfseCabecMsg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string nfseDadosMsg;
        
        public ConsultarNfseServicoTomadoRequest() {
        }
        
        public ConsultarNfseServicoTomadoRequest(string nfseCabecMsg, string nfseDadosMsg) {
            this.nfseCabecMsg = nfseCabecMsg;
            this.nfseDadosMsg = nfseDadosMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConsultarNfseServicoTomadoResponse", WrapperNamespace="http://nfse.abrasf.org.br", IsWrapped=true)]
    public partial class ConsultarNfseServicoTomadoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string outputXML;
        
        public ConsultarNfseServicoTomadoResponse() {
        }
        
        public ConsultarNfseServicoTomadoResponse(string outputXML) {
            this.outputXML = outputXML;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConsultarNfsePorFaixaRequest", WrapperNamespace="http://nfse.abrasf.org.br", IsWrapped=true)]
    public partial class ConsultarNfsePorFaixaRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string nfseCabecMsg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string nfseDadosMsg;
        
        public ConsultarNfsePorFaixaRequest() {
        }
        
        public ConsultarNfsePorFaixaRequest(string nfseCabecMsg, string nfseDadosMsg) {
            this.nfseCabecMsg = nfseCabecMsg;
            this.nfseDadosMsg = nfseDadosMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConsultarNfsePorFaixaResponse", WrapperNamespace="http://nfse.abrasf.org.br", IsWrapped=true)]
    public partial class ConsultarNfsePorFaixaResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string outputXML;
        
        public ConsultarNfsePorFaixaResponse() {
        }
        
        public ConsultarNfsePorFaixaResponse(string outputXML) {
            this.outputXML = outputXML;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConsultarNfsePorRpsRequest", WrapperNamespace="http://nfse.abrasf.org.br", IsWrapped=true)]
    public partial class ConsultarNfsePorRpsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string nfseCabecMsg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string nfseDadosMsg;
        
        public ConsultarNfsePorRpsRequest() {
        }
        
        public ConsultarNfsePorRpsRequest(string nfseCabecMsg, string nfseDadosMsg) {
            this.nfseCabecMsg = nfseCabecMsg;
            this.nfseDadosMsg = nfseDadosMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConsultarNfsePorRpsResponse", WrapperNamespace="http://nfse.abrasf.org.br", IsWrapped=true)]
    public partial class ConsultarNfsePorRpsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string outputXML;
        
        public ConsultarNfsePorRpsResponse() {
        }
        
        public ConsultarNfsePorRpsResponse(string outputXML) {
            this.outputXML = outputXML;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    public partial class NfseWSServiceSoapClient : System.ServiceModel.ClientBase<ServiceAbrasf202.NfseWSServiceSoap>, ServiceAbrasf202.NfseWSServiceSoap {
        
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public NfseWSServiceSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(NfseWSServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), NfseWSServiceSoapClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public NfseWSServiceSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(NfseWSServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public NfseWSServiceSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(NfseWSServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public NfseWSServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf202.GerarNfseResponse ServiceAbrasf202.NfseWSServiceSoap.GerarNfse(ServiceAbrasf202.GerarNfseRequest request) {
            return base.Channel.GerarNfse(request);
        }
        
        public string GerarNfse(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.GerarNfseRequest inValue = new ServiceAbrasf202.GerarNfseRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf202.GerarNfseResponse retVal = ((ServiceAbrasf202.NfseWSServiceSoap)(this)).GerarNfse(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf202.GerarNfseResponse> ServiceAbrasf202.NfseWSServiceSoap.GerarNfseAsync(ServiceAbrasf202.GerarNfseRequest request) {
            return base.Channel.GerarNfseAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf202.GerarNfseResponse> GerarNfseAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.GerarNfseRequest inValue = new ServiceAbrasf202.GerarNfseRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf202.NfseWSServiceSoap)(this)).GerarNfseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf202.CancelarNfseResponse ServiceAbrasf202.NfseWSServiceSoap.CancelarNfse(ServiceAbrasf202.CancelarNfseRequest request) {
            return base.Channel.CancelarNfse(request);
        }
        
        public string CancelarNfse(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.CancelarNfseRequest inValue = new ServiceAbrasf202.CancelarNfseRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf202.CancelarNfseResponse retVal = ((ServiceAbrasf202.NfseWSServiceSoap)(this)).CancelarNfse(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf202.CancelarNfseResponse> ServiceAbrasf202.NfseWSServiceSoap.CancelarNfseAsync(ServiceAbrasf202.CancelarNfseRequest request) {
            return base.Channel.CancelarNfseAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf202.CancelarNfseResponse> CancelarNfseAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.CancelarNfseRequest inValue = new ServiceAbrasf202.CancelarNfseRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf202.NfseWSServiceSoap)(this)).CancelarNfseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf202.SubstituirNfseResponse ServiceAbrasf202.NfseWSServiceSoap.SubstituirNfse(ServiceAbrasf202.SubstituirNfseRequest request) {
            return base.Channel.SubstituirNfse(request);
        }
        
        public string SubstituirNfse(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.SubstituirNfseRequest inValue = new ServiceAbrasf202.SubstituirNfseRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf202.SubstituirNfseResponse retVal = ((ServiceAbrasf202.NfseWSServiceSoap)(this)).SubstituirNfse(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf202.SubstituirNfseResponse> ServiceAbrasf202.NfseWSServiceSoap.SubstituirNfseAsync(ServiceAbrasf202.SubstituirNfseRequest request) {
            return base.Channel.SubstituirNfseAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf202.SubstituirNfseResponse> SubstituirNfseAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.SubstituirNfseRequest inValue = new ServiceAbrasf202.SubstituirNfseRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf202.NfseWSServiceSoap)(this)).SubstituirNfseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf202.RecepcionarLoteRpsSincronoResponse ServiceAbrasf202.NfseWSServiceSoap.RecepcionarLoteRpsSincrono(ServiceAbrasf202.RecepcionarLoteRpsSincronoRequest request) {
            return base.Channel.RecepcionarLoteRpsSincrono(request);
        }
        
        public string RecepcionarLoteRpsSincrono(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.RecepcionarLoteRpsSincronoRequest inValue = new ServiceAbrasf202.RecepcionarLoteRpsSincronoRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf202.RecepcionarLoteRpsSincronoResponse retVal = ((ServiceAbrasf202.NfseWSServiceSoap)(this)).RecepcionarLoteRpsSincrono(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf202.RecepcionarLoteRpsSincronoResponse> ServiceAbrasf202.NfseWSServiceSoap.RecepcionarLoteRpsSincronoAsync(ServiceAbrasf202.RecepcionarLoteRpsSincronoRequest request) {
            return base.Channel.RecepcionarLoteRpsSincronoAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf202.RecepcionarLoteRpsSincronoResponse> RecepcionarLoteRpsSincronoAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.RecepcionarLoteRpsSincronoRequest inValue = new ServiceAbrasf202.RecepcionarLoteRpsSincronoRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf202.NfseWSServiceSoap)(this)).RecepcionarLoteRpsSincronoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf202.RecepcionarLoteRpsResponse ServiceAbrasf202.NfseWSServiceSoap.RecepcionarLoteRps(ServiceAbrasf202.RecepcionarLoteRpsRequest request) {
            return base.Channel.RecepcionarLoteRps(request);
        }
        
        public string RecepcionarLoteRps(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.RecepcionarLoteRpsRequest inValue = new ServiceAbrasf202.RecepcionarLoteRpsRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf202.RecepcionarLoteRpsResponse retVal = ((ServiceAbrasf202.NfseWSServiceSoap)(this)).RecepcionarLoteRps(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf202.RecepcionarLoteRpsResponse> ServiceAbrasf202.NfseWSServiceSoap.RecepcionarLoteRpsAsync(ServiceAbrasf202.RecepcionarLoteRpsRequest request) {
            return base.Channel.RecepcionarLoteRpsAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf202.RecepcionarLoteRpsResponse> RecepcionarLoteRpsAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.RecepcionarLoteRpsRequest inValue = new ServiceAbrasf202.RecepcionarLoteRpsRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf202.NfseWSServiceSoap)(this)).RecepcionarLoteRpsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf202.ConsultarLoteRpsResponse ServiceAbrasf202.NfseWSServiceSoap.ConsultarLoteRps(ServiceAbrasf202.ConsultarLoteRpsRequest request) {
            return base.Channel.ConsultarLoteRps(request);
        }
        
        public string ConsultarLoteRps(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.ConsultarLoteRpsRequest inValue = new ServiceAbrasf202.ConsultarLoteRpsRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf202.ConsultarLoteRpsResponse retVal = ((ServiceAbrasf202.NfseWSServiceSoap)(this)).ConsultarLoteRps(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf202.ConsultarLoteRpsResponse> ServiceAbrasf202.NfseWSServiceSoap.ConsultarLoteRpsAsync(ServiceAbrasf202.ConsultarLoteRpsRequest request) {
            return base.Channel.ConsultarLoteRpsAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf202.ConsultarLoteRpsResponse> ConsultarLoteRpsAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.ConsultarLoteRpsRequest inValue = new ServiceAbrasf202.ConsultarLoteRpsRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf202.NfseWSServiceSoap)(this)).ConsultarLoteRpsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf202.ConsultarNfseServicoPrestadoResponse ServiceAbrasf202.NfseWSServiceSoap.ConsultarNfseServicoPrestado(ServiceAbrasf202.ConsultarNfseServicoPrestadoRequest request) {
            return base.Channel.ConsultarNfseServicoPrestado(request);
        }
        
        public string ConsultarNfseServicoPrestado(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.ConsultarNfseServicoPrestadoRequest inValue = new ServiceAbrasf202.ConsultarNfseServicoPrestadoRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf202.ConsultarNfseServicoPrestadoResponse retVal = ((ServiceAbrasf202.NfseWSServiceSoap)(this)).ConsultarNfseServicoPrestado(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf202.ConsultarNfseServicoPrestadoResponse> ServiceAbrasf202.NfseWSServiceSoap.ConsultarNfseServicoPrestadoAsync(ServiceAbrasf202.ConsultarNfseServicoPrestadoRequest request) {
            return base.Channel.ConsultarNfseServicoPrestadoAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf202.ConsultarNfseServicoPrestadoResponse> ConsultarNfseServicoPrestadoAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.ConsultarNfseServicoPrestadoRequest inValue = new ServiceAbrasf202.ConsultarNfseServicoPrestadoRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf202.NfseWSServiceSoap)(this)).ConsultarNfseServicoPrestadoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf202.ConsultarNfseServicoTomadoResponse ServiceAbrasf202.NfseWSServiceSoap.ConsultarNfseServicoTomado(ServiceAbrasf202.ConsultarNfseServicoTomadoRequest request) {
            return base.Channel.ConsultarNfseServicoTomado(request);
        }
        
        public string ConsultarNfseServicoTomado(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.ConsultarNfseServicoTomadoRequest inValue = new ServiceAbrasf202.ConsultarNfseServicoTomadoRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf202.ConsultarNfseServicoTomadoResponse retVal = ((ServiceAbrasf202.NfseWSServiceSoap)(this)).ConsultarNfseServicoTomado(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf202.ConsultarNfseServicoTomadoResponse> ServiceAbrasf202.NfseWSServiceSoap.ConsultarNfseServicoTomadoAsync(ServiceAbrasf202.ConsultarNfseServicoTomadoRequest request) {
            return base.Channel.ConsultarNfseServicoTomadoAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf202.ConsultarNfseServicoTomadoResponse> ConsultarNfseServicoTomadoAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.ConsultarNfseServicoTomadoRequest inValue = new ServiceAbrasf202.ConsultarNfseServicoTomadoRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf202.NfseWSServiceSoap)(this)).ConsultarNfseServicoTomadoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf202.ConsultarNfsePorFaixaResponse ServiceAbrasf202.NfseWSServiceSoap.ConsultarNfsePorFaixa(ServiceAbrasf202.ConsultarNfsePorFaixaRequest request) {
            return base.Channel.ConsultarNfsePorFaixa(request);
        }
        
        public string ConsultarNfsePorFaixa(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.ConsultarNfsePorFaixaRequest inValue = new ServiceAbrasf202.ConsultarNfsePorFaixaRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf202.ConsultarNfsePorFaixaResponse retVal = ((ServiceAbrasf202.NfseWSServiceSoap)(this)).ConsultarNfsePorFaixa(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf202.ConsultarNfsePorFaixaResponse> ServiceAbrasf202.NfseWSServiceSoap.ConsultarNfsePorFaixaAsync(ServiceAbrasf202.ConsultarNfsePorFaixaRequest request) {
            return base.Channel.ConsultarNfsePorFaixaAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf202.ConsultarNfsePorFaixaResponse> ConsultarNfsePorFaixaAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.ConsultarNfsePorFaixaRequest inValue = new ServiceAbrasf202.ConsultarNfsePorFaixaRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf202.NfseWSServiceSoap)(this)).ConsultarNfsePorFaixaAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf202.ConsultarNfsePorRpsResponse ServiceAbrasf202.NfseWSServiceSoap.ConsultarNfsePorRps(ServiceAbrasf202.ConsultarNfsePorRpsRequest request) {
            return base.Channel.ConsultarNfsePorRps(request);
        }
        
        public string ConsultarNfsePorRps(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.ConsultarNfsePorRpsRequest inValue = new ServiceAbrasf202.ConsultarNfsePorRpsRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf202.ConsultarNfsePorRpsResponse retVal = ((ServiceAbrasf202.NfseWSServiceSoap)(this)).ConsultarNfsePorRps(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf202.ConsultarNfsePorRpsResponse> ServiceAbrasf202.NfseWSServiceSoap.ConsultarNfsePorRpsAsync(ServiceAbrasf202.ConsultarNfsePorRpsRequest request) {
            return base.Channel.ConsultarNfsePorRpsAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf202.ConsultarNfsePorRpsResponse> ConsultarNfsePorRpsAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf202.ConsultarNfsePorRpsRequest inValue = new ServiceAbrasf202.ConsultarNfsePorRpsRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf202.NfseWSServiceSoap)(this)).ConsultarNfsePorRpsAsync(inValue);
        }

        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.NfseWSServiceSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.NfseWSServiceSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new System.ServiceModel.Channels.HttpTransportBindingElement();
                httpBindingElement.AllowCookies = true;
                httpBindingElement.MaxBufferSize = int.MaxValue;
                httpBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.NfseWSServiceSoap)) {
                return new System.ServiceModel.EndpointAddress("http://homologacao.webiss.com.br/ws/nfse.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.NfseWSServiceSoap12)) {
                return new System.ServiceModel.EndpointAddress("http://homologacao.webiss.com.br/ws/nfse.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration {

            /// <remarks/>
            NfseWSServiceSoap,

            /// <remarks/>
            NfseWSServiceSoap12,
        }
    }
}
