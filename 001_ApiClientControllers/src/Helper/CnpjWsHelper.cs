/*
 * Fills a PessoaDTO from a company's record in the CNPJ.ws service. Load keeps only the digits of
 * the CNPJ, requests {base}{digits}, reads the snake_case reply and maps its establishment onto
 * name, registration, contacts and address. A missing setting, a count other than 14 digits, an
 * absent establishment or any exception during the request all give null.
 */
using ApiClient.Configuration;
using Dominio.DTO;
using System.Net.Http.Json;
using System.Text.Json;

namespace ApiClient.Helper
{
    /// <summary>
    /// CNPJ lookup in the public CNPJ.ws service, whose base address is the setting
    /// SINGLE_CNPJ_URL (the service answers {base}{cnpj}).
    /// </summary>
    public class CnpjWsHelper : ICnpjApi
    {
        /// <summary>
        /// Shared by every instance and call; it has no BaseAddress because each call builds the
        /// absolute URL.
        /// </summary>
        private static readonly HttpClient _http = new();
        /// <summary>
        /// Maps the C# names to the reply's snake_case names, so RazaoSocial reads razao_social and
        /// InscricoesEstaduais reads inscricoes_estaduais.
        /// </summary>
        private static readonly JsonSerializerOptions _options = new() { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower, PropertyNameCaseInsensitive = true };

        public async Task<PessoaDTO?> Load(string cnpj)
        {
            var baseAddress = ApiSettings.Get(ApiSettings.CnpjUrl);
            // "12.345.678/0001-90" gives "12345678000190", and a null cnpj gives "", which then
            // fails the length check.
            var digits = new string((cnpj ?? "").Where(char.IsDigit).ToArray());
            if (baseAddress == null || digits.Length != 14)
                return null;
            try
            {
                // The digits are appended with nothing in between, so the setting must end with
                // its own separator. A non-success status throws here and lands in the catch.
                var empresa = await _http.GetFromJsonAsync<Empresa>(baseAddress + digits, _options);
                var e = empresa?.Estabelecimento;
                // Every field except the company name comes from the establishment, so a reply
                // without one is treated as not found.
                if (empresa == null || e == null)
                    return null;
                // DocRegistro takes the first active state registration, or null if there is none.
                // A blank e-mail or phone gives an empty list rather than null. Logradouro joins
                // the type and name while skipping blanks, so "Rua" and "das Flores" give "Rua das
                // Flores".
                return new PessoaDTO
                {
                    Nome = empresa.RazaoSocial,
                    Fantasia = e.NomeFantasia,
                    DocIdentificacao = digits,
                    DocRegistro = e.InscricoesEstaduais?.FirstOrDefault(x => x.Ativo)?.InscricaoEstadual,
                    Emails = string.IsNullOrWhiteSpace(e.Email) ? new() : new() { new EmailDTO { Endereco = e.Email } },
                    Telefones = string.IsNullOrWhiteSpace(e.Telefone1) ? new() : new() { new TelefoneDTO { DDD = e.Ddd1, Numero = e.Telefone1 } },
                    Endereco = new EnderecoDTO
                    {
                        Logradouro = string.Join(" ", new[] { e.TipoLogradouro, e.Logradouro }.Where(x => !string.IsNullOrWhiteSpace(x))),
                        Numero = e.Numero,
                        Complemento = e.Complemento,
                        Bairro = e.Bairro,
                        CEP = e.Cep,
                        Cidade = e.Cidade?.Nome,
                        UF = e.Estado?.Sigla
                    }
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        // The parts of the CNPJ.ws reply that are read.
        private class Empresa { public string? RazaoSocial { get; set; } public Estabelecimento? Estabelecimento { get; set; } }
        private class Estabelecimento
        {
            public string? NomeFantasia { get; set; }
            public string? TipoLogradouro { get; set; }
            public string? Logradouro { get; set; }
            public string? Numero { get; set; }
            public string? Complemento { get; set; }
            public string? Bairro { get; set; }
            public string? Cep { get; set; }
            public string? Ddd1 { get; set; }
            public string? Telefone1 { get; set; }
            public string? Email { get; set; }
            public Cidade? Cidade { get; set; }
            public Estado? Estado { get; set; }
            public List<Inscricao>? InscricoesEstaduais { get; set; }
        }
        private class Cidade { public string? Nome { get; set; } }
        private class Estado { public string? Sigla { get; set; } }
        private class Inscricao { public string? InscricaoEstadual { get; set; } public bool Ativo { get; set; } }
    }
}
