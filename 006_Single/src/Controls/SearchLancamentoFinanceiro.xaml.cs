/*
 * Holds the filters of a SearchLancamentoFinanceiroInfo search as bindable properties and moves
 * them to and from that Info. SetSearchInfo fills the three enum choice lists, copies the saved
 * values in, then loads the TipoLancamentoFinanceiro, Carteira and ContaBancaria records from the
 * server one after another. GetSearchInfo reads the values back, taking the enum filters and the
 * code from the backing fields and keeping only the Ids and ToStr texts of the loaded records.
 * Enum filters are shown and edited as description strings, and an empty string at the top of each
 * list stands for no filter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Single.Extensions;

namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for SearchLancamentoFinanceiro.xaml
    /// </summary>
    public partial class SearchLancamentoFinanceiro : Controls.SearchInfoControl
    {
        public SearchLancamentoFinanceiro()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Because this is async void, the caller gets control back at the first await and cannot
        /// wait for the record loads; a GetSearchInfo call made before a load finishes sees a null
        /// Id for that record.
        /// </summary>
        public override async void SetSearchInfo(Dominio.Info.ISearchInfo searchInfo)
        {
            base.SetSearchInfo(searchInfo);

            if (searchInfo is not Dominio.Info.SearchLancamentoFinanceiroInfo data)
                return;

            ListaTipoLancamento = Extensions.EnumExtensions.GetEnumListDescriptions<Dominio.Enumerations.TipoLancamento>(typeof(Dominio.Enumerations.TipoLancamento));
            // Choosing this empty entry sends a blank string to the TipoLancamento setter, which
            // stores null, meaning no filter; the same holds for the other two lists.
            ListaTipoLancamento.Insert(0, string.Empty);

            ListaOperacaoFinanceiroCom = Extensions.EnumExtensions.GetEnumListDescriptions<Dominio.Enumerations.OperacaoFinanceiraCom>(typeof(Dominio.Enumerations.OperacaoFinanceiraCom));
            ListaOperacaoFinanceiroCom.Insert(0, string.Empty);

            ListaOrigem = Extensions.EnumExtensions.GetEnumListDescriptions<Dominio.Enumerations.OrigemLancamentoFinanceiro>(typeof(Dominio.Enumerations.OrigemLancamentoFinanceiro));
            ListaOrigem.Insert(0, string.Empty);

            DataLancamentoInicio = data.DataLancamentoInicio;
            DataLancamentoFinal = data.DataLancamentoFinal;
            // A null saved value gives a null description, which the setter stores as null.
            OperacaoFinanceiraCom = data.OperacaoFinanceiraCom?.GetDescriptionFromEnum();
            // Writes the backing field directly, skipping the Codigo string setter and its
            // parsing, so no change notice is raised here; it is raised once at the end of the
            // method.
            codigo = data.Codigo;
            Cancelados = data.Cancelados;
            Avulsos = data.Avulsos;
            Origem = data.Origem?.GetDescriptionFromEnum();
            OcultarDeTitulo = data.OcultarDeTitulo;
            ValorMinimo = data.ValorMinimo;
            ValorMaximo = data.ValorMaximo;
            TipoLancamento = data.TipoLancamento?.GetDescriptionFromEnum();

            // These awaits run in order, each server call after the previous one finishes. Setting
            // TipoLancamentoFinanceiro first matters: its setter may clear Carteira or
            // ContaBancaria and rewrite TipoLancamento, so the saved kind is set again after it
            // and the later loads then refill the records the filter asked for.
            if (data.IdTipoLancamentoFinanceiro.HasValue)
            {
                var result = await ApiClient.ApiHandler.TipoLancamentoFinanceiroController().Get(data.IdTipoLancamentoFinanceiro.Value);
                TipoLancamentoFinanceiro = result.Value;
                TipoLancamento = data.TipoLancamento?.GetDescriptionFromEnum();
            }
            if (data.IdCarteira.HasValue)
            {
                var result = await ApiClient.ApiHandler.CarteiraController().Get(data.IdCarteira.Value);
                Carteira = result.Value;
            }
            if (data.IdConta.HasValue)
            {
                var result = await ApiClient.ApiHandler.ContaBancariaController().Get(data.IdConta.Value);
                ContaBancaria = result.Value;
            }

            // Without this, the bound Codigo text would keep showing the value from before codigo
            // was assigned directly.
            RaisePropertyChanged(nameof(Codigo));
        }
            
        /// <summary>
        /// The enum filters and the code come from backing fields, so the Info gets typed values
        /// rather than the description strings the bindings use. An unset record gives a null Id
        /// and a null display text.
        /// </summary>
        public override Dominio.Info.ISearchInfo GetSearchInfo()
        {
            
            return new Dominio.Info.SearchLancamentoFinanceiroInfo
            {
                DataLancamentoInicio = DataLancamentoInicio,
                DataLancamentoFinal = DataLancamentoFinal,
                IdTipoLancamentoFinanceiro = TipoLancamentoFinanceiro?.Id,
                TipoLancamento = this.tipoLancamento,
                IdCarteira = Carteira?.Id,
                IdConta = ContaBancaria?.Id,
                OperacaoFinanceiraCom = this.operacaoFinanceiraCom,
                Codigo = this.codigo,
                Cancelados = Cancelados,
                Avulsos = Avulsos,
                Origem = this.origem,
                OcultarDeTitulo = OcultarDeTitulo,
                Carteira = Carteira?.ToStr,
                Conta = ContaBancaria?.ToStr,
                ValorMinimo = ValorMinimo,
                ValorMaximo = ValorMaximo,
            };
        }
       

        private Dominio.DTO.TipoLancamentoFinanceiroDTO tipoLancamentoFinanceiro;
        /// <summary>
        /// A non-null type clears the record its OperacaoFinanceiraCom names, for example Carteira
        /// when it is Carteira, or both Carteira and ContaBancaria when it is Exclusivo. It then
        /// copies its own TipoLancamento, so a type whose TipoLancamento is null also clears that
        /// filter. Setting null only stores it and leaves the other filters as they are.
        /// </summary>
        public Dominio.DTO.TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiro
        {
            get { return tipoLancamentoFinanceiro; }
            set
            {
                tipoLancamentoFinanceiro = value;
                if (value != null)
                {
                    if (value.OperacaoFinanceiraCom == Dominio.Enumerations.OperacaoFinanceiraCom.Carteira)
                        Carteira = null;
                    if (value.OperacaoFinanceiraCom == Dominio.Enumerations.OperacaoFinanceiraCom.ContaBancaria)
                        ContaBancaria = null;
                    if (value.OperacaoFinanceiraCom == Dominio.Enumerations.OperacaoFinanceiraCom.Exclusivo)
                    {
                        Carteira = null;
                        ContaBancaria = null;
                    }
                    TipoLancamento = value.TipoLancamento?.GetDescriptionFromEnum();

                }
                RaisePropertyChanged();
            }
        }

        private Dominio.DTO.ContaBancariaDTO contaBancaria;
        public Dominio.DTO.ContaBancariaDTO ContaBancaria
        {
            get { return contaBancaria; }
            set
            {
                contaBancaria = value;
                RaisePropertyChanged();
            }
        }

        private Dominio.DTO.CarteiraDTO carteira;
        public Dominio.DTO.CarteiraDTO Carteira
        {
            get { return carteira; }
            set
            {
                carteira = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? dataLancamentoInicio;
        public DateTime? DataLancamentoInicio
        {
            get { return dataLancamentoInicio; }
            set
            {
                dataLancamentoInicio = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? dataLancamentoFinal;
        public DateTime? DataLancamentoFinal
        {
            get { return dataLancamentoFinal; }
            set
            {
                dataLancamentoFinal = value;
                RaisePropertyChanged();
            }
        }

        private long? codigo;
        /// <summary>
        /// Shown as text, with an empty string when no code is set. The setter stores null for
        /// blank or whitespace text and otherwise runs int.Parse, which throws on text that is not
        /// an integer in int range. For example, "123" stores 123.
        /// </summary>
        public string Codigo
        {
            get
            {
                if (!codigo.HasValue)
                    return string.Empty;
                else
                    return $"{codigo}";
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                    codigo = int.Parse(value);
                else
                    codigo = null;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Filled by SetSearchInfo; assigning it raises no change notice.
        /// </summary>
        public List<string> ListaTipoLancamento { get; set; }
        private Dominio.Enumerations.TipoLancamento? tipoLancamento;
        /// <summary>
        /// The getter shows the stored enum as its description. The setter maps blank text to null
        /// and any other text to the enum member with that description, so it expects one of the
        /// ListaTipoLancamento entries.
        /// </summary>
        public string TipoLancamento
        {
            get { return tipoLancamento?.GetDescriptionFromEnum(); }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    tipoLancamento = null;
                else
                    tipoLancamento = value.GetEnumFromDescription<Dominio.Enumerations.TipoLancamento>();

                RaisePropertyChanged();
            }
        }

        public List<string> ListaOrigem { get; set; }
        private Dominio.Enumerations.OrigemLancamentoFinanceiro? origem;
        /// <summary>
        /// Same description-to-enum mapping as TipoLancamento, expecting an entry from ListaOrigem.
        /// </summary>
        public string Origem
        {
            get { return origem?.GetDescriptionFromEnum(); }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    origem = null;
                else
                    origem = value.GetEnumFromDescription<Dominio.Enumerations.OrigemLancamentoFinanceiro>();

                RaisePropertyChanged();
            }
        }

        public List<string> ListaOperacaoFinanceiroCom { get; set; }
        private Dominio.Enumerations.OperacaoFinanceiraCom? operacaoFinanceiraCom;
        /// <summary>
        /// Same description-to-enum mapping as TipoLancamento, expecting an entry from
        /// ListaOperacaoFinanceiroCom.
        /// </summary>
        public string OperacaoFinanceiraCom
        {
            get { return operacaoFinanceiraCom?.GetDescriptionFromEnum(); }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    operacaoFinanceiraCom = null;
                else
                    operacaoFinanceiraCom = value.GetEnumFromDescription<Dominio.Enumerations.OperacaoFinanceiraCom>();

                RaisePropertyChanged();
            }
        }

        private bool? cancelados;
        public bool? Cancelados
        {
            get { return cancelados; }
            set
            {
                cancelados = value;
                RaisePropertyChanged();
            }
        }

        private bool? avulsos;
        public bool? Avulsos
        {
            get { return avulsos; }
            set 
            { 
                avulsos = value;
                RaisePropertyChanged();
            }
        }

        private bool? ocultarDeTitulo;
        public bool? OcultarDeTitulo
        {
            get { return ocultarDeTitulo; }
            set
            {
                ocultarDeTitulo = value;
                RaisePropertyChanged();
            }
        }

        private decimal? valorMinimo;
        public decimal? ValorMinimo
        {
            get { return valorMinimo; }
            set
            {
                valorMinimo = value;
                RaisePropertyChanged();
            }
        }

        private decimal? valorMaximo;
        public decimal? ValorMaximo
        {
            get { return valorMaximo; }
            set
            {
                valorMaximo = value;
                RaisePropertyChanged();
            }
        }

        private bool hideCancelados = false;
        /// <summary>
        /// Setting true collapses the cbCancelados checkbox. Setting false afterwards does not make
        /// it visible again, and no change notice is raised.
        /// </summary>
        public bool HideCancelados
        {
            get { return hideCancelados; }
            set
            {
                hideCancelados = value;
                if (value)
                {
                    this.cbCancelados.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
