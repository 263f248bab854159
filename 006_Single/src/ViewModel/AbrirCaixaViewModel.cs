/*
 * Opens a caixa for the session's PDV. When it loads, it fetches the next Turno for that PDV. The
 * open command saves a transfer of SaldoInicial from the configured default wallet to the PDV's
 * wallet. It then saves a CaixaDTO that references the transfer's destination entry, stores that
 * caixa in the session and sends a message to close the dialog. If ProccessResult returns false
 * for either save, the command stops there.
 */
using System;
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.ViewModel;
using Single.Services;

namespace Single.ViewModel
{
    [Module(Modules.PDV, SubModules.Pdv)]
    public class AbrirCaixaViewModel : ViewModelBase
    {
        Turno turno;
        decimal saldoInicial;

        public AbrirCaixaViewModel(ISessionService session) : base(session)
        {
            AbrirCaixaCommand = new RelayCommand(AbrirCaixa);
        }

        /// <summary>
        /// This lets the view refresh DataAbertura, which has no setter to raise its change because
        /// it returns DateTime.Now on every read.
        /// </summary>
        public void RaiseDataAberturaPropertyChanged()
        {
            RaisePropertyChanged("DataAbertura");
        }

        public RelayCommand AbrirCaixaCommand { get; set; }

        async void AbrirCaixa()
        {
            // Both entries use SaldoInicial, so an amount of 50 puts 50 on the default wallet's
            // entry and 50 on the PDV wallet's entry.
            var transferenciaResult = await ApiHandler.TransferenciaController().Save(new TransferenciaDTO()
            {
                LancamentoFinanceiroOrigem = new LancamentoFinanceiroDTO()
                {
                    Carteira = Session.ConfiguracaoFinanceiro.CarteiraPadrao,
                    Valor = SaldoInicial,
                    DataLancamento = DateTime.Now,
                    TipoLancamentoFinanceiro = Session.ConfiguracaoFinanceiro.TipoLancamentoFinanceiroDebitoSaldoInicial
                },
                LancamentoFinanceiroDestino = new LancamentoFinanceiroDTO()
                {
                    Carteira = Session.Pdv.Carteira,
                    Valor = SaldoInicial,
                    DataLancamento = DateTime.Now,
                    TipoLancamentoFinanceiro = Session.ConfiguracaoFinanceiro.TipoLancamentoFinanceiroCreditoSaldoInicial
                }
            });

            // A failed transfer stops the command here, so no caixa is saved without its
            // opening-balance entry.
            if (!this.ProccessResult(transferenciaResult))
                return;

            // DataAbertura is read at this point, so the saved date is the time of saving, not the
            // time the dialog opened.
            CaixaDTO caixa = new CaixaDTO()
            {
                DataAbertura = DataAbertura,
                Pdv = Session.Pdv,
                Turno = Turno,
                SaldoInicial = transferenciaResult.Value?.LancamentoFinanceiroDestino,
            };

            var result = await ApiHandler.CaixaController().Save(caixa);

            if (this.ProccessResult(result))
            {
                SessionHelper.SetCaixa(result.Value);
                WeakReferenceMessenger.Default.Send(new CloseDialogMsg());
            }
        }

        protected async override void Loaded()
        {
            // Turno is set only on success, but the three change notifications below run either
            // way.
            var resultTurno = await ApiHandler.CaixaController().ObterProximoTurno(Session.Pdv.Id);

            if (this.ProccessResult(resultTurno))
            {
                Turno = resultTurno.Value;
            }

            RaisePropertyChanged("Estacao");
            RaisePropertyChanged("Usuario");
            RaisePropertyChanged("Turno");
        }

        public string Estacao { get { return Session.Pdv?.Estacao; } }
        public string Usuario { get { return Session.Usuario?.Nome; } }
        public DateTime DataAbertura { get { return DateTime.Now; } }

        public Turno Turno
        {
            get { return turno; }
            set
            {
                turno = value;
                RaisePropertyChanged("Turno");
            }
        }

        public decimal SaldoInicial
        {
            get { return saldoInicial; }
            set
            {
                saldoInicial = value;
                RaisePropertyChanged("SaldoInicial");
            }
        }
    }
}
