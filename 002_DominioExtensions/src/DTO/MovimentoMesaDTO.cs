namespace Dominio.DTO
{
    /// <summary>
    /// The open movement of a table, with the time it was opened.
    /// </summary>
    public class MovimentoMesaDTO : EntityDTO
    {
        public DateTime? Abertura { get; set; }
    }
}
