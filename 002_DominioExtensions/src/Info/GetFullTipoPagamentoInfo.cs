/*
 * Wraps a single TipoTitulo value as the request's only field.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class GetFullTipoPagamentoInfo
    {
        public TipoTitulo TipoTitulo { get; set; }
    }
}
