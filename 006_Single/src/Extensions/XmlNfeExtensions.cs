/*
 * Converts between NF-e library objects and the application's DTOs. ToXmlNfeProc wraps a stored
 * NF-e XML, together with the protocol built from its Nfe data, into an nfeProc document string.
 * The other two methods copy an NF-e's issuer or recipient into a PessoaDTO with an address.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Helper;

namespace Single.Extensions
{
    public static class XmlNfeExtensions
    {
        public static string ToXmlNfeProc(this XmlNfeDTO xmlNfe)
        {
            // The XML text is parsed into an NFe object and paired with the protNFe that ToProtNfe
            // produces from xmlNfe.Nfe. The result is tagged as version 4.00 and then serialized
            // back to a string.
            var nfeProc = new NFe.Classes.nfeProc()
            {
                NFe = NFe.Utils.NFe.ExtNFe.CarregarDeXmlString(new NFe.Classes.NFe(), xmlNfe.Xml!, false),
                versao = "4.00",
                protNFe = xmlNfe.Nfe.ToProtNfe()
            };

            return NFe.Utils.NFe.ExtNfeProc.ObterXmlString(nfeProc);
        }

        /// <summary>
        /// A CNPJ that is not blank marks the person as a legal entity and becomes the document;
        /// otherwise the CPF is used. A blank IE means a non-contributor. CRT is cast numerically
        /// to CodigoRegimeTributario. The city is looked up from the municipality code cMun, and a
        /// null enderEmit leaves every address field null, UF included.
        /// </summary>
        public static PessoaDTO EmitenteToPessoaDTO(this NFe.Classes.NFe nFe)
        {
            return new PessoaDTO()
            {
                CodigoRegimeTributario = (CodigoRegimeTributario)nFe.infNFe.emit.CRT,
                DocIdentificacao = string.IsNullOrWhiteSpace(nFe.infNFe.emit.CNPJ) ? nFe.infNFe.emit.CPF : nFe.infNFe.emit.CNPJ,
                DocRegistro = nFe.infNFe.emit.IE,
                IndicadorIe = (string.IsNullOrWhiteSpace(nFe.infNFe.emit.IE) ? IndicadorIe.NaoContribuinte : IndicadorIe.Contribuinte),
                Nome = nFe.infNFe.emit.xNome,
                Fantasia = nFe.infNFe.emit.xFant,
                Natureza = (string.IsNullOrWhiteSpace(nFe.infNFe.emit.CNPJ) ? NaturezaPessoa.PessoaFisica : NaturezaPessoa.PessoaJuridica),
                Endereco = new EnderecoDTO()
                {
                    Bairro = nFe.infNFe.emit.enderEmit?.xBairro,
                    CEP = nFe.infNFe.emit.enderEmit?.CEP,
                    Cidade = MunicipiosHelper.GetMunicipio(nFe.infNFe.emit.enderEmit?.cMun),
                    Complemento = nFe.infNFe.emit.enderEmit?.xCpl,
                    Logradouro = nFe.infNFe.emit.enderEmit?.xLgr,
                    Numero = nFe.infNFe.emit.enderEmit?.nro,
                    UF = nFe.infNFe.emit.enderEmit?.UF.ToString()
                }
            };
        }

        /// <summary>
        /// Follows the same rules as the issuer mapping, but sets no tax regime or trade name, and
        /// takes the city straight from the xMun name rather than from a code lookup. infNFe.dest
        /// is read without a null check, so an NF-e without a recipient throws
        /// NullReferenceException.
        /// </summary>
        public static PessoaDTO DestinatarioToPessoaDTO(this NFe.Classes.NFe nFe)
        {
            return new PessoaDTO()
            {
                DocIdentificacao = string.IsNullOrWhiteSpace(nFe.infNFe.dest.CNPJ) ? nFe.infNFe.dest.CPF : nFe.infNFe.dest.CNPJ,
                DocRegistro = nFe.infNFe.dest.IE,
                IndicadorIe = (string.IsNullOrWhiteSpace(nFe.infNFe.dest.IE) ? IndicadorIe.NaoContribuinte : IndicadorIe.Contribuinte),
                Nome = nFe.infNFe.dest.xNome,
                Natureza = (string.IsNullOrWhiteSpace(nFe.infNFe.dest.CNPJ) ? NaturezaPessoa.PessoaFisica : NaturezaPessoa.PessoaJuridica),
                Endereco = new EnderecoDTO()
                {
                    Bairro = nFe.infNFe.dest.enderDest?.xBairro,
                    CEP = nFe.infNFe.dest.enderDest?.CEP,
                    Cidade = nFe.infNFe.dest.enderDest?.xMun,
                    Complemento = nFe.infNFe.dest.enderDest?.xCpl,
                    Logradouro = nFe.infNFe.dest.enderDest?.xLgr,
                    Numero = nFe.infNFe.dest.enderDest?.nro,
                    UF = nFe.infNFe.dest.enderDest?.UF.ToString()
                }
            };
        }

    }
}
