using Dominio.Enumerations;
using Dominio.Interface;

namespace Dominio.DTO
{
    /// <summary>
    /// The identity shared by every entity, so a report or message can point at any of them.
    /// </summary>
    public class EntityIdDTO : IEntity
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Nobody by default; entities tied to a person send to that person's contacts.
        /// </summary>
        public virtual IEnumerable<string> GetDestinatarios(TipoDestinatario tipoDestinatario) => [];
    }
}
