/*
 * Result holder pairing a ServicoDTO with a returned text and a success flag.
 */
using Dominio.DTO;
using System;

namespace Single.ModelView
{
    public class RetornoSubstituicaoCancelamentoNfse
    {
        public ServicoDTO Servico { get; set; }
        public string Retorno { get; set; }
        public bool Sucesso { get; set; }
    }
}
