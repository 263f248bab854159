/*
 * A user profile: description, administrator flag and list of user actions; ToString gives "code -
 * description".
 */
namespace Dominio.DTO
{
    public class PerfilUsuarioDTO : EntityDTO
    {
        public List<AcaoUsuarioDTO> AcoesUsuario { get; set; }
        public bool Administrador { get; set; }
        public string Descricao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
