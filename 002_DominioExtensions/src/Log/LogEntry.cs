namespace Dominio.Log
{
    /// <summary>
    /// One line of the application log handed to the log viewer.
    /// </summary>
    public class LogEntry
    {
    }
}
