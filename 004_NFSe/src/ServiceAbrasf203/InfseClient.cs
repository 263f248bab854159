namespace ServiceAbrasf203 {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    public partial class InfseClient : System.ServiceModel.ClientBase<ServiceAbrasf203.Infse>, ServiceAbrasf203.Infse {
        
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public InfseClient(EndpointConfiguration endpointConfiguration) : 
                base(InfseClient.GetBindingForEndpoint(endpointConfiguration), InfseClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public InfseClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(InfseClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public InfseClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(InfseClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public InfseClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf203.RecepcionarLoteRpsResponse ServiceAbrasf203.Infse.RecepcionarLoteRps(ServiceAbrasf203.RecepcionarLoteRpsRequest request) {
            return base.Channel.RecepcionarLoteRps(request);
        }
        
        public string RecepcionarLoteRps(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.RecepcionarLoteRpsRequest inValue = new ServiceAbrasf203.RecepcionarLoteRpsRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf203.RecepcionarLoteRpsResponse retVal = ((ServiceAbrasf203.Infse)(this)).RecepcionarLoteRps(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf203.RecepcionarLoteRpsResponse> ServiceAbrasf203.Infse.RecepcionarLoteRpsAsync(ServiceAbrasf203.RecepcionarLoteRpsRequest request) {
            return base.Channel.RecepcionarLoteRpsAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf203.RecepcionarLoteRpsResponse> RecepcionarLoteRpsAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.RecepcionarLoteRpsRequest inValue = new ServiceAbrasf203.RecepcionarLoteRpsRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf203.Infse)(this)).RecepcionarLoteRpsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf203.RecepcionarLoteRpsSincronoResponse ServiceAbrasf203.Infse.RecepcionarLoteRpsSincrono(ServiceAbrasf203.RecepcionarLoteRpsSincronoRequest request) {
            return base.Channel.RecepcionarLoteRpsSincrono(request);
        }
        
        public string RecepcionarLoteRpsSincrono(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.RecepcionarLoteRpsSincronoRequest inValue = new ServiceAbrasf203.RecepcionarLoteRpsSincronoRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf203.RecepcionarLoteRpsSincronoResponse retVal = ((ServiceAbrasf203.Infse)(this)).RecepcionarLoteRpsSincrono(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf203.RecepcionarLoteRpsSincronoResponse> ServiceAbrasf203.Infse.RecepcionarLoteRpsSincronoAsync(ServiceAbrasf203.RecepcionarLoteRpsSincronoRequest request) {
            return base.Channel.RecepcionarLoteRpsSincronoAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf203.RecepcionarLoteRpsSincronoResponse> RecepcionarLoteRpsSincronoAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.RecepcionarLoteRpsSincronoRequest inValue = new ServiceAbrasf203.RecepcionarLoteRpsSincronoRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf203.Infse)(this)).RecepcionarLoteRpsSincronoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf203.GerarNfseResponse ServiceAbrasf203.Infse.GerarNfse(ServiceAbrasf203.GerarNfseRequest request) {
            return base.Channel.GerarNfse(request);
        }
        
        public string GerarNfse(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.GerarNfseRequest inValue = new ServiceAbrasf203.GerarNfseRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf203.GerarNfseResponse retVal = ((ServiceAbrasf203.Infse)(this)).GerarNfse(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf203.GerarNfseResponse> ServiceAbrasf203.Infse.GerarNfseAsync(ServiceAbrasf203.GerarNfseRequest request) {
            return base.Channel.GerarNfseAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf203.GerarNfseResponse> GerarNfseAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.GerarNfseRequest inValue = new ServiceAbrasf203.GerarNfseRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf203.Infse)(this)).GerarNfseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf203.CancelarNfseResponse ServiceAbrasf203.Infse.CancelarNfse(ServiceAbrasf203.CancelarNfseRequest request) {
            return base.Channel.CancelarNfse(request);
        }
        
        public string CancelarNfse(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.CancelarNfseRequest inValue = new ServiceAbrasf203.CancelarNfseRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf203.CancelarNfseResponse retVal = ((ServiceAbrasf203.Infse)(this)).CancelarNfse(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf203.CancelarNfseResponse> ServiceAbrasf203.Infse.CancelarNfseAsync(ServiceAbrasf203.CancelarNfseRequest request) {
            return base.Channel.CancelarNfseAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf203.CancelarNfseResponse> CancelarNfseAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.CancelarNfseRequest inValue = new ServiceAbrasf203.CancelarNfseRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf203.Infse)(this)).CancelarNfseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf203.SubstituirNfseResponse ServiceAbrasf203.Infse.SubstituirNfse(ServiceAbrasf203.SubstituirNfseRequest request) {
            return base.Channel.SubstituirNfse(request);
        }
        
        public string SubstituirNfse(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.SubstituirNfseRequest inValue = new ServiceAbrasf203.SubstituirNfseRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf203.SubstituirNfseResponse retVal = ((ServiceAbrasf203.Infse)(this)).SubstituirNfse(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf203.SubstituirNfseResponse> ServiceAbrasf203.Infse.SubstituirNfseAsync(ServiceAbrasf203.SubstituirNfseRequest request) {
            return base.Channel.SubstituirNfseAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf203.SubstituirNfseResponse> SubstituirNfseAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.SubstituirNfseRequest inValue = new ServiceAbrasf203.SubstituirNfseRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf203.Infse)(this)).SubstituirNfseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf203.ConsultarLoteRpsResponse ServiceAbrasf203.Infse.ConsultarLoteRps(ServiceAbrasf203.ConsultarLoteRpsRequest request) {
            return base.Channel.ConsultarLoteRps(request);
        }
        
        public string ConsultarLoteRps(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.ConsultarLoteRpsRequest inValue = new ServiceAbrasf203.ConsultarLoteRpsRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf203.ConsultarLoteRpsResponse retVal = ((ServiceAbrasf203.Infse)(this)).ConsultarLoteRps(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf203.ConsultarLoteRpsResponse> ServiceAbrasf203.Infse.ConsultarLoteRpsAsync(ServiceAbrasf203.ConsultarLoteRpsRequest request) {
            return base.Channel.ConsultarLoteRpsAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf203.ConsultarLoteRpsResponse> ConsultarLoteRpsAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.ConsultarLoteRpsRequest inValue = new ServiceAbrasf203.ConsultarLoteRpsRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf203.Infse)(this)).ConsultarLoteRpsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf203.ConsultarNfsePorRpsResponse ServiceAbrasf203.Infse.ConsultarNfsePorRps(ServiceAbrasf203.ConsultarNfsePorRpsRequest request) {
            return base.Channel.ConsultarNfsePorRps(request);
        }
        
        public string ConsultarNfsePorRps(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.ConsultarNfsePorRpsRequest inValue = new ServiceAbrasf203.ConsultarNfsePorRpsRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf203.ConsultarNfsePorRpsResponse retVal = ((ServiceAbrasf203.Infse)(this)).ConsultarNfsePorRps(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf203.ConsultarNfsePorRpsResponse> ServiceAbrasf203.Infse.ConsultarNfsePorRpsAsync(ServiceAbrasf203.ConsultarNfsePorRpsRequest request) {
            return base.Channel.ConsultarNfsePorRpsAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf203.ConsultarNfsePorRpsResponse> ConsultarNfsePorRpsAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.ConsultarNfsePorRpsRequest inValue = new ServiceAbrasf203.ConsultarNfsePorRpsRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf203.Infse)(this)).ConsultarNfsePorRpsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf203.ConsultarNfseServicoPrestadoResponse ServiceAbrasf203.Infse.ConsultarNfseServicoPrestado(ServiceAbrasf203.ConsultarNfseServicoPrestadoRequest request) {
            return base.Channel.ConsultarNfseServicoPrestado(request);
        }
        
        public string ConsultarNfseServicoPrestado(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.ConsultarNfseServicoPrestadoRequest inValue = new ServiceAbrasf203.ConsultarNfseServicoPrestadoRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf203.ConsultarNfseServicoPrestadoResponse retVal = ((ServiceAbrasf203.Infse)(this)).ConsultarNfseServicoPrestado(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf203.ConsultarNfseServicoPrestadoResponse> ServiceAbrasf203.Infse.ConsultarNfseServicoPrestadoAsync(ServiceAbrasf203.ConsultarNfseServicoPrestadoRequest request) {
            return base.Channel.ConsultarNfseServicoPrestadoAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf203.ConsultarNfseServicoPrestadoResponse> ConsultarNfseServicoPrestadoAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.ConsultarNfseServicoPrestadoRequest inValue = new ServiceAbrasf203.ConsultarNfseServicoPrestadoRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf203.Infse)(this)).ConsultarNfseServicoPrestadoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf203.ConsultarNfseServicoTomadoResponse ServiceAbrasf203.Infse.ConsultarNfseServicoTomado(ServiceAbrasf203.ConsultarNfseServicoTomadoRequest request) {
            return base.Channel.ConsultarNfseServicoTomado(request);
        }
        
        public string ConsultarNfseServicoTomado(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.ConsultarNfseServicoTomadoRequest inValue = new ServiceAbrasf203.ConsultarNfseServicoTomadoRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf203.ConsultarNfseServicoTomadoResponse retVal = ((ServiceAbrasf203.Infse)(this)).ConsultarNfseServicoTomado(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf203.ConsultarNfseServicoTomadoResponse> ServiceAbrasf203.Infse.ConsultarNfseServicoTomadoAsync(ServiceAbrasf203.ConsultarNfseServicoTomadoRequest request) {
            return base.Channel.ConsultarNfseServicoTomadoAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf203.ConsultarNfseServicoTomadoResponse> ConsultarNfseServicoTomadoAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.ConsultarNfseServicoTomadoRequest inValue = new ServiceAbrasf203.ConsultarNfseServicoTomadoRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf203.Infse)(this)).ConsultarNfseServicoTomadoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf203.ConsultarNfsePorFaixaResponse ServiceAbrasf203.Infse.ConsultarNfsePorFaixa(ServiceAbrasf203.ConsultarNfsePorFaixaRequest request) {
            return base.Channel.ConsultarNfsePorFaixa(request);
        }
        
        public string ConsultarNfsePorFaixa(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.ConsultarNfsePorFaixaRequest inValue = new ServiceAbrasf203.ConsultarNfsePorFaixaRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            ServiceAbrasf203.ConsultarNfsePorFaixaResponse retVal = ((ServiceAbrasf203.Infse)(this)).ConsultarNfsePorFaixa(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf203.ConsultarNfsePorFaixaResponse> ServiceAbrasf203.Infse.ConsultarNfsePorFaixaAsync(ServiceAbrasf203.ConsultarNfsePorFaixaRequest request) {
            return base.Channel.ConsultarNfsePorFaixaAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf203.ConsultarNfsePorFaixaResponse> ConsultarNfsePorFaixaAsync(string nfseCabecMsg, string nfseDadosMsg) {
            ServiceAbrasf203.ConsultarNfsePorFaixaRequest inValue = new ServiceAbrasf203.ConsultarNfsePorFaixaRequest();
            inValue.nfseCabecMsg = nfseCabecMsg;
            inValue.nfseDadosMsg = nfseDadosMsg;
            return ((ServiceAbrasf203.Infse)(this)).ConsultarNfsePorFaixaAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceAbrasf203.IncluirOutrasInformacoesNaNfseResponse ServiceAbrasf203.Infse.IncluirOutrasInformacoesNaNfse(ServiceAbrasf203.IncluirOutrasInformacoesNaNfseRequest request) {
            return base.Channel.IncluirOutrasInformacoesNaNfse(request);
        }
        
        public string IncluirOutrasInformacoesNaNfse(string inscricaoMunicipalPrestador, string numeroNfse, string codigoVerificacao, string outrasInformacoes) {
            ServiceAbrasf203.IncluirOutrasInformacoesNaNfseRequest inValue = new ServiceAbrasf203.IncluirOutrasInformacoesNaNfseRequest();
            inValue.inscricaoMunicipalPrestador = inscricaoMunicipalPrestador;
            inValue.numeroNfse = numeroNfse;
            inValue.codigoVerificacao = codigoVerificacao;
            inValue.outrasInformacoes = outrasInformacoes;
            ServiceAbrasf203.IncluirOutrasInformacoesNaNfseResponse retVal = ((ServiceAbrasf203.Infse)(this)).IncluirOutrasInformacoesNaNfse(inValue);
            return retVal.outputXML;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ServiceAbrasf203.IncluirOutrasInformacoesNaNfseResponse> ServiceAbrasf203.Infse.IncluirOutrasInformacoesNaNfseAsync(ServiceAbrasf203.IncluirOutrasInformacoesNaNfseRequest request) {
            return base.Channel.IncluirOutrasInformacoesNaNfseAsync(request);
        }
        
        public System.Threading.Tasks.Task<ServiceAbrasf203.IncluirOutrasInformacoesNaNfseResponse> IncluirOutrasInformacoesNaNfseAsync(string inscricaoMunicipalPrestador, string numeroNfse, string codigoVerificacao, string outrasInformacoes) {
            ServiceAbrasf203.IncluirOutrasInformacoesNaNfseRequest inValue = new ServiceAbrasf203.IncluirOutrasInformacoesNaNfseRequest();
            inValue.inscricaoMunicipalPrestador = inscricaoMunicipalPrestador;
            inValue.numeroNfse = numeroNfse;
            inValue.codigoVerificacao = codigoVerificacao;
            inValue.outrasInformacoes = outrasInformacoes;
            return ((ServiceAbrasf203.Infse)(this)).IncluirOutrasInformacoesNaNfseAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_Infse)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.TransportWithMessageCredential;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.WSHttpBindingTransport_Infse)) {
                System.ServiceModel.WSHttpBinding result = new System.ServiceModel.WSHttpBinding();
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.SecurityMode.TransportWithMessageCredential;
                result.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None;
                result.Security.Message.ClientCredentialType = System.ServiceModel.MessageCredentialType.UserName;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.WSHttpBindingTransportCertificate_Infse)) {
                System.ServiceModel.WSHttpBinding result = new System.ServiceModel.WSHttpBinding();
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.SecurityMode.TransportWithMessageCredential;
                result.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None;
                result.Security.Message.ClientCredentialType = System.ServiceModel.MessageCredentialType.Certificate;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_Infse)) {
                return new System.ServiceModel.EndpointAddress("https://homologa-luiseduardomagalhaes.saatri.com.br/Servicos/nfse.svc");
            }
            if ((endpointConfiguration == EndpointConfiguration.WSHttpBindingTransport_Infse)) {
                return new System.ServiceModel.EndpointAddress("https://homologa-luiseduardomagalhaes.saatri.com.br/Servicos/nfse.svc/username");
            }
            if ((endpointConfiguration == EndpointConfiguration.WSHttpBindingTransportCertificate_Infse)) {
                return new System.ServiceModel.EndpointAddress("https://homologa-luiseduardomagalhaes.saatri.com.br/Servicos/nfse.svc/certificate");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration {
            
            BasicHttpBinding_Infse,
            
            WSHttpBindingTransport_Infse,
            
            WSHttpBindingTransportCertificate_Infse,
        }
    }
}
