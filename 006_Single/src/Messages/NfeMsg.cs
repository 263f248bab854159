using Dominio.DTO;

namespace Single.Messages
{
    /// <summary>
    /// Carries a parsed NF-e and its DTO to the XML import screen.
    /// </summary>
    public class NfeMsg
    {
        public NfeMsg(NFe.Classes.NFe nfe, NfeDTO nfeDTO, Guid? idManifestacao = null)
        {
            Nfe = nfe;
            NfeDTO = nfeDTO;
            IdManifestacao = idManifestacao;
        }

        public NFe.Classes.NFe Nfe { get; set; }
        public NfeDTO NfeDTO { get; set; }
        public Guid? IdManifestacao { get; set; }
    }
}
