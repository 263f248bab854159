// Stand-in for the NF-e library's NFe.Utils.ConfiguracaoServico (written from 006_Single's callers).
using System.Net;
using DFe.Classes.Entidades;
using DFe.Classes.Flags;
using NFe.Classes.Informacoes.Identificacao.Tipos;

namespace NFe.Utils
{
    /// <summary>Settings of the NF-e services. One shared instance (Instancia), which callers rewrite before each use.</summary>
    public class ConfiguracaoServico
    {
        private static readonly Lazy<ConfiguracaoServico> _instancia = new(() => new ConfiguracaoServico());

        public static ConfiguracaoServico Instancia => _instancia.Value;

        /// <summary>Certificate that signs the documents.</summary>
        public ConfiguracaoCertificado Certificado { get; set; } = new();

        public Estado cUF { get; set; }

        public bool RemoverAcentos { get; set; }

        public SecurityProtocolType ProtocoloDeSeguranca { get; set; }

        public TipoAmbiente tpAmb { get; set; }

        public bool DefineVersaoServicosAutomaticamente { get; set; }

        public VersaoServico VersaoLayout { get; set; }

        public TipoEmissao tpEmis { get; set; }

        /// <summary>Folder of the layout schemas (nfe_v4.00.xsd) used by ExtNFe.Valida.</summary>
        public string DiretorioSchemas { get; set; }

        public string DiretorioSalvarXml { get; set; }

        public bool SalvarXmlServicos { get; set; }

        /// <summary>Time-out of a service call, in milliseconds.</summary>
        public int TimeOut { get; set; }

        public ModeloDocumento ModeloDocumento { get; set; }
    }

    public class ConfiguracaoCertificado
    {
        /// <summary>Serial number of the certificate in the current user's personal store (My).</summary>
        public string? Serial { get; set; }
    }
}
