/*
 * Property attributes that hold validation rules as plain data: each stores the message to show
 * when its rule fails, and the two length rules also store a limit. None of them checks a value
 * itself, so how Tamanho and Mensagem are applied is up to the code that reads them off a
 * property.
 */
namespace Dominio.Attribute
{
    /// <summary>
    /// The field name shown in validation messages.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CampoAttribute : System.Attribute
    {
        public CampoAttribute(string nome) => Nome = nome;

        public string Nome { get; }
    }

    /// <summary>
    /// Holds only the message. AttributeUsage limits it to properties, and because AllowMultiple is
    /// not set, a property can carry it only once.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ObrigatorioAttribute : System.Attribute
    {
        public ObrigatorioAttribute(string mensagem) => Mensagem = mensagem;

        public string Mensagem { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class EmailAttribute : System.Attribute
    {
        public EmailAttribute(string mensagem) => Mensagem = mensagem;

        public string Mensagem { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class MinTamanhoAttribute : System.Attribute
    {
        /// <summary>
        /// The limit and message are stored as given. Nothing here rejects a negative Tamanho, or a
        /// MinTamanho above the MaxTamanho on the same property.
        /// </summary>
        public MinTamanhoAttribute(int tamanho, string mensagem)
        {
            Tamanho = tamanho;
            Mensagem = mensagem;
        }

        public int Tamanho { get; }
        public string Mensagem { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class MaxTamanhoAttribute : System.Attribute
    {
        public MaxTamanhoAttribute(int tamanho, string mensagem)
        {
            Tamanho = tamanho;
            Mensagem = mensagem;
        }

        public int Tamanho { get; }
        public string Mensagem { get; }
    }
}
