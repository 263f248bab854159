/*
 * A user with name, identification document, profile image, role string, user profile, a list of
 * companies and their own settings.
 */
namespace Dominio.DTO
{
    public class UsuarioDTO : EntityDTO
    {
        public List<EmpresaDTO> Empresas { get; set; }
        public PerfilUsuarioDTO PerfilUsuario { get; set; }
        public string DocIdentificacao { get; set; }
        public string ImagemProfile { get; set; }
        public string Nome { get; set; }
        public string Role { get; set; }
        public UserSettingsDTO UserSettings { get; set; }
    }
}
