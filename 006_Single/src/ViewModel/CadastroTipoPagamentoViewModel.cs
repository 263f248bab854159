/*
 * Edits a payment type whose modality and card nature are bound as enum description strings.
 * Choosing a modality keeps the related fields consistent. Any modality other than credit card
 * clears the card nature and turns Troco off, while credit card sets the nature to Credito. Loaded
 * only sets the title and insert state and assigns no defaults.
 */
using Dominio.DTO;
using Single.Extensions;
using Dominio.Enumerations;
using Single.Services;
using System;
using System.Collections.Generic;

namespace Single.ViewModel
{
    public class CadastroTipoPagamentoViewModel : CadastroBaseViewModel<TipoPagamentoDTO>
    {
        public CadastroTipoPagamentoViewModel(ISessionService session) : base(session)
        {
            ListaModalidadePagamento = typeof(ModalidadePagamento).GetEnumListDescriptions();
            ListaNaturezaCartao = typeof(NaturezaCartao).GetEnumListDescriptions();
        }

        /// <summary>
        /// Unlike the other editors, no list defaults are applied to new records. Records marked
        /// Padrao are treated as inserting.
        /// </summary>
        protected override void Loaded()
        {
            SetTitle();
            Inserting = Entity?.IsNew == true;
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

        public string Descricao
        {
            get => Entity.Descricao;
            set
            {
                Entity.Descricao = value;
                RaisePropertyChanged();
            }
        }

        public bool Troco
        {
            get => Entity.Troco;
            set
            {
                Entity.Troco = value;
                RaisePropertyChanged();
            }
        }

        public List<string> ListaModalidadePagamento { get; set; }

        public string ModalidadePagamento
        {
            get => Entity.ModalidadePagamento.GetDescriptionFromEnum();
            set
            {
                Entity.ModalidadePagamento = value.GetEnumFromDescription<ModalidadePagamento>();
                // For example, choosing credit card sets NaturezaCartao to Credito, and choosing
                // any other modality leaves it null with Troco false.
                if (Entity.ModalidadePagamento != Dominio.Enumerations.ModalidadePagamento.CartaoDeCredito)
                {
                    Entity.NaturezaCartao = null;
                    // Set through the property rather than on Entity so the UI is notified of the
                    // change.
                    Troco = false;
                }
                else
                {
                    Entity.NaturezaCartao = Dominio.Enumerations.NaturezaCartao.Credito;
                }
                RaisePropertyChanged();
                // NaturezaCartao was changed on Entity directly, so its notification is raised by
                // hand here.
                RaisePropertyChanged("NaturezaCartao");
            }
        }

        public List<string> ListaNaturezaCartao { get; set; }

        public string? NaturezaCartao
        {
            // A null card nature, as set for non-credit-card modalities, yields null so nothing is
            // shown as selected.
            get => Entity?.NaturezaCartao?.GetDescriptionFromEnum();
            set
            {
                Entity.NaturezaCartao = value.GetEnumFromDescription<NaturezaCartao>();
                RaisePropertyChanged();
            }
        }
    }
}
