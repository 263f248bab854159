namespace ApiClient.Configuration
{
    /// <summary>
    /// Addresses ApiClient talks to. None is written in the code: each comes from an environment
    /// variable (see the README). An unset variable leaves the address null and the calls that
    /// need it fail with a message naming the variable.
    /// </summary>
    public static class ApiSettings
    {
        public const string ApiUrl = "SINGLE_API_URL";
        public const string ApiUrlTeste = "SINGLE_API_URL_TESTE";
        public const string ViaCepUrl = "SINGLE_VIACEP_URL";
        public const string CnpjUrl = "SINGLE_CNPJ_URL";

        public static string? Get(string name)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrWhiteSpace(value) ? null : value.TrimEnd('/') + "/";
        }
    }
}
