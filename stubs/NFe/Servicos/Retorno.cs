// Stand-in for the NF-e library's NFe.Servicos.Retorno (service reply wrappers) (written from 006_Single's callers).
using NFe.Classes.Retorno;
using NFe.Classes.Servicos.Autorizacao;
using NFe.Classes.Servicos.ConsultaGtin;
using NFe.Classes.Servicos.DistribuicaoDFe;
using NFe.Classes.Servicos.Evento;
using NFe.Classes.Servicos.Inutilizacao;

namespace NFe.Servicos.Retorno
{
    public class RetornoNfeStatusServico
    {
        /// <summary>
        /// The wrappers here keep only the parsed reply. The library's reply wrappers also carry
        /// the XML text that was sent and received.
        /// </summary>
        public RetornoNfeStatusServico(retConsStatServ retorno) => Retorno = retorno;

        public retConsStatServ Retorno { get; }
    }

    public class RetornoNFeAutorizacao
    {
        public RetornoNFeAutorizacao(retEnviNFe retorno) => Retorno = retorno;

        public retEnviNFe Retorno { get; }
    }

    public class RetornoNFeRetAutorizacao
    {
        public RetornoNFeRetAutorizacao(retConsReciNFe retorno) => Retorno = retorno;

        public retConsReciNFe Retorno { get; }
    }

    public class RetornoRecepcaoEvento
    {
        public RetornoRecepcaoEvento(retEnvEvento retorno) => Retorno = retorno;

        public retEnvEvento Retorno { get; }
    }

    public class RetornoNfeInutilizacao
    {
        public RetornoNfeInutilizacao(retInutNFe retorno) => Retorno = retorno;

        public retInutNFe Retorno { get; }
    }

    public class RetornoNfeDistDFeInt
    {
        public RetornoNfeDistDFeInt(retDistDFeInt retorno) => Retorno = retorno;

        public retDistDFeInt Retorno { get; }
    }

    public class RetornoConsultaGtin
    {
        public RetornoConsultaGtin(retConsGTIN retorno) => retConsGtin = retorno;

        public retConsGTIN retConsGtin { get; }
    }
}
