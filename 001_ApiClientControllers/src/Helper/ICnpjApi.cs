using Dominio.DTO;

namespace ApiClient.Helper
{
    /// <summary>Looks a company up by its CNPJ in a public registry.</summary>
    public interface ICnpjApi
    {
        /// <summary>The company as a person, or null when it is not found or the lookup fails.</summary>
        Task<PessoaDTO?> Load(string cnpj);
    }
}
