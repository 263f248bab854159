/*
 * Holds the filter state for a movement search and converts it into a SearchMovimentoInfo request.
 * NaturezaMovimento is exposed as an enum description string backed by a nullable enum, and
 * ListaTipoNatureza offers a blank first entry to clear it. Codigo is kept as a long behind a text
 * property. GetSearchInfo sends the typed backing fields and the Ids of the selected DTOs, and
 * Clean resets each filter to null or false.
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
    [Module(Modules.Movimento, SubModules.Movimento)]
    public class FluxoMovimentoViewModel : BuscaBaseViewModel<MovimentoDTO>
    {
        public FluxoMovimentoViewModel(ISessionService session) : base(session)
        {
            ListaTipoNatureza = EnumExtensions.GetEnumListDescriptions<NaturezaMovimento>(typeof(NaturezaMovimento));
            ListaTipoNatureza.Insert(0, string.Empty);
            // Captures the base delete command once into this class's own DeleteCommand property.
            DeleteCommand = base.DeleteCommand;
        }
        public SingleRelayCommand DeleteCommand { get; set; }
        protected override void Clean()
        {
            DataEmissaoFinal = default;
            DataEmissaoInicio = default;
            DataMovimentoFinal = default;
            DataMovimentoInicio = default;
            EmitenteDestinatario = null;
            NaturezaOperacao = null;
            NaturezaMovimento = null;
            Produto = null;
            Numero = null;
            Codigo = null;
            Cancelados = false;
        }
        /// <summary>
        /// Passes naturezaMovimento and codigo rather than their string properties, so blank
        /// choices go out as null. Numero is sent as raw text, while Codigo must parse as a number.
        /// Take is fixed at 50 and the order at Data.
        /// </summary>
        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchMovimentoInfo()
            {
                DataEmissaoFinal = DataEmissaoFinal,
                DataEmissaoInicio = DataEmissaoInicio,
                DataMovimentoFinal = DataMovimentoFinal, 
                DataMovimentoInicio = DataMovimentoInicio, 
                IdEmitenteDestinatario = EmitenteDestinatario?.Id,
                IdNaturezaOperacao = NaturezaOperacao?.Id,
                IdProduto = Produto?.Id,
                Page = CurrentPage,
                NaturezaMovimento = naturezaMovimento,
                Numero = Numero,
                Codigo = codigo,
                Take = 50,
                Cancelados = Cancelados,
                OrderBy = OrderBy.Data
            };
        }
        private NaturezaOperacaoDTO naturezaOperacao;
        public NaturezaOperacaoDTO NaturezaOperacao 
        { 
            get{return naturezaOperacao;} 
            set{ 
            naturezaOperacao = value; RaisePropertyChanged(nameof(NaturezaOperacao)); }
        }
        public List<string> ListaTipoNatureza { get; set; }
        private NaturezaMovimento? naturezaMovimento;
        /// <summary>
        /// Blank text, such as the first entry of ListaTipoNatureza, stores null. Any other text is
        /// mapped back to the enum through its description, and the getter returns that description
        /// or null.
        /// </summary>
        public string NaturezaMovimento
        {
            get
            {
                return naturezaMovimento?.GetDescriptionFromEnum();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    naturezaMovimento = null;
                }
                else
                {
                    naturezaMovimento = value.GetEnumFromDescription<NaturezaMovimento>();
                }
                RaisePropertyChanged(nameof(NaturezaMovimento));
            }
        }
        /// <summary>
        /// The text-to-number wrapper here uses long.Parse, so "12345678901" fits. Non-numeric text
        /// throws FormatException, and a value past the long range throws OverflowException. Blank
        /// text stores null and reads back as an empty string.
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
        private string numero;
        public string Numero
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
        private PessoaDTO emitenteDestinatario;
        public PessoaDTO EmitenteDestinatario
        { 
            get{return emitenteDestinatario;}  
            set{ emitenteDestinatario = value; RaisePropertyChanged(nameof(EmitenteDestinatario)); }
        }
        private ProdutoDTO produto;
        public ProdutoDTO Produto
        {
            get { return produto; }
            set { produto = value; RaisePropertyChanged(nameof(Produto)); }
        }
        private DateTime? dataEmissaoInicio;
        public DateTime? DataEmissaoInicio
        {
            get { return dataEmissaoInicio; }
            set { dataEmissaoInicio = value; RaisePropertyChanged(nameof(DataEmissaoInicio)); }
        }
        private DateTime? dataEmissaoFinal;
        public DateTime? DataEmissaoFinal
        {
            get { return dataEmissaoFinal; }
            set { dataEmissaoFinal = value; RaisePropertyChanged(nameof(DataEmissaoFinal)); }
        }
        private DateTime? dataMovimentoInicio;
        public DateTime? DataMovimentoInicio
        {
            get { return dataMovimentoInicio; }
            set { dataMovimentoInicio = value; RaisePropertyChanged(nameof(DataMovimentoInicio)); }
        }
        private DateTime? dataMovimentoFinal;
        public DateTime? DataMovimentoFinal
        {
            get { return dataMovimentoFinal; }
            set { dataMovimentoFinal = value; RaisePropertyChanged(nameof(DataMovimentoFinal)); }
        }
        /// <summary>
        /// A plain bool, so the request always carries true or false for it; Clean sets it back to
        /// false.
        /// </summary>
        private bool cancelados;
        public bool Cancelados
        {
            get { return cancelados; }
            set { cancelados = value; RaisePropertyChanged(nameof(Cancelados)); }
        }
    }
}
