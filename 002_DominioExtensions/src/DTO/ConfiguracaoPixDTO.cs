/*
 * Pix setup: a Chave with its TipoPix, a ContaBancariaDTO, and the ApiPixDTO.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ConfiguracaoPixDTO : EntityDTO
    {
        public ApiPixDTO ApiPix { get; set; }
        public ContaBancariaDTO ContaBancaria { get; set; }
        public string Chave { get; set; }
        public TipoPix TipoPix { get; set; }
    }
}
