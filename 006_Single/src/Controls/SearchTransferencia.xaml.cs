/*
 * Search panel for transfers that extends the base text and status filter with origin and
 * destination types, wallets and bank accounts, a date range, a company id, and flags for
 * cancelled and branch transfers. SetSearchInfo first applies the base fields. For a
 * SearchTransferenciaInfo it then fills the type lists, copies the plain fields and fetches each
 * wallet or account DTO by its Guid from the API. GetSearchInfo goes the other way and reduces the
 * selected DTOs to their Ids in a new SearchTransferenciaInfo. Each property raises
 * PropertyChanged so XAML bindings follow the changes.
 */
using ApiClient;
using ApiClient.Controllers;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Single.Extensions;

namespace Single.Controls
{
    /// <summary>
    /// Interação lógica para SearchTransferencia.xam
    /// </summary>
    public partial class SearchTransferencia : SearchInfoControl
    {
        /// <summary>
        /// A null type means no origin or destination filter; the public Origem and Destino work
        /// with the enum descriptions.
        /// </summary>
        private TipoBaixa? origem = null;
        private TipoBaixa? destino = null;
        private DateTime? dataInicio = null;
        private DateTime? dataFinal = null;
        private CarteiraDTO carteiraOrigem = null;
        private CarteiraDTO carteiraDestino = null;
        private ContaBancariaDTO contaOrigem = null;
        private ContaBancariaDTO contaDestino = null;
        private bool cancelados = false;
        private bool deFilial = false;

        public SearchTransferencia()
        {
            InitializeComponent();
        }

        public override async void SetSearchInfo(ISearchInfo searchInfo)
        {
            base.SetSearchInfo(searchInfo);
            // Any other ISearchInfo type keeps only the base text and status, and none of the
            // transfer fields are loaded.
            if (searchInfo is not SearchTransferenciaInfo searchTransferenciaInfo)
                return;

            ListaOrigem = EnumExtensions.GetEnumListDescriptions<TipoBaixa>(typeof(TipoBaixa));
            // The empty first entry lets the user choose no type; the Origem and Destino setters
            // turn a blank value into null.
            ListaOrigem.Insert(0, string.Empty);
            ListaDestino = EnumExtensions.GetEnumListDescriptions<TipoBaixa>(typeof(TipoBaixa));
            ListaDestino.Insert(0, string.Empty);

            IdEmpresa = searchTransferenciaInfo.IdEmpresa;
            Cancelados = searchTransferenciaInfo.Cancelados ?? false;
            DataInicio = searchTransferenciaInfo.DataInicio;
            DataFinal = searchTransferenciaInfo.DataFinal;
            DeFilial = searchTransferenciaInfo.DeFilial ?? false;

            // The four lookups run one after another and only for Ids that are present. The method
            // is async void, so the caller gets control back at the first await, and the DTO
            // properties fill in later through PropertyChanged.
            if (searchTransferenciaInfo.CarteiraOrigem is Guid idCarteiraOrigem)
            {
                var res = await ApiHandler.CarteiraController().Get(idCarteiraOrigem);
                CarteiraOrigem = res.Value;
            }
            if (searchTransferenciaInfo.CarteiraDestino is Guid idCarteiraDestino)
            {
                var res = await ApiHandler.CarteiraController().Get(idCarteiraDestino);
                CarteiraDestino = res.Value;
            }
            if (searchTransferenciaInfo.ContaOrigem is Guid idContaOrigem)
            {
                var res = await ApiHandler.ContaBancariaController().Get(idContaOrigem);
                ContaOrigem = res.Value;
            }
            if (searchTransferenciaInfo.ContaDestino is Guid idContaDestino)
            {
                var res = await ApiHandler.ContaBancariaController().Get(idContaDestino);
                ContaDestino = res.Value;
            }
        }

        /// <summary>
        /// Each selected wallet or account is reduced to its Id, so an unselected one becomes a
        /// null filter.
        /// </summary>
        public override ISearchInfo GetSearchInfo()
        {
            return new SearchTransferenciaInfo
            {
                Cancelados = Cancelados,
                CarteiraOrigem = CarteiraOrigem?.Id,
                CarteiraDestino = CarteiraDestino?.Id,
                ContaOrigem = ContaOrigem?.Id,
                ContaDestino = ContaDestino?.Id,
                DataInicio = DataInicio,
                DataFinal = DataFinal,
                IdEmpresa = IdEmpresa,
                DeFilial = DeFilial,
            };
        }

        public Guid? IdEmpresa { get; set; }

        public List<string> ListaOrigem { get; set; }
        public string Origem
        {
            // Shows the description of the chosen TipoBaixa, or null when none is chosen.
            get => origem?.GetDescriptionFromEnum();
            set
            {
                // Blank or whitespace text, such as the empty first list entry, means no type;
                // otherwise the description is mapped back to a TipoBaixa.
                if (string.IsNullOrWhiteSpace(value))
                    origem = null;
                else
                    origem = value.GetEnumFromDescription<TipoBaixa>();

                // After the type changes, CarteiraDigital clears CarteiraOrigem, ContaCorrente
                // clears ContaOrigem, and no type clears both.
                if (origem == TipoBaixa.CarteiraDigital)
                    CarteiraOrigem = null;
                else if (origem == TipoBaixa.ContaCorrente)
                    ContaOrigem = null;
                else if (origem == null)
                {
                    CarteiraOrigem = null;
                    ContaOrigem = null;
                }                

                RaisePropertyChanged("Origem");
            }
        }

        public List<string> ListaDestino { get; set; }
        public string Destino
        {
            get => destino?.GetDescriptionFromEnum();
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    destino = null;
                else
                    destino = value.GetEnumFromDescription<TipoBaixa>();

                // Same clearing as in Origem, applied to the destination wallet and account.
                if (destino == TipoBaixa.CarteiraDigital)
                    CarteiraDestino = null;
                if (destino == TipoBaixa.ContaCorrente)
                    ContaDestino = null;
                else if (destino == null)
                {
                    CarteiraDestino = null;
                    ContaDestino = null;
                }                

                RaisePropertyChanged("Destino");
            }
        }

        public DateTime? DataInicio
        {
            get => dataInicio;
            set
            {
                dataInicio = value;
                RaisePropertyChanged("DataInicio");
            }
        }

        public DateTime? DataFinal
        {
            get => dataFinal;
            set
            {
                dataFinal = value;
                RaisePropertyChanged("DataFinal");
            }
        }

        public CarteiraDTO CarteiraOrigem 
        {
            get => carteiraOrigem;
            set
            {
                carteiraOrigem = value;
                RaisePropertyChanged("CarteiraOrigem");
            }
        }

        public CarteiraDTO CarteiraDestino
        {
            get => carteiraDestino;
            set
            {
                carteiraDestino = value;
                RaisePropertyChanged("CarteiraDestino");
            }
        }

        public ContaBancariaDTO ContaOrigem 
        {
            get => contaOrigem;
            set
            {
                contaOrigem = value;
                RaisePropertyChanged("ContaOrigem");
            }
        }

        public ContaBancariaDTO ContaDestino 
        {
            get => contaDestino;
            set
            {
                contaDestino = value;
                RaisePropertyChanged("ContaDestino");
            }
        }

        public bool Cancelados 
        { 
            get => cancelados;
            set
            {
                cancelados = value;
                RaisePropertyChanged("Cancelados");
            }
        }

        public bool DeFilial 
        {
            get => deFilial;
            set
            {
                deFilial = value;
                RaisePropertyChanged("DeFilial");
            }
        }
    }
}
