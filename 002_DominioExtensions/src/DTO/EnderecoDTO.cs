namespace Dominio.DTO
{
    public class EnderecoDTO : EntityDTO
    {
        public string Bairro { get; set; }
        public string CEP { get; set; }
        public string Cidade { get; set; }
        public string Complemento { get; set; }
        public string Logradouro { get; set; }
        public string Numero { get; set; }
        public string UF { get; set; }

        /// <summary>
        /// The address on one line: street, number, complement, district, city/UF and CEP, skipping
        /// the parts that are empty.
        /// </summary>
        public string GetEndereco3()
        {
            string cidadeUf = string.Join("/", new[] { Cidade, UF }.Where(x => !string.IsNullOrWhiteSpace(x)));
            return string.Join(", ", new[] { Logradouro, Numero, Complemento, Bairro, cidadeUf, CEP }.Where(x => !string.IsNullOrWhiteSpace(x)));
        }
    }
}
