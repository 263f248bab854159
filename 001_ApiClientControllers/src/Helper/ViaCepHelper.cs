using ApiClient.ApiConnect;
using ApiClient.Configuration;
using System.Net.Http.Json;

namespace ApiClient.Helper
{
    /// <summary>
    /// Address of a CEP from the public ViaCEP service, whose base address is the setting
    /// SINGLE_VIACEP_URL (the service answers {base}{cep}/json/).
    /// </summary>
    public static class ViaCepHelper
    {
        private static readonly HttpClient _http = new();

        /// <summary>The fields of the ViaCEP reply, named as the service names them.</summary>
        public class Address
        {
            public string? cep { get; set; }
            public string? logradouro { get; set; }
            public string? complemento { get; set; }
            public string? bairro { get; set; }
            public string? localidade { get; set; }
            public string? uf { get; set; }
            public bool erro { get; set; }
        }

        /// <summary>The address of the CEP, or null when it is unknown, the service fails or its setting is missing.</summary>
        public static async Task<Address?> GetAddress(string cep)
        {
            var baseAddress = ApiSettings.Get(ApiSettings.ViaCepUrl);
            var digits = new string((cep ?? "").Where(char.IsDigit).ToArray());
            if (baseAddress == null || digits.Length != 8)
                return null;
            try
            {
                var address = await _http.GetFromJsonAsync<Address>($"{baseAddress}{digits}/json/", ApiJson.Options);
                return address is { erro: false } ? address : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
