/*
 * Declares the web service's SOAP operations as a WCF service contract. Each operation appears
 * twice: as a blocking method, and as a Task-returning method that sends the same request message.
 * A client or channel built on this contract sends the request type's content under the
 * operation's action and maps the reply into the response type. ConfigurationName is the name an
 * endpoint in configuration uses to point at this contract.
 */
namespace ServiceAbrasf202 {
    // The service contract that NfseWSServiceSoapClient implements. Actions follow the service
    // namespace ("http://nfse.abrasf.org.br/{operation}"); replies are accepted under any action.
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://nfse.abrasf.org.br", ConfigurationName="ServiceAbrasf202.NfseWSServiceSoap")]
    public interface NfseWSServiceSoap {
        
        /// <summary>
        /// The Action value is sent as the message's SOAP action, and the service uses it to route
        /// the call. It must match the service's published string exactly, including case.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/GerarNfse", ReplyAction="*")]
        GerarNfseResponse GerarNfse(GerarNfseRequest request);
        
        /// <summary>
        /// The Async form reuses the blocking form's Action. WCF accepts one action twice only for
        /// such a sync and async pair, so renaming one side or changing its message types makes
        /// building the contract fail.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/GerarNfse", ReplyAction="*")]
        System.Threading.Tasks.Task<GerarNfseResponse> GerarNfseAsync(GerarNfseRequest request);
        
        /// <summary>
        /// Cancellation follows the same pattern; the request type decides what document the call
        /// carries.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/CancelarNfse", ReplyAction="*")]
        CancelarNfseResponse CancelarNfse(CancelarNfseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/CancelarNfse", ReplyAction="*")]
        System.Threading.Tasks.Task<CancelarNfseResponse> CancelarNfseAsync(CancelarNfseRequest request);
        
        /// <summary>
        /// Its action differs from CancelarNfse's, so the service treats replacement as a separate
        /// operation even though it also cancels an invoice.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/SubstituirNfse", ReplyAction="*")]
        SubstituirNfseResponse SubstituirNfse(SubstituirNfseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/SubstituirNfse", ReplyAction="*")]
        System.Threading.Tasks.Task<SubstituirNfseResponse> SubstituirNfseAsync(SubstituirNfseRequest request);
        
        /// <summary>
        /// RecepcionarLoteRpsSincrono and RecepcionarLoteRps are distinct operations with distinct
        /// actions. Which one runs depends only on the method the caller invokes.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/RecepcionarLoteRpsSincrono", ReplyAction="*")]
        RecepcionarLoteRpsSincronoResponse RecepcionarLoteRpsSincrono(RecepcionarLoteRpsSincronoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/RecepcionarLoteRpsSincrono", ReplyAction="*")]
        System.Threading.Tasks.Task<RecepcionarLoteRpsSincronoResponse> RecepcionarLoteRpsSincronoAsync(RecepcionarLoteRpsSincronoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/RecepcionarLoteRps", ReplyAction="*")]
        RecepcionarLoteRpsResponse RecepcionarLoteRps(RecepcionarLoteRpsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/RecepcionarLoteRps", ReplyAction="*")]
        System.Threading.Tasks.Task<RecepcionarLoteRpsResponse> RecepcionarLoteRpsAsync(RecepcionarLoteRpsRequest request);
        
        /// <summary>
        /// Lot query, with request and response types separate from those of the lot submissions
        /// above.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/ConsultarLoteRps", ReplyAction="*")]
        ConsultarLoteRpsResponse ConsultarLoteRps(ConsultarLoteRpsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/ConsultarLoteRps", ReplyAction="*")]
        System.Threading.Tasks.Task<ConsultarLoteRpsResponse> ConsultarLoteRpsAsync(ConsultarLoteRpsRequest request);
        
        /// <summary>
        /// ConsultarNfseServicoPrestado and ConsultarNfseServicoTomado differ only in their action
        /// and message types, which keeps the two queries apart on the service.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/ConsultarNfseServicoPrestado", ReplyAction="*")]
        ConsultarNfseServicoPrestadoResponse ConsultarNfseServicoPrestado(ConsultarNfseServicoPrestadoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/ConsultarNfseServicoPrestado", ReplyAction="*")]
        System.Threading.Tasks.Task<ConsultarNfseServicoPrestadoResponse> ConsultarNfseServicoPrestadoAsync(ConsultarNfseServicoPrestadoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/ConsultarNfseServicoTomado", ReplyAction="*")]
        ConsultarNfseServicoTomadoResponse ConsultarNfseServicoTomado(ConsultarNfseServicoTomadoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/ConsultarNfseServicoTomado", ReplyAction="*")]
        System.Threading.Tasks.Task<ConsultarNfseServicoTomadoResponse> ConsultarNfseServicoTomadoAsync(ConsultarNfseServicoTomadoRequest request);
        
        /// <summary>
        /// ConsultarNfsePorFaixa and ConsultarNfsePorRps complete the query operations, each again
        /// a blocking and Task-returning pair sharing one action.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/ConsultarNfsePorFaixa", ReplyAction="*")]
        ConsultarNfsePorFaixaResponse ConsultarNfsePorFaixa(ConsultarNfsePorFaixaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/ConsultarNfsePorFaixa", ReplyAction="*")]
        System.Threading.Tasks.Task<ConsultarNfsePorFaixaResponse> ConsultarNfsePorFaixaAsync(ConsultarNfsePorFaixaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/ConsultarNfsePorRps", ReplyAction="*")]
        ConsultarNfsePorRpsResponse ConsultarNfsePorRps(ConsultarNfsePorRpsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/ConsultarNfsePorRps", ReplyAction="*")]
        System.Threading.Tasks.Task<ConsultarNfsePorRpsResponse> ConsultarNfsePorRpsAsync(ConsultarNfsePorRpsRequest request);
    }
}
