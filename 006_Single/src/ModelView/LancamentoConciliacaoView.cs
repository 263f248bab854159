/*
 * Row model for a ConciliacaoBancariaView. A row is either one LancamentoFinanceiroDTO or, when
 * Linked is true, a group in LancamentosLinked with its own stored description. Descricao and
 * Valor are computed from whichever of the two applies. Selecting, unlinking and cancelling all
 * call back into the owning Conciliacao, which must be assigned from outside. Rows marked as
 * Filler cannot be selected.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Single.ModelView
{
    public class LancamentoConciliacaoView : System.ComponentModel.INotifyPropertyChanged
    {

        public LancamentoConciliacaoView()
        {
            // The command passes this row's Link number to Conciliacao.Unlink, and does nothing
            // while Conciliacao is null.
            UnlinkCommand = new RelayCommand(Unlink);
        }

        public RelayCommand UnlinkCommand { get; set; }
        private void Unlink() => Conciliacao?.Unlink(Link);
        public LancamentoFinanceiroDTO Lancamento { get; set; }
        public ConciliacaoBancariaView Conciliacao { get; set; }
        string descricao;
        public string Descricao
        {
            get
            {
                // Unlinked rows ignore the stored text and build "Codigo - type description" from
                // the entry. An assigned Descricao is shown only once Linked is true.
                if (Linked == false)
                {
                    return $"{Lancamento?.Codigo} - {Lancamento?.TipoLancamentoFinanceiro?.Descricao}";
                }
                else
                    return descricao;
            }
            set
            {
                descricao = value;
                RaisePropertyChanged(nameof(Descricao));
            }
        }
        public decimal Valor
        {
            get
            {
                // The two branches use opposite signs. Unlinked: a credit of 100 gives -100, and
                // any other type gives 100. Linked: credits are added and all others negated, so a
                // credit of 100 and a non-credit of 30 give 70. A null Lancamento or a null
                // LancamentosLinked gives 0.
                var sinal = -1;

                if (Linked == false)
                {
                    // Lancamentos
                    if (Lancamento?.TipoLancamentoFinanceiro?.TipoLancamento == TipoLancamento.Credito)
                        return Lancamento?.Valor * sinal ?? 0;
                    else
                        return Lancamento?.Valor ?? 0;
                }
                else
                    return LancamentosLinked?.Sum(x =>
                    {
                        if (x.TipoLancamentoFinanceiro?.TipoLancamento == TipoLancamento.Credito)
                        {
                            return x.Valor;
                        }
                        else
                            return x.Valor * (-1);
                    }) ?? 0;
            }
            set
            {
                // The assigned value is discarded. Assigning only raises a notification, so
                // bindings read the computed total again.
                RaisePropertyChanged(nameof(Valor));
            }
        }

        /// <summary>
        /// Derived from Valor and never notified on its own.
        /// </summary>
        public decimal AbsValor => Math.Abs(Valor);

        List<LancamentoFinanceiroDTO> lancamentosLinked;
        public List<LancamentoFinanceiroDTO> LancamentosLinked
        {
            get
            {
                return lancamentosLinked;
            }
            set
            {
                lancamentosLinked= value;
                RaisePropertyChanged(nameof(LancamentosLinked));
            }
        }

        bool linked;
        public bool Linked
        {
            get
            {
                return linked;
            }
            set
            {
                // Only Linked itself is announced. Descricao and Valor, which both depend on it,
                // are not re-raised here.
                linked = value;
                RaisePropertyChanged(nameof(Linked));
            }
        }

        int link;
        public int Link
        {
            get
            {
                return link;
            }
            set
            {
                link = value;
                RaisePropertyChanged(nameof(Link));
            }
        }

        bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // For filler rows, assignments are dropped entirely, including the callback and
                // the notification.
                if (Filler == false)
                {
                    isSelected = value;
                    // The owner is told after isSelected already holds the new value, but before
                    // this row's own notification is raised.
                    Conciliacao?.RaiseSelectedValue();
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        bool filler = false;
        public bool Filler
        {
            get
            {
                return filler;
            }
            set
            {
                filler = value;
                RaisePropertyChanged(nameof(Filler));
            }
        }

        public void Cancelar()
        {
            // Removes this row from the owner's Lancamentos. Nothing happens when either the owner
            // or its list is null.
            Conciliacao?.Lancamentos?.Remove(this);
        }

        #region INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
