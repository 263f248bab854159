/*
 * Edits a financial entry type whose two enum fields are bound as description strings chosen from
 * lists. The constructor builds the lists, and Loaded picks the first entry of each for new
 * records. Records marked Padrao are also treated as inserting. The getters and setters convert
 * between each description and its enum value.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Extensions;
using Single.Services;
using System;
using System.Collections.Generic;

namespace Single.ViewModel
{
    public class CadastroTipoLancamentoFinanceiroViewModel : CadastroBaseViewModel<TipoLancamentoFinanceiroDTO>
    {
        public CadastroTipoLancamentoFinanceiroViewModel(ISessionService session) : base(session)
        {
            // The lists are built in the constructor so they are filled before Loaded reads item 0
            // of each.
            ListaOperacaoFinanceira = typeof(OperacaoFinanceiraCom).GetEnumListDescriptions();
            ListaTipoLancamento = typeof(TipoLancamento).GetEnumListDescriptions();
        }

        protected override void Loaded()
        {
            SetTitle();
            Inserting = Entity?.IsNew == true;

            // Defaults are assigned through the properties, so the entity gets the enum values and
            // the UI is notified.
            if (Inserting)
            {
                OperacaoFinanceiraCom = ListaOperacaoFinanceira[0];
                TipoLancamento = ListaTipoLancamento[0];
            }

            // Records marked Padrao are flagged as inserting even when they are not new.
            if (Entity.Padrao == true)
            {
                Inserting = true;
            }
        }

        protected override void SetTitle()
        {
            if (Entity?.IsNew == true)
                Title = "Novo Cadastro";
            else
                Title = Entity.Descricao;
        }

        public string? Descricao
        {
            get => Entity?.Descricao;
            set
            {
                Entity.Descricao = value;
                RaisePropertyChanged();
            }
        }

        public List<string> ListaOperacaoFinanceira { get; set; }

        public string OperacaoFinanceiraCom
        {
            // Shows the stored enum as its description text, which must match an entry in
            // ListaOperacaoFinanceira for the selection to display.
            get => Entity.OperacaoFinanceiraCom.GetDescriptionFromEnum();
            set
            {
                // Maps the chosen description back to its enum value.
                Entity.OperacaoFinanceiraCom = value.GetEnumFromDescription<OperacaoFinanceiraCom>();
                RaisePropertyChanged();
            }
        }

        public List<string> ListaTipoLancamento { get; set; }

        public string TipoLancamento
        {
            // Same conversion as OperacaoFinanceiraCom, using the TipoLancamento enum.
            get => Entity.TipoLancamento.GetDescriptionFromEnum();
            set
            {
                Entity.TipoLancamento = value.GetEnumFromDescription<TipoLancamento>();
                RaisePropertyChanged();
            }
        }
    }
}
