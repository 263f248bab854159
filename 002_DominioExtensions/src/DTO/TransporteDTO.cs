/*
 * Freight data: the supplier, freight modality, Placa, RNTC and Uf. A new instance's
 * ModalidadeFrete is 0, which names no member.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class TransporteDTO : EntityDTO
    {
        public FornecedorDTO Fornecedor { get; set; }
        public ModalidadeFrete ModalidadeFrete { get; set; }
        public string Placa { get; set; }
        public string RNTC { get; set; }
        public string Uf { get; set; }
    }
}
