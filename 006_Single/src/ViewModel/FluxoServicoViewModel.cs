/*
 * Holds the filter state for a service search, loads client group names for a group selection, and
 * converts the filters into a SearchServicoInfo request. Loaded fetches the groups through the API
 * client. GetSearchInfo sends the selected DTO Ids, the parsed code, the dates and the group name,
 * and Clean resets the filters. FiltraReferenciados is a switch that drives the nullable
 * Referenciados value actually sent.
 */
using ApiClient;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using System;
using System.Collections.ObjectModel;
using Single.Helper;
using Single.Services;
using Single.Extensions;

namespace Single.ViewModel
{
    [Module(Modules.Servicos, SubModules.Servico)]
    public class FluxoServicoViewModel(ISessionService session) : BuscaBaseViewModel<ServicoDTO>(session)
    {
        private ObservableCollection<string> gruposCliente;
        private string grupoCliente;
        /// <summary>
        /// Runs base.Loaded first, then awaits the group list. As async void it is not awaited by
        /// its caller, so GruposCliente stays null until the call returns, and stays null if
        /// ProccessResult rejects the result. The groups are copied into a new ObservableCollection
        /// and assigned before the blank entry is inserted at index 0. Because the collection is
        /// observable, that insert still reaches bound views through its change notification.
        /// </summary>
        protected override async void Loaded()
        {
            base.Loaded();
            var gruposResult = await ApiHandler.ClientesController().GetGrupos();
            if (this.ProccessResult(gruposResult, ""))
            {
                ObservableCollection<string> grupos = new ObservableCollection<string>();
                foreach (var grupo in gruposResult.Value)
                {
                    grupos.Add(grupo);
                }
                GruposCliente = grupos;
                GruposCliente.Insert(0, "");
            }
        }
        /// <summary>
        /// Expression-bodied, so each read returns whatever the base DeleteCommand currently holds
        /// instead of a value captured once.
        /// </summary>
        public SingleRelayCommand DeleteCommand => base.DeleteCommand;

        /// <summary>
        /// Sends Referenciados, not FiltraReferenciados, so that value is either null or true.
        /// GrupoCliente goes out as the raw selected text. Take is fixed at 50 and ordering at
        /// Data.
        /// </summary>
        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchServicoInfo()
            {
                Cancelados = Cancelados,
                Codigo = codigo,
                IdCliente = Cliente?.Id,
                IdNaturezaServico = NaturezaServico?.Id,
                IdFuncionario = Funcionario?.Id,
                IdProduto = Produto?.Id,
                DataInicio = DataInicio,
                GrupoCliente = GrupoCliente,
                DataFinal = DataFinal,
                Referenciados = Referenciados,
                Take = 50,
                Page = CurrentPage,
                OrderBy = OrderBy.Data
            };
        }
        /// <summary>
        /// FiltraReferenciados = false also clears Referenciados through its setter, and Codigo =
        /// null takes the blank branch of the Codigo setter.
        /// </summary>
        protected override void Clean()
        {
            Cancelados = false;
            Codigo = null;
            Cliente = null;
            NaturezaServico = null;
            Funcionario = null;
            DataInicio = null;
            DataFinal = null;
            Produto = null;
            FiltraReferenciados = false;
            GrupoCliente = null;
        }
        private NaturezaServicoDTO naturezaServico;
        public NaturezaServicoDTO NaturezaServico
        {
            get { return naturezaServico; }
            set { naturezaServico = value; RaisePropertyChanged(nameof(NaturezaServico)); }
        }
        public ObservableCollection<string> GruposCliente
        {
            get { return gruposCliente; }
            set { gruposCliente = value; RaisePropertyChanged(nameof(GruposCliente)); }
        }
        public string GrupoCliente
        {
            get { return grupoCliente; }
            set
            {
                grupoCliente = value;
                RaisePropertyChanged(nameof(GrupoCliente));
            }
        }
        private ClienteDTO cliente;
        public ClienteDTO Cliente
        {
            get { return cliente; }
            set { cliente = value; RaisePropertyChanged(nameof(Cliente)); }
        }
        private FuncionarioDTO funcionario;
        public FuncionarioDTO Funcionario
        {
            get { return funcionario; }
            set { funcionario = value; RaisePropertyChanged(nameof(Funcionario)); }
        }
        private ProdutoDTO produto;
        public ProdutoDTO Produto
        {
            get { return produto; }
            set
            {
                produto = value;
                RaisePropertyChanged(nameof(Produto));
            }
        }
        private bool cancelados;
        public bool Cancelados
        {
            get { return cancelados; }
            set
            {
                cancelados = value;
                RaisePropertyChanged(nameof(Cancelados));
            }
        }
        /// <summary>
        /// Parsed with long.Parse when the text is not blank, so non-numeric text throws
        /// FormatException. Blank text stores null, which is shown back as an empty string.
        /// </summary>
        private long? codigo;
        public string Codigo
        {
            get
            {
                if (codigo == null)
                {
                    return string.Empty;
                }
                return $"{codigo}";
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    codigo = long.Parse(value);
                }
                else
                {
                    codigo = null;
                }
                RaisePropertyChanged(nameof(Codigo));
            }
        }
        private DateTime? dataInicio;
        public DateTime? DataInicio
        {
            get { return dataInicio; }
            set { dataInicio = value; RaisePropertyChanged(nameof(DataInicio)); }
        }
        private DateTime? dataFinal;
        public DateTime? DataFinal
        {
            get { return dataFinal; }
            set { dataFinal = value; RaisePropertyChanged(nameof(DataFinal)); }
        }
        private bool filtraReferenciados;
        public bool FiltraReferenciados
        {
            get { return filtraReferenciados; }
            // Maps the switch onto Referenciados: true sets it to true and false sets it to null,
            // so this setter never produces false. Referenciados raises its own change before
            // FiltraReferenciados raises this one.
            set
            {
                filtraReferenciados = value;
                if (!value) 
                { 
                    Referenciados = null; 
                }
                else Referenciados = true;
                RaisePropertyChanged(nameof(FiltraReferenciados));
            }
        }
        private bool? referenciados;
        public bool? Referenciados
        {
            get { return referenciados; }
            set { referenciados = value; RaisePropertyChanged(nameof(Referenciados)); }
        }
    }
}
