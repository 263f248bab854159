/*
 * Carries a user id with document, image and name strings.
 */
namespace Dominio.Info
{
    public class EditUserInfo
    {
        public Guid? IdUsuario { get; set; }
        public string DocIdentificacao { get; set; }
        public string Imagem { get; set; }
        public string Nome { get; set; }
    }
}
