/*
 * Drives a point-of-sale client dialog with two modes: a search mode, where OK picks a ClienteDTO,
 * and a form mode, where OK saves the edited client through Controller and then sends
 * CloseDialogMsg. Each assignment to Entity runs SetEntity, which copies phones, e-mails, address
 * and document out of the DTO into this view model's own fields and collections. Ok copies them
 * back into Entity before saving, so both directions must handle the same fields. While inserting,
 * typing a CPF or CNPJ starts a chain of lookups: local clients, then the online people service,
 * then for a CNPJ the CnpjWsHelper web service. A complete CEP fills the address from
 * ViaCepHelper, and because these lookups are async void, setters return before the results
 * arrive.
 */
using ApiClient;
using ApiClient.Controllers;
using ApiClient.Helper;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Results;
using Dominio.Extensions;
using Dominio.Info;
using Single.Extensions;
using EnumExtensions = Single.Extensions.EnumExtensions;
using Single.Messages;
using Single.Services;
using System.Collections.ObjectModel;
using System.Windows;
using Single.Helper;
using Dominio;

namespace Single.ViewModel
{
    public class ClientePdvViewModel : BuscaBaseViewModel<ClienteDTO>
    {
        /// <summary>
        /// Maps each UF to its city names. The keys become Ufs in the constructor, and the values
        /// for the chosen UF become Cidades in the Uf setter.
        /// </summary>
        private readonly Dictionary<string, List<string>> _municipios;
        private readonly ICnpjApi _cnpjApi;

        public RelayCommand<ClienteDTO> OkCommand { get; set; }
        public RelayCommand SwitchModeCommand { get; set; }
        public RelayCommand AddTelefoneCommand { get; set; }
        public RelayCommand AddEmailCommand { get; set; }
        public RelayCommand<TelefoneDTO> RemoveTelefoneCommand { get; set; }
        public RelayCommand<EmailDTO> RemoveEmailCommand { get; set; }

        private ClienteDTO entity;
        private bool searching;
        private ObservableCollection<string> grupos;
        private bool inserting;
        /// <summary>
        /// Address parts and the document are kept here rather than in Entity, so typing and CEP
        /// lookups leave the DTO alone until Ok copies them into Entity.Endereco and
        /// Entity.DocIdentificacao.
        /// </summary>
        private string docIdentificacao, cep, logradouro, bairro, complemento, numero, cidade;
        /// <summary>
        /// Input boxes for a phone or e-mail that has not been added yet; AddTelefone and AddEmail
        /// clear them only after a successful add.
        /// </summary>
        private string email, telefone, ddd, observacaoTelefone;
        private ObservableCollection<string> cidades, ufs;
        private string uf;
        private ObservableCollection<TelefoneDTO> telefones;
        private ObservableCollection<EmailDTO> emails;

        public ClientePdvViewModel(ISessionService session) : base(session)
        {
            // Starts empty so the group combo has a collection to bind to before Loaded fetches
            // the real list.
            Grupos = [];
            OkCommand = new RelayCommand<ClienteDTO>(Ok);
            SwitchModeCommand = new RelayCommand(SwitchMode);
            AddEmailCommand = new RelayCommand(AddEmail);
            AddTelefoneCommand = new RelayCommand(AddTelefone);
            RemoveEmailCommand = new RelayCommand<EmailDTO>(RemoveEmail);
            RemoveTelefoneCommand = new RelayCommand<TelefoneDTO>(RemoveTelefone);
            _cnpjApi = new CnpjWsHelper();
            _municipios = MunicipiosHelper.GetMunicipios();
            ObservableCollection<string> ufs = [];
            foreach (string uf in _municipios.Keys)
            {
                ufs.Add(uf);
            }
            Ufs = ufs;

            // Combo lists hold enum descriptions; the matching properties convert between
            // description and enum on every get and set.
            ListaStatus = EnumExtensions.GetEnumListDescriptions<Status>(typeof(Status));
            Naturezas = EnumExtensions.GetEnumListDescriptions<NaturezaPessoa>(typeof(NaturezaPessoa));
            IndicadoresIe = EnumExtensions.GetEnumListDescriptions<IndicadorIe>(typeof(IndicadorIe));
            Searching = true;
        }

        /// <summary>
        /// Each load resets to search mode with a blank client and replaces Grupos with the
        /// server's groups. If the request fails, the old list stays. Grupo is raised afterwards so
        /// the combo matches the selection against the new list.
        /// </summary>
        protected override async void Loaded()
        {
            base.Loaded();
            Searching = true;
            Entity = new ClienteDTO();
            var result = await ApiHandler.ClientesController().GetGrupos();
            if (this.ProccessResult(result))
            {
                ObservableCollection<string> grupos = [];
                foreach (var grupo in result.Value!)
                {
                    grupos.Add(grupo);
                }
                Grupos = grupos;
            }
            RaisePropertyChanged(nameof(Grupo));
        }

        /// <summary>
        /// In search mode the command parameter takes precedence over SelectedItem; with neither,
        /// nothing happens and the dialog stays open. In form mode the dialog closes only if Save
        /// succeeds, and Entity is then replaced by the copy the server returns.
        /// </summary>
        private async void Ok(ClienteDTO? cliente)
        {
            if (Searching)
            {
                if (cliente == null && SelectedItem == null)
                {
                    return;
                }
                Entity = cliente ?? SelectedItem!;
            }
            else
            {
                if (Inserting)
                {
                    // DataCadastro is stamped only for new clients; edits keep the stored date.
                    Entity.DataCadastro = DateTime.Now;
                }
                // ToList hands Entity a new list, so later changes to the bound collections do not
                // reach the DTO being saved.
                Entity.Telefones = Telefones?.ToList();
                Entity.Emails = Emails?.ToList();
                // Endereco is not null here because SetEntity gives the entity an empty address
                // whenever it has none.
                Entity.Endereco.CEP = Cep;
                Entity.Endereco.Bairro = Bairro;
                Entity.Endereco.Logradouro = Logradouro;
                Entity.Endereco.UF = Uf;
                Entity.Endereco.Cidade = Cidade;
                Entity.Endereco.Complemento = Complemento;
                Entity.Endereco.Numero = Numero;
                Entity.DocIdentificacao = DocIdentificacao;
                var result = await Controller.Save(Entity);
                if (this.ProccessResult(result))
                {
                    Entity = result.Value!;
                }
                else
                {
                    return;
                }
            }
            // Reached either after a pick in search mode or after a successful save.
            WeakReferenceMessenger.Default.Send(new CloseDialogMsg());
        }

        /// <summary>
        /// Entering form mode always means inserting; going back to search leaves Inserting
        /// unchanged. Either way a blank ClienteDTO replaces Entity, which drops any unsaved input.
        /// </summary>
        private void SwitchMode()
        {
            Searching = !Searching;
            if (!Searching)
            {
                Inserting = true;
            }
            Entity = new ClienteDTO();
        }

        /// <summary>
        /// Opens the selected row in form mode with Inserting false, which also keeps LoadByDoc
        /// from replacing the entity while its document is edited. The mode switches before the
        /// await, then the full record fetched by Id replaces Entity. On failure Entity keeps its
        /// previous value.
        /// </summary>
        protected override async void Edit()
        {
            if (SelectedItem == null)
            {
                return;
            }
            Inserting = false;
            Searching = false;
            var result = await Controller.Get(SelectedItem.Id);
            if (this.ProccessResult(result))
            {
                Entity = result.Value!;
            }
        }

        /// <summary>
        /// Adds a phone only when DDD and number are both filled and that pair is not already
        /// listed. For example, adding DDD 11 with the same number twice yields one entry, since
        /// Observacao plays no part in the check. Inputs are cleared only on success, so rejected
        /// input stays for correction.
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
        /// An address is added only if IsValidEmail accepts it and no listed entry equals the typed
        /// text exactly. It is stored trimmed, and the input is then cleared.
        /// </summary>
        private void AddEmail()
        {
            Emails ??= [];
            if (!Emails.Any(x => x.Endereco == Email) &&
                Email.IsValidEmail())
            {
                Emails.Add(new EmailDTO { Endereco = Email?.Trim() });
                Email = string.Empty;
            }
        }

        /// <summary>
        /// A null parameter is ignored, and removing an item that is not in the collection does
        /// nothing.
        /// </summary>
        private void RemoveTelefone(TelefoneDTO? telefone)
        {
            if (telefone == null)
            {
                return;
            }
            Telefones?.Remove(telefone);
        }

        private void RemoveEmail(EmailDTO? email)
        {
            if (email == null)
            {
                return;
            }
            Emails?.Remove(email);
        }

        /// <summary>
        /// Asks for active clients only, 20 per page from CurrentPage, with SemPadrao set.
        /// </summary>
        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchClienteInfo()
            {
                Search = SearchText,
                Status = SearchEntityStatus.Ativo,
                Page = CurrentPage,
                SemPadrao = true,
                Take = 20
            };
        }

        /// <summary>
        /// Each call runs Search at once with the current search text.
        /// </summary>
        protected override void SetSearchText()
        {
            Search();
        }

        /// <summary>
        /// Acts only while inserting. Local clients are searched first, and a match replaces
        /// Entity; the online people service is asked only while Entity is still IsNew. A hit there
        /// is copied in by LoadFromPessoa, which sets PessoaId. The local lookup relies on
        /// Controller being a ControllerPessoaBase&lt;ClienteDTO&gt;.
        /// </summary>
        private async void LoadByDoc(string doc)
        {
            if (!Inserting)
            {
                return;
            }
            if (doc.IsCnpj() || doc.IsCpf())
            {
                //buscar se o cliente existe no sistema local
                var clienteResult = await (Controller as ControllerPessoaBase<ClienteDTO>)!.GetByDoc(doc);
                if (this.ProccessResult(clienteResult) && clienteResult.Value != null)
                {
                    Entity = clienteResult.Value;
                }
                if (Entity?.IsNew == true)
                {
                    //buscar se o cliente existe online
                    var pessoaResult = await ApiHandler.PessoasController().GetByDoc(doc);
                    if (pessoaResult?.Value != null)
                    {
                        LoadFromPessoa(pessoaResult.Value);
                    }
                }
            }
            // For a CNPJ, the web service is the last resort: it runs only if neither earlier
            // lookup filled PessoaId, so a CNPJ unknown locally and online arrives here with
            // PessoaId still Guid.Empty.
            if (doc.IsCnpj())
            {
                //buscar se existe na receita federal usando o webservice
                if (Entity?.IsNew == true && Entity.PessoaId == Guid.Empty)
                {
                    var pessoa = await _cnpjApi.Load(doc);
                    if (pessoa != null)
                    {
                        LoadFromPessoa(pessoa);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the person's data over the current Entity field by field, so fields not assigned
        /// here, such as Status, Grupo, Natureza and Observacao, keep their values. SetEntity then
        /// rebuilds the bound phones, e-mails and address from the new data. docIdentificacao is
        /// written to the field, not the property, so the setter does not start LoadByDoc again for
        /// the same document.
        /// </summary>
        private void LoadFromPessoa(PessoaDTO pessoaDTO)
        {
            if (!string.IsNullOrWhiteSpace(pessoaDTO.CodigoStr))
            {
                // CodigoStr is parsed only when it is present; otherwise Codigo keeps its value.
                Entity!.Codigo = int.Parse(pessoaDTO.CodigoStr);
            }
            Entity!.PessoaId = pessoaDTO.Id;
            Entity.Nome = pessoaDTO.Nome;
            Entity.Fantasia = pessoaDTO.Fantasia;
            Entity.DocIdentificacao = pessoaDTO.DocIdentificacao;
            Entity.DocRegistro = pessoaDTO.DocRegistro;
            Entity.IndicadorIe = pessoaDTO.IndicadorIe;
            Entity.Emails = pessoaDTO.Emails;
            Entity.Telefones = pessoaDTO.Telefones;
            Entity.DataCadastro = pessoaDTO.DataCadastro;
            Entity.Endereco = pessoaDTO.Endereco;
            SetEntity();
            docIdentificacao = Entity.DocIdentificacao!;
            RaisePropertyChanged(nameof(DocIdentificacao));
        }

        /// <summary>
        /// Only non-blank values from ViaCepHelper overwrite the form, so Numero and Complemento
        /// are never touched and a partial reply keeps what was typed. Uf is set before Cidade so
        /// Cidades already holds that UF's cities when the city is chosen.
        /// </summary>
        private async void LoadEndereco(string cep)
        {
            ViaCepHelper.Address address = await ViaCepHelper.GetAddress(cep);
            if (address != null)
            {
                if (!string.IsNullOrWhiteSpace(address.logradouro))
                    Logradouro = address.logradouro;
                if (!string.IsNullOrWhiteSpace(address.bairro))
                    Bairro = address.bairro;
                if (!string.IsNullOrWhiteSpace(address.uf))
                    Uf = address.uf;
                if (!string.IsNullOrWhiteSpace(address.localidade))
                    Cidade = address.localidade;
            }
        }

        /// <summary>
        /// Every assignment reruns SetEntity, which keeps the form fields and collections in step
        /// with the new DTO.
        /// </summary>
        public ClienteDTO? Entity
        {
            get
            {
                return entity;
            }
            set
            {
                entity = value;
                SetEntity();
                RaisePropertyChanged(nameof(Entity));
            }
        }

        public string? Codigo
        {
            get
            {
                return Entity?.CodigoStr;
            }
            // The incoming value is discarded; Codigo always shows Entity.CodigoStr.
            set //soh para permitir o binding 2 ways
            {
                RaisePropertyChanged(nameof(Codigo));
            }
        }

        /// <summary>
        /// This and the other pass-through properties write straight into Entity and expect it to
        /// be set.
        /// </summary>
        public string? Observacao
        {
            get
            {
                return Entity?.Observacao;
            }
            set
            {
                Entity!.Observacao = value;
                RaisePropertyChanged(nameof(Observacao));
            }
        }

        public bool Searching
        {
            get
            {
                return searching;
            }
            set
            {
                searching = value;
                RaisePropertyChanged(nameof(Searching));
            }
        }

        public ObservableCollection<string> Grupos
        {
            get
            {
                return grupos;
            }
            set
            {
                grupos = value;
                RaisePropertyChanged(nameof(Grupos));
            }
        }

        public List<string> ListaStatus { get; set; }
        /// <summary>
        /// The setter expects one of the descriptions in ListaStatus, which it converts back to the
        /// enum.
        /// </summary>
        public string? Status
        {
            get
            {
                return Entity?.Status?.GetDescriptionFromEnum();
            }
            set
            {
                Entity!.Status = value.GetEnumFromDescription<Status>();
                RaisePropertyChanged(nameof(Status));
            }
        }
        public bool Inserting
        {
            get
            {
                return inserting;
            }
            set
            {
                inserting = value;
                RaisePropertyChanged(nameof(Inserting));
            }
        }
        public string? Grupo
        {
            get
            {
                return Entity?.Grupo;
            }
            set
            {
                Entity!.Grupo = value;
                RaisePropertyChanged(nameof(Grupo));
            }
        }

        /// <summary>
        /// Lets the group combo accept typed text. A non-blank value is added to Grupos and
        /// selected only while no group is chosen: with Grupo null, typing "Atacado" adds and
        /// selects it. Once a group is set, new text is ignored.
        /// </summary>
        public string? NovoGrupo
        {
            get
            {
                return Grupo;
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value) && Grupo == null)
                {
                    Grupos?.Add(value);
                    Grupo = value;
                }
            }
        }

        public List<string> Naturezas { get; set; }
        /// <summary>
        /// Changing the nature clears DocIdentificacao, so a document typed for the other kind of
        /// person does not remain. The empty value does not start LoadByDoc.
        /// </summary>
        public string Natureza
        {
            get
            {
                return Entity?.Natureza?.GetDescriptionFromEnum();
            }
            set
            {
                Entity!.Natureza = value.GetEnumFromDescription<NaturezaPessoa>();
                DocIdentificacao = string.Empty;
                RaisePropertyChanged(nameof(Natureza));
            }
        }

        public DateTime? DataNascimento
        {
            get
            {
                return Entity?.DataNascimento;
            }
            set
            {
                Entity!.DataNascimento = value;
                RaisePropertyChanged(nameof(DataNascimento));
            }
        }

        public string? Nome
        {
            get
            {
                return Entity?.Nome;
            }
            set
            {
                Entity!.Nome = value;
                RaisePropertyChanged(nameof(Nome));
            }
        }

        public string? Fantasia
        {
            get
            {
                return Entity?.Fantasia;
            }
            set
            {
                Entity!.Fantasia = value;
                RaisePropertyChanged(nameof(Fantasia));
            }
        }

        /// <summary>
        /// The lookup receives the value without special characters while the field keeps the typed
        /// form. PropertyChanged is raised before the async lookup has finished.
        /// </summary>
        public string DocIdentificacao
        {
            get
            {
                return docIdentificacao;
            }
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
        /// Isento and NaoContribuinte also fill DocRegistro with a fixed text. Other values leave
        /// DocRegistro as it is, including a fixed text set earlier.
        /// </summary>
        public string? IndicadorIe
        {
            get
            {
                return Entity?.IndicadorIe?.GetDescriptionFromEnum();
            }
            set
            {
                Entity!.IndicadorIe = value.GetEnumFromDescription<IndicadorIe>();
                if (Entity!.IndicadorIe == Dominio.Enumerations.IndicadorIe.Isento)
                {
                    DocRegistro = "ISENTO";
                }
                else if (Entity!.IndicadorIe == Dominio.Enumerations.IndicadorIe.NaoContribuinte)
                {
                    DocRegistro = "NÃO CONTRIBUINTE";
                }
                RaisePropertyChanged(nameof(IndicadorIe));
            }
        }

        public string? DocRegistro
        {
            get
            {
                return Entity?.DocRegistro;
            }
            set
            {
                Entity!.DocRegistro = value;
                RaisePropertyChanged(nameof(DocRegistro));
            }
        }

        /// <summary>
        /// The address lookup runs only when the value without special characters is 8 characters
        /// long; for example "12345-678" becomes "12345678" and triggers it. The raw value is what
        /// gets passed on. SetEntity writes the cep field directly, so loading a saved address does
        /// not start a lookup.
        /// </summary>
        public string? Cep
        {
            get
            {
                return cep;
            }
            set
            {
                cep = value;
                if (cep?.RemoveSpecialChars()?.Length == 8)
                {
                    LoadEndereco(value!);
                }
                RaisePropertyChanged(nameof(Cep));
            }
        }

        public string? Logradouro
        {
            get
            {
                return logradouro;
            }
            set
            {
                logradouro = value;
                RaisePropertyChanged(nameof(Logradouro));
            }
        }

        public string? Bairro
        {
            get
            {
                return bairro;
            }
            set
            {
                bairro = value;
                RaisePropertyChanged(nameof(Bairro));
            }
        }

        public string? Complemento
        {
            get
            {
                return complemento;
            }
            set
            {
                complemento = value;
                RaisePropertyChanged(nameof(Complemento));
            }
        }

        public string? Numero
        {
            get
            {
                return numero;
            }
            set
            {
                numero = value;
                RaisePropertyChanged(nameof(Numero));
            }
        }

        public ObservableCollection<string> Cidades
        {
            get
            {
                return cidades;
            }
            set
            {
                cidades = value;
                RaisePropertyChanged(nameof(Cidades));
            }
        }

        public string? Cidade
        {
            get
            {
                return cidade;
            }
            set
            {
                cidade = value;
                RaisePropertyChanged(nameof(Cidade));
            }
        }

        public ObservableCollection<string> Ufs
        {
            get
            {
                return ufs;
            }
            set
            {
                ufs = value;
                RaisePropertyChanged(nameof(Ufs));
            }
        }

        /// <summary>
        /// A non-blank UF rebuilds Cidades from _municipios; null or blank keeps the previous city
        /// list.
        /// </summary>
        public string? Uf
        {
            get
            {
                return uf;
            }
            set
            {
                uf = value;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    ObservableCollection<string> cidades = [];
                    foreach (var cidade in _municipios?[value!] ?? [])
                    {
                        cidades.Add(cidade);
                    }
                    Cidades = cidades;
                }
                RaisePropertyChanged(nameof(Uf));
            }
        }

        public ObservableCollection<TelefoneDTO> Telefones
        {
            get
            {
                return telefones;
            }
            set
            {
                telefones = value;
                RaisePropertyChanged(nameof(Telefones));
            }
        }

        public string? DDD
        {
            get
            {
                return ddd;
            }
            set
            {
                ddd = value;
                RaisePropertyChanged(nameof(DDD));
            }
        }

        public string? Telefone
        {
            get
            {
                return telefone;
            }
            set
            {
                telefone = value;
                RaisePropertyChanged(nameof(Telefone));
            }
        }

        public string? ObservacaoTelefone
        {
            get
            {
                return observacaoTelefone;
            }
            set
            {
                observacaoTelefone = value;
                RaisePropertyChanged(nameof(ObservacaoTelefone));
            }
        }

        public ObservableCollection<EmailDTO> Emails
        {
            get
            {
                return emails;
            }
            set
            {
                emails = value;
                RaisePropertyChanged(nameof(Emails));
            }
        }

        public string? Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }

        /// <summary>
        /// Clears the bound collections and address, then refills them from Entity. Every step goes
        /// through a setter except cep and docIdentificacao, which are written to their fields so
        /// loading starts no CEP or document lookup.
        /// </summary>
        public void SetEntity()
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
            DocIdentificacao = string.Empty;

            // A blank Natureza defaults to pessoa física. That setter also clears
            // DocIdentificacao, which is why docIdentificacao is restored from Entity just below.
            if (string.IsNullOrWhiteSpace(Natureza))
                Natureza = NaturezaPessoa.PessoaFisica.GetDescriptionFromEnum();
            RaisePropertyChanged(nameof(Natureza));
            RaisePropertyChanged(nameof(IndicadorIe));

            docIdentificacao = Entity?.DocIdentificacao!;
            //telefone
            if (Entity?.Telefones != null)
            {
                // A new collection replaces the bound one, and Entity's phones that share an Id
                // are added once.
                Telefones = [];
                foreach (var telefone in Entity.Telefones)
                {
                    if (!Telefones.Any(x => x.Id == telefone.Id))
                    {
                        Telefones?.Add(telefone);
                    }
                }
            }
            //email
            if (Entity?.Emails != null)
            {
                // E-mails follow the same rule: a fresh collection, with entries sharing an Id
                // added once.
                Emails = [];
                foreach (var email in Entity.Emails)
                {
                    if (!Emails.Any(x => x.Id == email.Id))
                    {
                        Emails?.Add(email);
                    }
                }
            }
            //endereco
            if (Entity?.Endereco != null)
            {
                // Uf is assigned before Cidade so the city list matches it. cep goes to the field
                // directly and is raised by hand just below.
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
                // Gives the entity an empty address so Ok has one to write into. The view fields
                // were already nulled above and are only raised here.
                Entity!.Endereco = new();
                RaisePropertyChanged(nameof(Cep));
                RaisePropertyChanged(nameof(Bairro));
                RaisePropertyChanged(nameof(Logradouro));
                RaisePropertyChanged(nameof(Uf));
                RaisePropertyChanged(nameof(Cidade));
                RaisePropertyChanged(nameof(Complemento));
                RaisePropertyChanged(nameof(Numero));
            }
            // These properties read straight from Entity and hold no state of their own, so they
            // are raised explicitly to refresh the view.
            RaisePropertyChanged(nameof(Codigo));
            RaisePropertyChanged(nameof(DataNascimento));
            RaisePropertyChanged(nameof(Nome));
            RaisePropertyChanged(nameof(Fantasia));
            RaisePropertyChanged(nameof(DocIdentificacao));
            RaisePropertyChanged(nameof(IndicadorIe));
            RaisePropertyChanged(nameof(DocRegistro));
            RaisePropertyChanged(nameof(Status));
            RaisePropertyChanged(nameof(Observacao));
            RaisePropertyChanged(nameof(Grupo));
        }
    }
}
