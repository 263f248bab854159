namespace ServiceAbrasf203 {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://nfse.abrasf.org.br", ConfigurationName="ServiceAbrasf203.Infse")]
    public interface Infse {
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/RecepcionarLoteRps", ReplyAction="http://nfse.abrasf.org.br/Infse/RecepcionarLoteRpsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceAbrasf203.ExcecaoDetalhes), Action="http://nfse.abrasf.org.br/Infse/RecepcionarLoteRpsExcecaoDetalhesFault", Name="ExcecaoDetalhes")]
        RecepcionarLoteRpsResponse RecepcionarLoteRps(RecepcionarLoteRpsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/RecepcionarLoteRps", ReplyAction="http://nfse.abrasf.org.br/Infse/RecepcionarLoteRpsResponse")]
        System.Threading.Tasks.Task<RecepcionarLoteRpsResponse> RecepcionarLoteRpsAsync(RecepcionarLoteRpsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/RecepcionarLoteRpsSincrono", ReplyAction="http://nfse.abrasf.org.br/Infse/RecepcionarLoteRpsSincronoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceAbrasf203.ExcecaoDetalhes), Action="http://nfse.abrasf.org.br/Infse/RecepcionarLoteRpsSincronoExcecaoDetalhesFault", Name="ExcecaoDetalhes")]
        RecepcionarLoteRpsSincronoResponse RecepcionarLoteRpsSincrono(RecepcionarLoteRpsSincronoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/RecepcionarLoteRpsSincrono", ReplyAction="http://nfse.abrasf.org.br/Infse/RecepcionarLoteRpsSincronoResponse")]
        System.Threading.Tasks.Task<RecepcionarLoteRpsSincronoResponse> RecepcionarLoteRpsSincronoAsync(RecepcionarLoteRpsSincronoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/GerarNfse", ReplyAction="http://nfse.abrasf.org.br/Infse/GerarNfseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceAbrasf203.ExcecaoDetalhes), Action="http://nfse.abrasf.org.br/Infse/GerarNfseExcecaoDetalhesFault", Name="ExcecaoDetalhes")]
        GerarNfseResponse GerarNfse(GerarNfseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/GerarNfse", ReplyAction="http://nfse.abrasf.org.br/Infse/GerarNfseResponse")]
        System.Threading.Tasks.Task<GerarNfseResponse> GerarNfseAsync(GerarNfseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/CancelarNfse", ReplyAction="http://nfse.abrasf.org.br/Infse/CancelarNfseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceAbrasf203.ExcecaoDetalhes), Action="http://nfse.abrasf.org.br/Infse/CancelarNfseExcecaoDetalhesFault", Name="ExcecaoDetalhes")]
        CancelarNfseResponse CancelarNfse(CancelarNfseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/CancelarNfse", ReplyAction="http://nfse.abrasf.org.br/Infse/CancelarNfseResponse")]
        System.Threading.Tasks.Task<CancelarNfseResponse> CancelarNfseAsync(CancelarNfseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/SubstituirNfse", ReplyAction="http://nfse.abrasf.org.br/Infse/SubstituirNfseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceAbrasf203.ExcecaoDetalhes), Action="http://nfse.abrasf.org.br/Infse/SubstituirNfseExcecaoDetalhesFault", Name="ExcecaoDetalhes")]
        SubstituirNfseResponse SubstituirNfse(SubstituirNfseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/SubstituirNfse", ReplyAction="http://nfse.abrasf.org.br/Infse/SubstituirNfseResponse")]
        System.Threading.Tasks.Task<SubstituirNfseResponse> SubstituirNfseAsync(SubstituirNfseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/ConsultarLoteRps", ReplyAction="http://nfse.abrasf.org.br/Infse/ConsultarLoteRpsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceAbrasf203.ExcecaoDetalhes), Action="http://nfse.abrasf.org.br/Infse/ConsultarLoteRpsExcecaoDetalhesFault", Name="ExcecaoDetalhes")]
        ConsultarLoteRpsResponse ConsultarLoteRps(ConsultarLoteRpsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/ConsultarLoteRps", ReplyAction="http://nfse.abrasf.org.br/Infse/ConsultarLoteRpsResponse")]
        System.Threading.Tasks.Task<ConsultarLoteRpsResponse> ConsultarLoteRpsAsync(ConsultarLoteRpsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/ConsultarNfsePorRps", ReplyAction="http://nfse.abrasf.org.br/Infse/ConsultarNfsePorRpsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceAbrasf203.ExcecaoDetalhes), Action="http://nfse.abrasf.org.br/Infse/ConsultarNfsePorRpsExcecaoDetalhesFault", Name="ExcecaoDetalhes")]
        ConsultarNfsePorRpsResponse ConsultarNfsePorRps(ConsultarNfsePorRpsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/ConsultarNfsePorRps", ReplyAction="http://nfse.abrasf.org.br/Infse/ConsultarNfsePorRpsResponse")]
        System.Threading.Tasks.Task<ConsultarNfsePorRpsResponse> ConsultarNfsePorRpsAsync(ConsultarNfsePorRpsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/ConsultarNfseServicoPrestado", ReplyAction="http://nfse.abrasf.org.br/Infse/ConsultarNfseServicoPrestadoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceAbrasf203.ExcecaoDetalhes), Action="http://nfse.abrasf.org.br/Infse/ConsultarNfseServicoPrestadoExcecaoDetalhesFault", Name="ExcecaoDetalhes")]
        ConsultarNfseServicoPrestadoResponse ConsultarNfseServicoPrestado(ConsultarNfseServicoPrestadoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/ConsultarNfseServicoPrestado", ReplyAction="http://nfse.abrasf.org.br/Infse/ConsultarNfseServicoPrestadoResponse")]
        System.Threading.Tasks.Task<ConsultarNfseServicoPrestadoResponse> ConsultarNfseServicoPrestadoAsync(ConsultarNfseServicoPrestadoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/ConsultarNfseServicoTomado", ReplyAction="http://nfse.abrasf.org.br/Infse/ConsultarNfseServicoTomadoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceAbrasf203.ExcecaoDetalhes), Action="http://nfse.abrasf.org.br/Infse/ConsultarNfseServicoTomadoExcecaoDetalhesFault", Name="ExcecaoDetalhes")]
        ConsultarNfseServicoTomadoResponse ConsultarNfseServicoTomado(ConsultarNfseServicoTomadoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/ConsultarNfseServicoTomado", ReplyAction="http://nfse.abrasf.org.br/Infse/ConsultarNfseServicoTomadoResponse")]
        System.Threading.Tasks.Task<ConsultarNfseServicoTomadoResponse> ConsultarNfseServicoTomadoAsync(ConsultarNfseServicoTomadoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/ConsultarNfsePorFaixa", ReplyAction="http://nfse.abrasf.org.br/Infse/ConsultarNfsePorFaixaResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceAbrasf203.ExcecaoDetalhes), Action="http://nfse.abrasf.org.br/Infse/ConsultarNfsePorFaixaExcecaoDetalhesFault", Name="ExcecaoDetalhes")]
        ConsultarNfsePorFaixaResponse ConsultarNfsePorFaixa(ConsultarNfsePorFaixaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/ConsultarNfsePorFaixa", ReplyAction="http://nfse.abrasf.org.br/Infse/ConsultarNfsePorFaixaResponse")]
        System.Threading.Tasks.Task<ConsultarNfsePorFaixaResponse> ConsultarNfsePorFaixaAsync(ConsultarNfsePorFaixaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/IncluirOutrasInformacoesNaNfse", ReplyAction="http://nfse.abrasf.org.br/Infse/IncluirOutrasInformacoesNaNfseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ServiceAbrasf203.ExcecaoDetalhes), Action="http://nfse.abrasf.org.br/Infse/IncluirOutrasInformacoesNaNfseExcecaoDetalhesFault", Name="ExcecaoDetalhes")]
        IncluirOutrasInformacoesNaNfseResponse IncluirOutrasInformacoesNaNfse(IncluirOutrasInformacoesNaNfseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://nfse.abrasf.org.br/Infse/IncluirOutrasInformacoesNaNfse", ReplyAction="http://nfse.abrasf.org.br/Infse/IncluirOutrasInformacoesNaNfseResponse")]
        System.Threading.Tasks.Task<IncluirOutrasInformacoesNaNfseResponse> IncluirOutrasInformacoesNaNfseAsync(IncluirOutrasInformacoesNaNfseRequest request);
    }
}
