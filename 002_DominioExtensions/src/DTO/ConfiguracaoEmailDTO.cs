/*
 * Settings for reaching an SMTP server: host, port, SSL flag and account.
 */
namespace Dominio.DTO
{
    public class ConfiguracaoEmailDTO : EntityDTO
    {
        public bool SSL { get; set; }
        public int EnviosIntervalo { get; set; }
        /// <summary>
        /// The units of Intervalo are not fixed by this class.
        /// </summary>
        public int Intervalo { get; set; }
        public int Porta { get; set; }
        public string Email { get; set; }
        public string Senha { get; set; }
        public string ServidorSmtp { get; set; }
    }
}
