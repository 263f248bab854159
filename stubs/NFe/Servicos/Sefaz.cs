// Stand-in for the NF-e library's network layer (NFe.Utils.Tcp): the SEFAZ web services cannot be
// reached here, so this in-memory state answers them. It lives as long as the process.
using DFe.Classes.Entidades;
using NFe.Classes.Protocolo;
using NFe.Classes.Servicos.Evento;
using NFe.Classes.Servicos.Tipos;
using NFeDoc = NFe.Classes.NFe;

namespace NFe.Utils.Tcp
{
    internal static class Sefaz
    {
        internal const string VerAplic = "STANDIN-4.00";

        internal static readonly object Lock = new();

        /// <summary>Authorized NF-e by access key.</summary>
        internal static readonly Dictionary<string, NotaAutorizada> Notas = new();

        /// <summary>Asynchronous lots by receipt number (nRec).</summary>
        internal static readonly Dictionary<string, Lote> Lotes = new();

        internal static readonly List<EventoRegistrado> Eventos = new();

        internal static readonly List<FaixaInutilizada> Inutilizadas = new();

        /// <summary>Documents for the distribution service, by recipient document and NSU.</summary>
        internal static readonly List<DocumentoDistribuido> Distribuicao = new();

        private static long _protocolo;
        private static long _recibo;
        private static long _nsu;

        internal static string NovoProtocolo(Estado cUF) => $"1{(int)cUF:00}{DateTime.Now:yy}{++_protocolo:0000000000}";

        internal static string NovoRecibo(Estado cUF) => $"{(int)cUF:00}{DateTime.Now:yy}{++_recibo:00000000000}";

        internal static long NovoNsu() => ++_nsu;
    }

    internal sealed class NotaAutorizada
    {
        public NFeDoc NFe { get; init; }
        public protNFe Protocolo { get; init; }
        public string Emitente { get; init; }
        public string? Destinatario { get; init; }
        public long Nsu { get; init; }
        public bool Cancelada { get; set; }
    }

    internal sealed record Lote(DateTimeOffset Recebido, List<protNFe> Protocolos);

    internal sealed record EventoRegistrado(string Chave, TipoEvento Tipo, int Sequencia, string? Autor, infEventoRet Registro);

    internal sealed record FaixaInutilizada(string Cnpj, DFe.Classes.Flags.ModeloDocumento Modelo, int Serie, int Inicio, int Fim);

    internal sealed record DocumentoDistribuido(long Nsu, string Destinatario, string Schema, string Xml, bool Completo);
}
