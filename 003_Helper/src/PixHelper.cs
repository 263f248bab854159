using System;
using Dominio.DTO;
using Dominio.Enumerations;

namespace Helper
{
    public class PixHelper
    {
        public static PixDTO GerarPix(decimal valor, ConfiguracaoPixDTO configuracaoPix, EmpresaDTO empresa)
        {
            // Returns null when the key configuration, company or its address is missing, since
            // the city comes from the address.
            if (configuracaoPix == null || empresa == null || empresa.Endereco == null)
            {
                return null;
            }

            var pixDTO = new PixDTO
            {
                TipoPix = configuracaoPix.TipoPix,
                Chave = configuracaoPix.Chave,
                Valor = valor
            };

            if (pixDTO.TipoPix == TipoPix.ESTATICO)
            {
                // The transaction identifier is the first 25 characters of a fresh GUID without dashes, so each call yields a
                // different code even for the same amount and key.
                pixDTO.PixCode = Pix.PixGenerator.GerarCodigo(configuracaoPix.Chave, valor, empresa.Nome, empresa.Endereco.Cidade, Guid.NewGuid().ToString("N").Substring(0, 25));
                pixDTO.QrCode = Pix.PixGenerator.GerarQrCode(pixDTO.PixCode, "");
            }

            return pixDTO;
        }
    }
}
