/*
 * Message bundling an NFe.Classes.NFe object with its NfeDTO and an optional Guid in
 * IdManifestacao, which is null unless passed. The type is fully qualified because NFe is also a
 * namespace name.
 */
using Dominio.DTO;
using NFe.Classes;
using System;

namespace Single.Messages
{
    public class ImportarXmlNfeMsg
    {
        public ImportarXmlNfeMsg(NFe.Classes.NFe nfe, NfeDTO nfeDTO, Guid? idManifestacao = null)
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
