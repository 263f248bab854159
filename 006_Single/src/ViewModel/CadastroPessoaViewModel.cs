/*
 * Edit-form view model for a person-like record, generic over a PessoaDTO subtype. Some bindable
 * properties pass straight through to Entity. Others (document, address fields, phone and e-mail
 * lists) live in local fields: SetEntity loads them from Entity and Save copies them back. Typing
 * a CPF/CNPJ while inserting starts LoadByDoc, which tries the typed controller, then the general
 * person controller, then an external CNPJ lookup, and copies any match through LoadFromPessoa.
 * Typing an 8-digit CEP fills address fields from ViaCep. Save validates, writes the local fields
 * into Entity, calls the controller and replaces Entity with the returned record.
 */
using ApiClient;
using ApiClient.Controllers;
using ApiClient.Helper;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Results;
using Single.Extensions;
using EnumExtensions = Single.Extensions.EnumExtensions;
using Single.Helper;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Single.ViewModel
{
    /// <summary>
    /// T must derive from PessoaDTO and have a parameterless constructor; the fields and lookups
    /// here are shared by every person-like registration screen.
    /// </summary>
    public class CadastroPessoaViewModel<T> : CadastroBaseViewModel<T> where T : PessoaDTO, new()
    {
        // Dados de cidades e estados
        private readonly Dictionary<string, List<string>> _municipios;

        // Serviços
        private readonly ICnpjApi _cnpjApi;

        /// <summary>
        /// The combo lists hold enum description texts. The matching string properties turn a
        /// selected text back into an enum with GetEnumFromDescription, so the two must use the
        /// same descriptions.
        /// </summary>
        public CadastroPessoaViewModel(ISessionService session) : base(session)
        {
            Naturezas = EnumExtensions.GetEnumListDescriptions<NaturezaPessoa>(typeof(NaturezaPessoa));
            IndicadoresIe = EnumExtensions.GetEnumListDescriptions<IndicadorIe>(typeof(IndicadorIe));
            CodigoRegimesTributario = EnumExtensions.GetEnumListDescriptions<CodigoRegimeTributario>(typeof(CodigoRegimeTributario));
            RegimesTributario = EnumExtensions.GetEnumListDescriptions<RegimeTributario>(typeof(RegimeTributario));

            // Ufs follows the dictionary's key enumeration order.
            _municipios = MunicipiosHelper.GetMunicipios();
            ObservableCollection<string> ufs = [];
            foreach (var uf in _municipios.Keys)
            {
                ufs.Add(uf);
            }
            Ufs = ufs;

            // Commands
            AddEmailCommand = new RelayCommand(AddEmail);
            AddTelefoneCommand = new RelayCommand(AddTelefone);
            RemoveEmailCommand = new RelayCommand<EmailDTO>(RemoveEmail);
            RemoveTelefoneCommand = new RelayCommand<TelefoneDTO>(RemoveTelefone);

            // Services
            _cnpjApi = new CnpjWsHelper();
        }

        /// <summary>
        /// DocIdentificacao is assigned through its setter before Inserting is updated. LoadByDoc
        /// checks Inserting before its first await, so the lookup this triggers sees the previous
        /// Inserting value. With a null Entity, Inserting becomes false because null never equals
        /// Guid.Empty.
        /// </summary>
        protected override void Loaded()
        {
            SetTitle();

            DocIdentificacao = Entity?.DocIdentificacao;
            Inserting = Entity?.Id == Guid.Empty;
        }

        /// <summary>
        /// A new entity gets a fixed title; otherwise the trade name is used, which is null when
        /// there is no Entity.
        /// </summary>
        protected override void SetTitle()
        {
            if (Entity?.IsNew == true)
            {
                Title = "Novo Cadastro";
            }
            else
            {
                Title = Entity?.Fantasia;
            }
        }

        /// <summary>
        /// Rebuilds every local field from the current Entity and then raises change notifications
        /// so the view re-reads both local and pass-through properties.
        /// </summary>
        protected override void SetEntity()
        {
            Telefones?.Clear();
            Emails?.Clear();

            Cep = null;
            Bairro = null;
            Logradouro = null;
            Uf = null;
            Cidade = null;
            Complemento = null;
            Numero = null;

            // Going through the setter with an empty string starts no lookup, because the setter
            // only searches for non-blank values.
            DocIdentificacao = string.Empty;

            // Sets a default nature only when Entity has none: physical person for users, partners
            // and employees, legal person for anything else. The Natureza setter also clears
            // DocIdentificacao.
            if (string.IsNullOrWhiteSpace(Natureza))
            {
                if (Entity is UsuarioDTO || Entity is SocioDTO || Entity is FuncionarioDTO)
                {
                    Natureza = NaturezaPessoa.PessoaFisica.GetDescriptionFromEnum();
                }
                else
                {
                    Natureza = NaturezaPessoa.PessoaJuridica.GetDescriptionFromEnum();
                }
            }

            RaisePropertyChanged(nameof(Natureza));
            RaisePropertyChanged(nameof(IndicadorIe));

            // Writes the backing field directly so restoring the stored document does not start a
            // new LoadByDoc lookup.
            docIdentificacao = Entity?.DocIdentificacao;

            if (Entity?.Telefones != null)
            {
                // A fresh collection replaces the old one, and entries with a repeated Id are
                // dropped. For example, two phones that share one Id become a single entry. If
                // Entity.Telefones is null, the collection cleared above is kept.
                Telefones = [];
                foreach (var telefone in Entity.Telefones)
                {
                    if (!Telefones.Any(x => x.Id == telefone.Id))
                    {
                        Telefones.Add(telefone);
                    }
                }
            }

            if (Entity?.Emails != null)
            {
                Emails = [];
                foreach (var email in Entity.Emails)
                {
                    if (!Emails.Any(x => x.Id == email.Id))
                    {
                        Emails.Add(email);
                    }
                }
            }

            if (Entity?.Endereco != null)
            {
                // cep is set through its backing field, so the stored address is not replaced by a
                // ViaCep lookup. Uf goes through its setter so Cidades is rebuilt for that state
                // before Cidade is assigned.
                cep = Entity.Endereco.CEP;
                Bairro = Entity.Endereco.Bairro;
                Logradouro = Entity.Endereco.Logradouro;
                Uf = Entity.Endereco.UF;
                Cidade = Entity.Endereco.Cidade;
                Complemento = Entity.Endereco.Complemento;
                Numero = Entity.Endereco.Numero;

                RaisePropertyChanged(nameof(Cep));
            }
            else
            {
                // Gives Entity an empty address so Save can write the local address fields into
                // Entity.Endereco.
                Entity.Endereco = new EnderecoDTO();

                RaisePropertyChanged(nameof(Cep));
                RaisePropertyChanged(nameof(Bairro));
                RaisePropertyChanged(nameof(Logradouro));
                RaisePropertyChanged(nameof(Uf));
                RaisePropertyChanged(nameof(Cidade));
                RaisePropertyChanged(nameof(Complemento));
                RaisePropertyChanged(nameof(Numero));
            }

            RaisePropertyChanged(nameof(Codigo));
            RaisePropertyChanged(nameof(DataNascimento));
            RaisePropertyChanged(nameof(DataCadastro));
            RaisePropertyChanged(nameof(Nome));
            RaisePropertyChanged(nameof(Fantasia));
            RaisePropertyChanged(nameof(DocIdentificacao));
            RaisePropertyChanged(nameof(IndicadorIe));
            RaisePropertyChanged(nameof(DocRegistro));
            RaisePropertyChanged(nameof(Status));
            RaisePropertyChanged(nameof(Observacao));

            // The base step runs last, after all local fields reflect the new Entity.
            base.SetEntity();
        }

        /// <summary>
        /// Runs as async void, so callers do not wait for it. Each field is overwritten only when
        /// the response has a non-blank value. Numero and Complemento are never touched. Uf is set
        /// before Cidade so the city list matches the state.
        /// </summary>
        private async void LoadEndereco(string cep)
        {
            var address = await ViaCepHelper.GetAddress(cep);
            if (address != null)
            {
                if (!string.IsNullOrWhiteSpace(address.logradouro))
                {
                    Logradouro = address.logradouro;
                }

                if (!string.IsNullOrWhiteSpace(address.bairro))
                {
                    Bairro = address.bairro;
                }

                if (!string.IsNullOrWhiteSpace(address.uf))
                {
                    Uf = address.uf;
                }

                if (!string.IsNullOrWhiteSpace(address.localidade))
                {
                    Cidade = address.localidade;
                }
            }
        }

        /// <summary>
        /// Lookups run only while inserting. Step 1 asks the typed controller for a record of type
        /// T with this document and adopts it. Step 2 runs if the record is still new: it asks the
        /// general person controller and copies that person into the new record. Step 3 runs only
        /// for a CNPJ when the record is still new and not yet linked to a person (PessoaId empty):
        /// it queries the external CNPJ service.
        /// </summary>
        private async void LoadByDoc(string doc)
        {
            if (!Inserting)
            {
                return;
            }

            if (doc.IsCnpj() || doc.IsCpf())
            {
                // Assumes the base-class controller is a ControllerPessoaBase<T>, which provides
                // the document search.
                Result<T> result = await ((ControllerPessoaBase<T>)_controller).GetByDoc(doc);
                if (ResultExtensions.ProccessResult(this, result))
                {
                    if (result.Value != null)
                    {
                        Entity = result.Value;
                    }
                }

                if (Entity?.IsNew == true)
                {
                    // Only Value is read here; a failed or empty result simply leaves pessoa null.
                    var pessoa = (await ApiHandler.PessoasController().GetByDoc(doc)).Value;
                    if (pessoa != null)
                    {
                        LoadFromPessoa(pessoa);
                    }
                }
            }

            // Busca CNPJ
            if (doc.IsCnpj() && Entity?.IsNew == true && Entity.PessoaId == Guid.Empty)
            {
                PessoaDTO? pessoa = await _cnpjApi.Load(doc);
                if (pessoa != null)
                {
                    LoadFromPessoa(pessoa);
                }
            }
        }

        /// <summary>
        /// Copies identity, contact and address data from a generic person into the current Entity.
        /// PessoaId keeps the source person's Id, which stops the CNPJ fallback in LoadByDoc.
        /// CodigoStr is parsed with int.Parse, so a non-numeric code throws. Natureza is not
        /// copied.
        /// </summary>
        private void LoadFromPessoa(PessoaDTO pessoaDTO)
        {
            if (!string.IsNullOrWhiteSpace(pessoaDTO.CodigoStr))
            {
                Entity.Codigo = int.Parse(pessoaDTO.CodigoStr);
            }
            Entity.PessoaId = pessoaDTO.Id;
            Entity.Nome = pessoaDTO.Nome;
            Entity.Fantasia = pessoaDTO.Fantasia;
            Entity.DocIdentificacao = pessoaDTO.DocIdentificacao;
            Entity.DocRegistro = pessoaDTO.DocRegistro;
            Entity.IndicadorIe = pessoaDTO.IndicadorIe;
            Entity.Emails = pessoaDTO.Emails;
            Entity.Telefones = pessoaDTO.Telefones;
            Entity.DataCadastro = pessoaDTO.DataCadastro;
            Entity.Endereco = pessoaDTO.Endereco;

            // SetEntity reloads the local fields from the copied data and blanks DocIdentificacao
            // along the way.
            SetEntity();

            // Puts the document back through the backing field so no further lookup starts, then
            // notifies the view.
            docIdentificacao = Entity.DocIdentificacao;
            RaisePropertyChanged(nameof(DocIdentificacao));
        }

        // Commands
        public RelayCommand AddTelefoneCommand { get; set; }
        public RelayCommand AddEmailCommand { get; set; }
        public RelayCommand<TelefoneDTO> RemoveTelefoneCommand { get; set; }
        public RelayCommand<EmailDTO> RemoveEmailCommand { get; set; }

        /// <summary>
        /// Needs both DDD and number, and rejects a DDD/number pair already in the list. For
        /// example, adding 11/5555 twice leaves one entry, and the inputs stay filled. The inputs
        /// are cleared only on success.
        /// </summary>
        private void AddTelefone()
        {
            Telefones ??= [];
            if (!string.IsNullOrWhiteSpace(DDD) && !string.IsNullOrWhiteSpace(Telefone) && !Telefones.Any(x => x.DDD == DDD && x.Numero == Telefone))
            {
                Telefones.Add(new TelefoneDTO { DDD = DDD, Numero = Telefone, Observacao = ObservacaoTelefone });
                DDD = string.Empty;
                Telefone = string.Empty;
                ObservacaoTelefone = string.Empty;
            }
        }

        /// <summary>
        /// Adds the typed address only if it is not already listed and IsValidEmail accepts it. The
        /// stored value is trimmed and the input is cleared after adding.
        /// </summary>
        private void AddEmail()
        {
            Emails ??= [];
            if (!Emails.Any(x => x.Endereco == Email) && Email.IsValidEmail())
            {
                Emails.Add(new EmailDTO { Endereco = Email?.Trim() });
                Email = string.Empty;
            }
        }

        /// <summary>
        /// A null command parameter is ignored; otherwise the item is removed from the local list.
        /// Entity changes only on Save.
        /// </summary>
        private void RemoveTelefone(TelefoneDTO telefone)
        {
            if (telefone is null)
            {
                return;
            }

            Telefones?.Remove(telefone);
        }

        private void RemoveEmail(EmailDTO email)
        {
            if (email is null)
            {
                return;
            }

            Emails?.Remove(email);
        }

        /// <summary>
        /// Returns null when validation fails. After an attempted save it returns Entity, and it
        /// also returns Entity after an exception. Lock(true) is undone in finally, even when an
        /// error occurs.
        /// </summary>
        public override async Task<T> Save()
        {
            if (!Validate())
            {
                return null;
            }

            Lock(true);

            try
            {
                if (Inserting)
                {
                    // The registration date is stamped only on insert, so updates keep the stored
                    // date.
                    Entity.DataCadastro = DateTime.Now;
                }
                // Local lists and address fields exist only in the view model until this point.
                // This relies on SetEntity having ensured Entity.Endereco is not null.
                Entity.Telefones = Telefones?.ToList();
                Entity.Emails = Emails?.ToList();

                Entity.Endereco.CEP = Cep;
                Entity.Endereco.Bairro = Bairro;
                Entity.Endereco.Logradouro = Logradouro;
                Entity.Endereco.UF = Uf;
                Entity.Endereco.Cidade = Cidade;
                Entity.Endereco.Complemento = Complemento;
                Entity.Endereco.Numero = Numero;

                Entity.DocIdentificacao = DocIdentificacao;

                // The second argument is true for an update of an existing record and false for an
                // insert.
                Result<T> result = await _controller.Save(Entity, !Inserting);
                if (ResultExtensions.ProccessResult(this, result))
                {
                    // After success the returned record replaces Entity and Inserting turns off,
                    // so later document edits no longer trigger lookups.
                    Entity = result.Value;
                    Inserting = false;
                    Notification("Salvo com sucesso!");
                }

                return Entity;
            }
            catch (Exception ex)
            {
                // Any exception becomes a user notification instead of propagating.
                Notification(ex.Message);
                return Entity;
            }
            finally
            {
                Lock(false);
            }
        }

        /// <summary>
        /// Errors are rebuilt from scratch on each call, keyed by property name. For example, "123"
        /// is neither CPF nor CNPJ and gets "CPF/CNPJ incorreto.". A document of only punctuation
        /// counts as missing, because special characters are removed before the blank check.
        /// </summary>
        protected override bool Validate()
        {
            _validationErrors.Clear();

            if (string.IsNullOrWhiteSpace(DocIdentificacao?.RemoveSpecialChars()))
            {
                _validationErrors.Add("DocIdentificacao", "CPF/CNPJ é obrigatório.");
            }
            else
            {
                if (!DocIdentificacao.IsCpf() && !DocIdentificacao.IsCnpj())
                {
                    _validationErrors.Add("DocIdentificacao", "CPF/CNPJ incorreto.");
                }
            }

            if (string.IsNullOrWhiteSpace(Nome))
            {
                _validationErrors.Add("Nome", "Nome é obrigatório");
            }

            // A null property name signals that all properties changed, so every binding re-reads
            // its value and error state.
            RaisePropertyChanged(null);

            return _validationErrors.Count == 0;
        }

        // Propriedades públicas principais
        public List<string> Naturezas { get; set; }
        /// <summary>
        /// Changing the nature clears DocIdentificacao, so a document typed for the other nature is
        /// discarded.
        /// </summary>
        public string Natureza
        {
            get => Entity?.Natureza?.GetDescriptionFromEnum();
            set
            {
                Entity.Natureza = value.GetEnumFromDescription<NaturezaPessoa>();
                DocIdentificacao = string.Empty;
                RaisePropertyChanged(nameof(Natureza));
            }
        }
        /// <summary>
        /// Pass-through properties like this one read Entity with null propagation, but their
        /// setters write to Entity directly.
        /// </summary>
        public DateTime? DataNascimento
        {
            get => Entity?.DataNascimento;
            set
            {
                Entity.DataNascimento = value;
                RaisePropertyChanged(nameof(DataNascimento));
            }
        }
        public string Nome
        {
            get => Entity?.Nome;
            set
            {
                Entity.Nome = value;
                RaisePropertyChanged(nameof(Nome));
            }
        }
        public string Fantasia
        {
            get => Entity?.Fantasia;
            set
            {
                Entity.Fantasia = value;
                RaisePropertyChanged(nameof(Fantasia));
            }
        }

        /// <summary>
        /// Written directly by SetEntity and LoadFromPessoa when a value must change without
        /// starting a lookup.
        /// </summary>
        private string docIdentificacao;
        /// <summary>
        /// Keeps the value as typed, mask included. The lookup gets the value with special
        /// characters removed. LoadByDoc is async void, so the setter returns before any lookup
        /// completes.
        /// </summary>
        public string DocIdentificacao
        {
            get => docIdentificacao;
            set
            {
                docIdentificacao = value;

                if (!string.IsNullOrWhiteSpace(value))
                {
                    LoadByDoc(value.RemoveSpecialChars());
                }

                RaisePropertyChanged(nameof(DocIdentificacao));
            }
        }

        public List<string> IndicadoresIe { get; set; }
        /// <summary>
        /// Isento and NaoContribuinte overwrite DocRegistro with fixed text. Any other indicator
        /// leaves DocRegistro unchanged.
        /// </summary>
        public string IndicadorIe
        {
            get => Entity?.IndicadorIe?.GetDescriptionFromEnum();
            set
            {
                Entity.IndicadorIe = value.GetEnumFromDescription<IndicadorIe>();
                if (Entity.IndicadorIe == Dominio.Enumerations.IndicadorIe.Isento)
                {
                    DocRegistro = "ISENTO";
                }
                else if (Entity.IndicadorIe == Dominio.Enumerations.IndicadorIe.NaoContribuinte)
                {
                    DocRegistro = "NÃO CONTRIBUINTE";
                }

                RaisePropertyChanged(nameof(IndicadorIe));
            }
        }
        public string DocRegistro
        {
            get => Entity?.DocRegistro;
            set
            {
                Entity.DocRegistro = value;
                RaisePropertyChanged(nameof(DocRegistro));
            }
        }

        /// <summary>
        /// Written directly by SetEntity so a stored CEP does not trigger a ViaCep lookup.
        /// </summary>
        private string cep;
        /// <summary>
        /// A lookup runs when the value has exactly 8 characters after special characters are
        /// removed. For example, "01001-000" becomes "01001000" and qualifies, but "0100-100" does
        /// not. LoadEndereco receives the value as typed.
        /// </summary>
        public string Cep
        {
            get => cep;
            set
            {
                cep = value;

                if (cep?.RemoveSpecialChars()?.Length == 8)
                {
                    LoadEndereco(value);
                }
                RaisePropertyChanged(nameof(Cep));
            }
        }

        private string logradouro;
        public string Logradouro
        {
            get => logradouro;
            set
            {
                logradouro = value;
                RaisePropertyChanged(nameof(Logradouro));
            }
        }

        private string bairro;
        public string Bairro
        {
            get => bairro;
            set
            {
                bairro = value;
                RaisePropertyChanged(nameof(Bairro));
            }
        }

        private string complemento;
        public string Complemento
        {
            get => complemento;
            set
            {
                complemento = value;
                RaisePropertyChanged(nameof(Complemento));
            }
        }

        private string numero;
        public string Numero
        {
            get => numero;
            set
            {
                numero = value;
                RaisePropertyChanged(nameof(Numero));
            }
        }

        /// <summary>
        /// Options for Cidade, replaced as a whole by the Uf setter.
        /// </summary>
        private ObservableCollection<string> cidades;
        public ObservableCollection<string> Cidades
        {
            get => cidades;
            set
            {
                cidades = value;
                RaisePropertyChanged(nameof(Cidades));
            }
        }

        private string cidade;
        public string Cidade
        {
            get => cidade;
            set
            {
                cidade = value;
                RaisePropertyChanged(nameof(Cidade));
            }
        }

        private ObservableCollection<string> ufs;
        public ObservableCollection<string> Ufs
        {
            get => ufs;
            set
            {
                ufs = value;
                RaisePropertyChanged(nameof(Ufs));
            }
        }

        private string uf;
        /// <summary>
        /// A non-blank UF rebuilds Cidades from the dictionary, and an unknown UF yields an empty
        /// list. A blank UF leaves the previous Cidades in place. Cidade itself is never reset
        /// here.
        /// </summary>
        public string Uf
        {
            get => uf;
            set
            {
                uf = value;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    ObservableCollection<string> cidades = [];
                    foreach (var cidade in _municipios?.GetValueOrDefault(value) ?? [])
                    {
                        cidades.Add(cidade);
                    }
                    Cidades = cidades;
                }

                RaisePropertyChanged(nameof(Uf));
            }
        }

        private ObservableCollection<TelefoneDTO> telefones;
        /// <summary>
        /// Local working list edited by the add and remove commands. Save copies it into
        /// Entity.Telefones as a List.
        /// </summary>
        public ObservableCollection<TelefoneDTO> Telefones
        {
            get => telefones;
            set
            {
                telefones = value;
                RaisePropertyChanged(nameof(Telefones));
            }
        }

        /// <summary>
        /// DDD, Telefone and ObservacaoTelefone are input fields for the next phone; AddTelefone
        /// reads and then clears them.
        /// </summary>
        private string ddd;
        public string DDD
        {
            get => ddd;
            set
            {
                ddd = value;
                RaisePropertyChanged(nameof(DDD));
            }
        }

        private string telefone;
        public string Telefone
        {
            get => telefone;
            set
            {
                telefone = value;
                RaisePropertyChanged(nameof(Telefone));
            }
        }

        private string observacaoTelefone;
        public string ObservacaoTelefone
        {
            get => observacaoTelefone;
            set
            {
                observacaoTelefone = value;
                RaisePropertyChanged(nameof(ObservacaoTelefone));
            }
        }

        /// <summary>
        /// Local working list, handled the same way as Telefones; Save copies it into
        /// Entity.Emails.
        /// </summary>
        private ObservableCollection<EmailDTO> emails;
        public ObservableCollection<EmailDTO> Emails
        {
            get => emails;
            set
            {
                emails = value;
                RaisePropertyChanged(nameof(Emails));
            }
        }

        /// <summary>
        /// Input for the next address; AddEmail validates and clears it.
        /// </summary>
        private string email;
        public string Email
        {
            get => email;
            set
            {
                email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }

        public string Observacao
        {
            get => Entity?.Observacao;
            set
            {
                Entity.Observacao = value;
                RaisePropertyChanged(nameof(Observacao));
            }
        }

        public List<string> CodigoRegimesTributario { get; set; }
        /// <summary>
        /// Like Natureza, converts between description text and enum in both directions.
        /// </summary>
        public string CodigoRegimeTributario
        {
            get => Entity?.CodigoRegimeTributario?.GetDescriptionFromEnum();
            set
            {
                Entity.CodigoRegimeTributario = value.GetEnumFromDescription<CodigoRegimeTributario>();
                RaisePropertyChanged(nameof(CodigoRegimeTributario));
            }
        }

        public List<string> RegimesTributario { get; set; }
        public string RegimeTributario
        {
            get => Entity?.RegimeTributario?.GetDescriptionFromEnum();
            set
            {
                Entity.RegimeTributario = value.GetEnumFromDescription<RegimeTributario>();
                RaisePropertyChanged(nameof(RegimeTributario));
            }
        }
    }
}
