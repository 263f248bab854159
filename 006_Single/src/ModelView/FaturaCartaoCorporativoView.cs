/*
 * View model wrapping one FaturaCartaoCorporativoDTO for a bindable list, with every setter
 * raising a property-change notification. Assigning Fatura copies the DTO's due date into
 * DataVencimento and recomputes ValorTotal from the items. The due date is spread over three
 * linked values: setting DataVencimento refreshes the day and the month's last valid day, and
 * setting DiaVencimento rebuilds the date within the same month. GerarMeses fills Meses with up to
 * twelve candidate due dates, stepping back from next month and skipping months that already have
 * an invoice. Checking behaves as a single selection over the parent collection given to the
 * constructor.
 */
using Dominio.DTO;
using Dominio.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Serilog;

namespace Single.ModelView
{
    public class FaturaCartaoCorporativoView : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The parent collection. CheckItem uses it only to find whichever sibling is currently
        /// checked.
        /// </summary>
        private ObservableCollection<FaturaCartaoCorporativoView> _list;
        private FaturaCartaoCorporativoDTO fatura;
        private decimal valorTotal;
        private decimal aConciliar;
        private bool creating;
        private bool isChecked;
        private ObservableCollection<DateTime> meses;
        private DateTime dataVencimento;
        private int diaVencimento;
        private int diaVencimentoMaximo;

        public FaturaCartaoCorporativoView(ObservableCollection<FaturaCartaoCorporativoView> fatherList)
        {
            _list = fatherList;
        }

        public FaturaCartaoCorporativoDTO Fatura
        {
            get { return fatura; }
            set
            {
                fatura = value;
                // When Fatura is set to null, the previous DataVencimento and ValorTotal are left
                // unchanged.
                if (value != null)
                {
                    // A null VencimentoFatura becomes default(DateTime), 0001-01-01, which gives
                    // DiaVencimento 1 and DiaVencimentoMaximo 31.
                    DataVencimento = value.VencimentoFatura.GetValueOrDefault();
                    CalcularValorTotal();
                }
                RaisePropertyChanged(nameof(Fatura));
            }
        }

        public decimal ValorTotal
        {
            get { return valorTotal; }
            set
            {
                valorTotal = value;
                RaisePropertyChanged(nameof(ValorTotal));
            }
        }

        public decimal AConciliar
        {
            get { return aConciliar; }
            set
            {
                aConciliar = value;
                RaisePropertyChanged(nameof(AConciliar));
            }
        }

        public decimal CalcularValorTotal()
        {
            // Sums the Valor of every item and stores the result through the property, so the
            // change is announced. A null Fatura or null Itens gives 0.
            ValorTotal = Fatura?.Itens?.Sum(x => x.Valor) ?? 0;
            return ValorTotal;
        }

        public decimal CalcularTotalEncargos()
        {
            // Only items whose ItemCartao is null are counted. For example, items of 100 (with
            // ItemCartao) and 5 (without) give 5. The result is returned but not stored.
            return Fatura?.Itens?.Where(x => null == x.ItemCartao).Sum(x => x.Valor) ?? 0;
        }

        public bool Creating
        {
            get { return creating; }
            set
            {
                creating = value;
                RaisePropertyChanged(nameof(Creating));
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // While Creating is true, every assignment is ignored. Assigning false is ignored
                // in all cases, so the only way to uncheck is SetCheckedNonInvoke.
                if (!Creating)
                {
                    if (value)
                    {
                        // CheckItem runs before isChecked is set, so it clears the previously
                        // checked sibling. If this item was already the first checked one, it is
                        // cleared and then checked again.
                        CheckItem();
                        isChecked = value;
                        RaisePropertyChanged(nameof(IsChecked));
                        // Checked fires only when a Fatura is attached, but IsChecked still
                        // changes and notifies without one.
                        if (Fatura != null)
                            Checked?.Invoke(this);
                    }
                }
            }
        }

        public event CheckedFaturaCartaoCorporativoDelegate Checked;

        public ObservableCollection<DateTime> Meses
        {
            get { return meses; }
            set
            {
                meses = value;
                RaisePropertyChanged(nameof(Meses));
            }
        }

        public DateTime DataVencimento
        {
            get { return dataVencimento; }
            set
            {
                dataVencimento = value;
                // The DiaVencimento setter rebuilds the same date from its own year, month and
                // day, so the value is unchanged. DiaVencimentoMaximo then gets the number of days
                // in that month, for example 29 for February in a leap year.
                DiaVencimento = dataVencimento.Day;
                DiaVencimentoMaximo = DateTime.DaysInMonth(value.Year, value.Month);
                RaisePropertyChanged(nameof(DataVencimento));
            }
        }

        public int DiaVencimento
        {
            get { return diaVencimento; }
            set
            {
                diaVencimento = value;
                // Writes the field rather than the property, which avoids re-entering
                // DataVencimento's setter. A day beyond the month's length, such as 31 in a 30-day
                // month, makes the DateTime constructor throw ArgumentOutOfRangeException.
                // DiaVencimentoMaximo holds that bound.
                dataVencimento = new DateTime(dataVencimento.Year, dataVencimento.Month, diaVencimento);
                RaisePropertyChanged(nameof(DiaVencimento));
                RaisePropertyChanged(nameof(DataVencimento));
            }
        }

        public int DiaVencimentoMaximo
        {
            get { return diaVencimentoMaximo; }
            set
            {
                diaVencimentoMaximo = value;
                RaisePropertyChanged(nameof(DiaVencimentoMaximo));
            }
        }

        /// <summary>
        /// Builds twelve candidates, starting with next month and walking back through the eleven
        /// months before it. A month is skipped when any previous invoice matches both its year and
        /// month. For example, if today is in May, the candidates run from June back to the
        /// previous July. The local dataVencimento and the parameter diaVencimento shadow the
        /// fields of the same name.
        /// </summary>
        public void GerarMeses(List<DateTime?> faturasAnteriores, int diaVencimento)
        {
            this.Meses = new ObservableCollection<DateTime>();

            // A day past the end of a month is moved to that month's last day; 31 becomes 30 in
            // April.
            var dtvenc = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1);
            var primeiraOpcao = DateExtensions.DataNoMes(dtvenc.Year, dtvenc.Month, diaVencimento).GetNextValidDate();

            var dataVencimento = primeiraOpcao;
            for (int i = 12; i > 0; i--)
            {
                // Only year and month are compared. A null entry counts as 0001-01, so it never
                // matches a candidate.
                if (faturasAnteriores.Where(x => x.GetValueOrDefault().Month == dataVencimento.Month && x.GetValueOrDefault().Year == dataVencimento.Year).Any() == false)
                    Meses.Add(dataVencimento);
                // Steps back from the first of the month, and DataNoMes reapplies the original
                // diaVencimento on each pass. A day that was shortened in one month therefore does
                // not carry into the next month.
                var newDate = new DateTime(dataVencimento.Year, dataVencimento.Month, 1).AddMonths(-1);
                dataVencimento = DateExtensions.DataNoMes(newDate.Year, newDate.Month, diaVencimento).GetNextValidDate();
            }

            // The first candidate, which is the latest month, becomes the selected due date. If
            // every month is already taken, DataVencimento keeps its previous value.
            if (Meses.Count > 0)
                DataVencimento = Meses[0];
        }

        private void CheckItem()
        {
            // Only the first checked sibling is cleared, which relies on at most one being checked
            // at any time.
            _list.FirstOrDefault(x => x.IsChecked)?.SetCheckedNonInvoke(false);
        }

        /// <summary>
        /// Updates the state and notifies bindings. It bypasses the Creating guard and never raises
        /// Checked.
        /// </summary>
        public void SetCheckedNonInvoke(bool value)
        {
            isChecked = value;
            RaisePropertyChanged(nameof(IsChecked));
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
