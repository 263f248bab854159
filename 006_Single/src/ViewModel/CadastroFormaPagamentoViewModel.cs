/*
 * Edits a FormaPagamentoDTO and the TipoPagamentoDTO entries linked to it. The CondicaoPagamento
 * value is shown as an enum description string and converted back on each set. The types list is
 * loaded from FormaPagamentoController when the record exists, then changed locally as entries are
 * added or removed, with FillItems(6) reapplied after each change. Save stores the record first,
 * then sends the Ids of every non-filler type in a single link call. Records whose Padrao flag is
 * set keep Inserting true after both load and save.
 */
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using System.Collections.ObjectModel;

namespace Single.ViewModel
{
    public class CadastroFormaPagamentoViewModel : CadastroBaseViewModel<FormaPagamentoDTO>
    {
        private ObservableCollection<TipoPagamentoDTO> tiposPagamento;

        public CadastroFormaPagamentoViewModel(Services.ISessionService session) : base(session)
        {
            // Holds the description of each CondicaoPagamento value: the strings the
            // CondicaoPagamento property accepts and returns.
            ListaCondicaoPagamento = EnumExtensions.GetEnumListDescriptions<CondicaoPagamento>(typeof(CondicaoPagamento));

            AddTiposPagamentoCommand = new RelayCommand(AddTipoPagamento);
            RemoveTipoPagamentoCommand = new RelayCommand<TipoPagamentoDTO>(RemoveTipoPagamento);

            TiposPagamento = [];
        }

        public RelayCommand SelectTipoPagamentoCommand { get; set; }
        public RelayCommand AddTiposPagamentoCommand { get; set; }
        public RelayCommand<TipoPagamentoDTO> RemoveTipoPagamentoCommand { get; set; }

        private void AddTipoPagamento()
        {
            var tiposPagamento = DialogHelper.SearchSelectable<TipoPagamentoDTO>(Session);

            if (tiposPagamento != null)
            {
                foreach (var item in tiposPagamento)
                {
                    // Types are matched by Id, so one already in the list is not added again.
                    // Changes stay local until Save links them.
                    if (!(TiposPagamento?.Where(x => x.Id == item.Id).Any() ?? false))
                    {
                        item.IsSelected = false;
                        TiposPagamento?.Add(item);
                    }
                }

                TiposPagamento?.FillItems(6);
            }
        }

        public void RemoveTipoPagamento(TipoPagamentoDTO tipo)
        {
            // A null argument is ignored. Otherwise the entry is dropped from the list only, and
            // the server sees the change when Save sends the remaining Ids.
            if (tipo == null)
                return;

            TiposPagamento?.Remove(tipo);
            TiposPagamento?.FillItems(6);
        }

        protected async override void Loaded()
        {
            SetTitle();

            Inserting = Entity?.IsNew ?? false;

            // Assigning the description through the setter converts it back to the same enum value
            // and raises the change notice.
            CondicaoPagamento = Entity.CondicaoPagamento.GetDescriptionFromEnum();

            List<TipoPagamentoDTO> tiposPagamento = [];
            if (!Entity.IsNew)
            {
                // A new record fetches nothing. If the fetch returns a null Value, the ?? [] below
                // gives an empty list.
                tiposPagamento = (await (_controller as FormaPagamentoController).GetTiposPagamento(Entity.Id)).Value;
            }

            TiposPagamento = new ObservableCollection<TipoPagamentoDTO>(tiposPagamento ?? []);
            TiposPagamento.FillItems(6);

            // A record with Padrao set stays in Inserting mode, so Save stamps DataCadastro again
            // and passes false as the controller's second argument.
            if (Entity.Padrao.GetValueOrDefault())
            {
                Inserting = true;
            }
        }

        public async override Task<FormaPagamentoDTO> Save()
        {
            if (Inserting)
            {
                // DataCadastro is stamped before validation, so it changes even if Validate
                // rejects the record.
                Entity.DataCadastro = DateTime.Now;
            }
            if (!Validate())
                return null;

            var result = await _controller.Save(Entity, !Inserting);

            // A failed save keeps Entity and shows the error.
            if (!this.ProccessResult(result))
            {
                return null;
            }

            // Entity is replaced before linking, so the link call uses the Id of the saved record
            // from result.Value.
            Entity = result.Value;

            var resultTipos = await (_controller as FormaPagamentoController).LinkTipoPagamento(new FormaPagamentoTipoPagamentoInfo
            {
                IdFormaPagamento = Entity.Id,
                IdsTipoPagamento = TiposPagamento?.Where(x => !x.Filler)?.Select(x => x.Id)?.ToList()
            });

            // Inserting is cleared only for records without Padrao, matching the check in Loaded.
            if (!Entity.Padrao.GetValueOrDefault())
            {
                Inserting = false;
            }

            // The method is saved even when linking its types fails; that error then replaces the
            // success message.
            if (this.ProccessResult(resultTipos))
                Notification("Salvo com sucesso!");
            return Entity;
        }

        protected override void SetTitle()
        {
            if (Entity?.IsNew ?? false)
            {
                Title = "Novo Cadastro";
                return;
            }

            Title = Entity.Descricao;
        }

        public string Descricao
        {
            get => Entity?.Descricao;
            set
            {
                Entity.Descricao = value;
                RaisePropertyChanged(nameof(Descricao));
            }
        }

        public List<string> ListaCondicaoPagamento { get; set; }

        /// <summary>
        /// The getter returns the current enum's description, and the setter parses a description
        /// back through GetEnumFromDescription, so the values come from ListaCondicaoPagamento.
        /// </summary>
        public string CondicaoPagamento
        {
            get => Entity?.CondicaoPagamento.GetDescriptionFromEnum();
            set
            {
                Entity.CondicaoPagamento = EnumExtensions.GetEnumFromDescription<CondicaoPagamento>(value);
                RaisePropertyChanged(nameof(CondicaoPagamento));
            }
        }

        public decimal PercentualAcrescimo
        {
            // The numeric getters return 0 when Entity is null; their setters need an Entity.
            get => Entity?.PercentualAcrescimo ?? 0;
            set
            {
                Entity.PercentualAcrescimo = value;
                RaisePropertyChanged(nameof(PercentualAcrescimo));
            }
        }

        public decimal PercentualDesconto
        {
            get => Entity?.PercentualDesconto ?? 0;
            set
            {
                Entity.PercentualDesconto = value;
                RaisePropertyChanged(nameof(PercentualDesconto));
            }
        }

        public int Parcelas
        {
            get => Entity?.Parcelas ?? 0;
            set
            {
                Entity.Parcelas = value;
                RaisePropertyChanged(nameof(Parcelas));
            }
        }

        public int DiasPrimeiraParcela
        {
            get => Entity?.DiasPrimeiraParcela ?? 0;
            set
            {
                Entity.DiasPrimeiraParcela = value;
                RaisePropertyChanged(nameof(DiasPrimeiraParcela));
            }
        }

        public int IntervaloDias
        {
            get => Entity?.IntervaloDias ?? 0;
            set
            {
                Entity.IntervaloDias = value;
                RaisePropertyChanged(nameof(IntervaloDias));
            }
        }

        public ObservableCollection<TipoPagamentoDTO> TiposPagamento
        {
            get => tiposPagamento;
            set
            {
                tiposPagamento = value;
                RaisePropertyChanged(nameof(TiposPagamento));
            }
        }
    }
}
