/*
 * Holds the filter state for a financial-entry search and turns it into a
 * SearchLancamentoFinanceiroInfo request. Enum filters are stored as nullable enum fields but
 * exposed as description strings, so lists bound to ListaTipoLancamento,
 * ListaOperacaoFinanceiroCom and ListaOrigem can select them. A blank first entry in each list
 * clears that filter. GetSearchInfo reads the typed backing fields rather than the string
 * properties, and Clean returns the filters to the state a new instance starts in. Choosing a
 * TipoLancamentoFinanceiro can clear Carteira or ContaBancaria and copies its entry type into
 * TipoLancamento.
 */
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Extensions;
using Single.Helper;
using Single.Services;
using System;
using System.Collections.Generic;

namespace Single.ViewModel
{
    [Module(Modules.Financeiro, SubModules.MovimentoFinanceiro)]
    public class FluxoLancamentoFinanceiroViewModel : BuscaBaseViewModel<LancamentoFinanceiroDTO>
    {
        /// <summary>
        /// Each option list is built from its enum's descriptions with an empty string inserted at
        /// index 0, and the matching string setter turns that blank entry into a null filter.
        /// Cancelados and Avulsos start false and OcultarDeTitulo true, the same values Clean
        /// restores.
        /// </summary>
        public FluxoLancamentoFinanceiroViewModel(ISessionService session) : base(session)
        {
            ListaTipoLancamento = EnumExtensions.GetEnumListDescriptions<TipoLancamento>(typeof(TipoLancamento));
            ListaTipoLancamento.Insert(0, string.Empty);
            ListaOperacaoFinanceiroCom = EnumExtensions.GetEnumListDescriptions<OperacaoFinanceiraCom>(typeof(OperacaoFinanceiraCom));
            ListaOperacaoFinanceiroCom.Insert(0, string.Empty);
            ListaOrigem = EnumExtensions.GetEnumListDescriptions<OrigemLancamentoFinanceiro>(typeof(OrigemLancamentoFinanceiro));
            ListaOrigem.Insert(0, string.Empty);
            Cancelados = false;
            Avulsos = false;
            OcultarDeTitulo = true;
            // Copies the base command into this class's own DeleteCommand once, at construction,
            // so assigning this property later does not change the base member.
            DeleteCommand = base.DeleteCommand;
        }
        public SingleRelayCommand DeleteCommand { get; set; }
        /// <summary>
        /// Codigo = null goes through its setter's blank branch and clears the parsed number. A
        /// null TipoLancamentoFinanceiro leaves the other filters alone, and the assignments after
        /// it then reset them.
        /// </summary>
        protected override void Clean()
        {
            DataLancamentoInicio = default;
            DataLancamentoFinal = default;
            TipoLancamentoFinanceiro = null;
            TipoLancamento = null;
            Carteira = null;
            ContaBancaria = null;
            OperacaoFinanceiraCom = null;
            Origem = null;
            Codigo = null;
            Cancelados = false;
            Avulsos = false;
            OcultarDeTitulo = true;
            // The value bounds reset to null, so no value range is sent after Clean.
            ValorMaximo = null;
            ValorMinimo = null;
        }
        /// <summary>
        /// Uses the typed fields tipoLancamento, operacaoFinanceiraCom, origem and codigo, not
        /// their string wrappers, so a blank selection goes out as null. Selected DTOs give their
        /// Id, and Carteira and ContaBancaria also give their ToStr text. A missing selection
        /// yields null through ?. and does not throw. Take is fixed at 100 and OrderBy at Data.
        /// </summary>
        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchLancamentoFinanceiroInfo()
            {
                DataLancamentoInicio = DataLancamentoInicio,
                DataLancamentoFinal = DataLancamentoFinal,
                IdTipoLancamentoFinanceiro = TipoLancamentoFinanceiro?.Id,
                TipoLancamento = tipoLancamento,
                IdCarteira = Carteira?.Id,
                IdConta = ContaBancaria?.Id,
                OperacaoFinanceiraCom = operacaoFinanceiraCom,
                Page = CurrentPage,
                Take = 100,
                Codigo = codigo,
                Cancelados = Cancelados,
                Avulsos = Avulsos,
                Origem = origem,
                OrderBy = Dominio.Info.OrderBy.Data,
                OcultarDeTitulo = OcultarDeTitulo,
                Carteira = Carteira?.ToStr,
                Conta = ContaBancaria?.ToStr,
                ValorMinimo = ValorMinimo,
                ValorMaximo = ValorMaximo
            };
        }
        private TipoLancamentoFinanceiroDTO tipoLancamentoFinanceiro;
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiro
        {
            get { return tipoLancamentoFinanceiro; }
            // Example: a type whose OperacaoFinanceiraCom is ContaBancaria clears only
            // ContaBancaria, and one with Cliente clears both. Its TipoLancamento is turned into a
            // description and passed through the TipoLancamento string setter, which parses it
            // back into the enum, so a type with no TipoLancamento clears that filter.
            set { tipoLancamentoFinanceiro = value;
                if (value != null)
                {
                    if (value.OperacaoFinanceiraCom == Dominio.Enumerations.OperacaoFinanceiraCom.Carteira)
                    {
                        Carteira = null;
                    }
                    if (value.OperacaoFinanceiraCom == Dominio.Enumerations.OperacaoFinanceiraCom.ContaBancaria)
                    {
                        ContaBancaria = null;
                    }
                    if (value.OperacaoFinanceiraCom == Dominio.Enumerations.OperacaoFinanceiraCom.Cliente)
                    {
                        Carteira = null;
                        ContaBancaria = null;
                    }
                    TipoLancamento = value.TipoLancamento?.GetDescriptionFromEnum();
                }
                RaisePropertyChanged(nameof(TipoLancamentoFinanceiro));
            }
        }
       
        private ContaBancariaDTO contaBancaria;
        public ContaBancariaDTO ContaBancaria
        {
            get { return contaBancaria; }
            set { contaBancaria = value; RaisePropertyChanged(nameof(ContaBancaria)); }
        }
        private CarteiraDTO carteira;
        public CarteiraDTO Carteira
        {
            get { return carteira; }
            set { carteira = value; RaisePropertyChanged(nameof(Carteira)); }
        }
        private DateTime? dataLancamentoInicio;
        public DateTime? DataLancamentoInicio
        {
            get { return dataLancamentoInicio; }
            set { dataLancamentoInicio = value; RaisePropertyChanged(nameof(DataLancamentoInicio)); }
        }
        private DateTime? dataLancamentoFinal;
        public DateTime? DataLancamentoFinal
        {
            get { return dataLancamentoFinal; }
            set { dataLancamentoFinal = value; RaisePropertyChanged(nameof(DataLancamentoFinal)); }
        }
        /// <summary>
        /// The code filter is kept as a number but shown as text. int.Parse throws FormatException
        /// for non-integer text and OverflowException past the int range. Blank or whitespace text
        /// stores null, which the getter shows as an empty string. Example: "42" stores 42 and
        /// reads back as "42".
        /// </summary>
        private int? codigo;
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
                    codigo = int.Parse(value);
                }
                else
                {
                    codigo = null;
                }
                RaisePropertyChanged(nameof(Codigo));
            }
        }
        public List<string> ListaTipoLancamento { get; set; }
        private TipoLancamento? tipoLancamento;
        /// <summary>
        /// Converts between the enum and its description. The getter returns null when no type is
        /// set, and the setter maps blank text, such as the first entry of ListaTipoLancamento, to
        /// null. Origem and OperacaoFinanceiraCom below follow the same pattern.
        /// </summary>
        public string TipoLancamento
        {
            get
            {
                return tipoLancamento?.GetDescriptionFromEnum();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    tipoLancamento = null;
                }
                else
                {
                    tipoLancamento = value.GetEnumFromDescription<TipoLancamento>();
                }
                RaisePropertyChanged(nameof(TipoLancamento));
            }
        }
        public List<string> ListaOrigem { get; set; }
        private OrigemLancamentoFinanceiro? origem;
        public string Origem
        {
            get
            {
                return origem?.GetDescriptionFromEnum();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    origem = null;
                }
                else
                {
                    origem = value.GetEnumFromDescription<OrigemLancamentoFinanceiro>();
                }
                RaisePropertyChanged(nameof(Origem));
            }
        }
        public List<string> ListaOperacaoFinanceiroCom { get; set; }
        private OperacaoFinanceiraCom? operacaoFinanceiraCom;
        public string OperacaoFinanceiraCom
        {
            get
            {
                return operacaoFinanceiraCom?.GetDescriptionFromEnum();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    operacaoFinanceiraCom = null;
                }
                else
                {
                    operacaoFinanceiraCom = value.GetEnumFromDescription<OperacaoFinanceiraCom>();
                }
                RaisePropertyChanged(nameof(OperacaoFinanceiraCom));
            }
        }
        private bool? cancelados;
        public bool? Cancelados
        {
            get { return cancelados; }
            set { cancelados = value; RaisePropertyChanged(nameof(Cancelados)); }
        }
        private bool? avulsos;
        public bool? Avulsos
        {
            get { return avulsos; }
            set { avulsos = value; RaisePropertyChanged(nameof(Avulsos)); }
        }
        private bool? ocultarDeTitulo;
        public bool? OcultarDeTitulo
        {
            get { return ocultarDeTitulo; }
            set { ocultarDeTitulo = value; RaisePropertyChanged(nameof(OcultarDeTitulo)); }
        }
        private decimal? valorMinimo;
        public decimal? ValorMinimo
        {
            get { return valorMinimo; }
            set { valorMinimo = value; RaisePropertyChanged(nameof(ValorMinimo)); }
        }
        private decimal? valorMaximo;
        public decimal? ValorMaximo
        {
            get { return valorMaximo; }
            set { valorMaximo = value; RaisePropertyChanged(nameof(ValorMaximo)); }
        }
    }
}
