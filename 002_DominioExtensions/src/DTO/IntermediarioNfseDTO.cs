namespace Dominio.DTO
{
    /// <summary>
    /// The intermediary of a service that withholds ISS for another party.
    /// </summary>
    public class IntermediarioNfseDTO
    {
        public string RazaoSocial { get; set; }
        public string DocIdentificacao { get; set; }
        public string InscricaoMunicipal { get; set; }
        public int? CodigoMunicipio { get; set; }
    }
}
