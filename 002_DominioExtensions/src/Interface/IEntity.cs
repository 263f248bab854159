using Dominio.Enumerations;

namespace Dominio.Interface
{
    /// <summary>
    /// An entity that reports and messages can be sent about.
    /// </summary>
    public interface IEntity
    {
        Guid Id { get; set; }

        /// <summary>
        /// The e-mail addresses or phone numbers a message about this entity goes to.
        /// </summary>
        IEnumerable<string> GetDestinatarios(TipoDestinatario tipoDestinatario);
    }

    /// <summary>
    /// A nature of operation or service that the PDV can sell under.
    /// </summary>
    public interface INatureza
    {
        string DescricaoPdv { get; set; }
    }
}
