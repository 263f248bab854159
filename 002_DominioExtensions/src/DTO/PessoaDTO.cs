/*
 * A person record with documents, regime, address, emails and phones. The copy constructor,
 * GetPessoaDTO and GetPessoaDTO<T> all go through CopiarDe, which sets the base entity fields and
 * the person's own fields one by one, so converting to another type keeps the shared data and
 * drops the rest. GetDestinatarios turns the person into message recipients, by email or by phone.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class PessoaDTO : EntityDTO
    {
        public CodigoRegimeTributario? CodigoRegimeTributario { get; set; }
        public DateTime? DataNascimento { get; set; }
        public EnderecoDTO Endereco { get; set; }
        public Guid PessoaId { get; set; }
        public IndicadorIe? IndicadorIe { get; set; }
        public List<EmailDTO> Emails { get; set; }
        public List<TelefoneDTO> Telefones { get; set; }
        public NaturezaPessoa? Natureza { get; set; }
        public RegimeTributario? RegimeTributario { get; set; }
        public string DocIdentificacao { get; set; }
        public string DocRegistro { get; set; }
        public string Fantasia { get; set; }
        public string Nome { get; set; }
        public string Observacao { get; set; }

        public PessoaDTO() { }

        /// <summary>
        /// Copies the person's own data, so a client or supplier can be made from any person.
        /// </summary>
        public PessoaDTO(PessoaDTO pessoa)
        {
            CopiarDe(pessoa);
        }

        /// <summary>
        /// A plain PessoaDTO with this person's data, without the fields of the derived type.
        /// </summary>
        public PessoaDTO GetPessoaDTO() => new(this);

        /// <summary>
        /// Builds a T with its parameterless constructor and copies this person's data into it;
        /// fields that exist only in T keep their defaults.
        /// </summary>
        public T GetPessoaDTO<T>() where T : PessoaDTO, new()
        {
            T pessoa = new();
            pessoa.CopiarDe(this);
            return pessoa;
        }

        /// <summary>
        /// For Email it returns each address that is not null, empty or whitespace; for any other
        /// kind it returns every phone as ToStringSemObs gives it, without filtering. A null list
        /// yields an empty sequence, never null.
        /// </summary>
        public override IEnumerable<string> GetDestinatarios(TipoDestinatario tipoDestinatario)
        {
            return tipoDestinatario == TipoDestinatario.Email
                ? Emails?.Select(x => x.Endereco).Where(x => !string.IsNullOrWhiteSpace(x)) ?? []
                : Telefones?.Select(x => x.ToStringSemObs()) ?? [];
        }

        public override string ToString() => $"{Codigo} - {Nome}";

        /// <summary>
        /// Copies references, not contents: the Emails and Telefones lists end up shared between
        /// source and copy, so adding to one list shows in the other. A null source throws
        /// NullReferenceException at the first read.
        /// </summary>
        private void CopiarDe(PessoaDTO pessoa)
        {
            Id = pessoa.Id;
            Codigo = pessoa.Codigo;
            DataCadastro = pessoa.DataCadastro;
            Status = pessoa.Status;
            PessoaId = pessoa.PessoaId;
            Nome = pessoa.Nome;
            Fantasia = pessoa.Fantasia;
            DocIdentificacao = pessoa.DocIdentificacao;
            DocRegistro = pessoa.DocRegistro;
            Natureza = pessoa.Natureza;
            IndicadorIe = pessoa.IndicadorIe;
            CodigoRegimeTributario = pessoa.CodigoRegimeTributario;
            RegimeTributario = pessoa.RegimeTributario;
            DataNascimento = pessoa.DataNascimento;
            Observacao = pessoa.Observacao;
            Endereco = pessoa.Endereco;
            Emails = pessoa.Emails;
            Telefones = pessoa.Telefones;
        }
    }
}
