/*
 * Pairs an image with a group name, and its attributes require both: the image needs at least 5
 * characters and the group needs 2 to 30.
 */
using Dominio.Attribute;

namespace Single.Model
{
    public class GrupoImagem
    {
        [Campo("Grupo")]
        [Obrigatorio("Informe a imagem.")]
        [MinTamanho(5, "A imagem deve ter ao menos 5 caracteres.")]
        public string? Image { get; set; }

        [Campo("Grupo")]
        [Obrigatorio("Informe o grupo.")]
        [MinTamanho(2, "O grupo deve ter ao menos 2 caracteres.")]
        [MaxTamanho(30, "O grupo deve ter no máximo 30 caracteres.")]
        public string? Group { get; set; }
    }
}
