/*
 * Records withdrawals and supplies for the session's cash register. On load it lists the entries
 * of the current Caixa and reads the balance of the PDV's wallet. AddSangria validates the input,
 * picks the financial entry type from the company's finance configuration and saves a new record.
 * TipoSangria, set from outside through SetTipoSangria, decides both the balance check and which
 * configured entry type is used. Session.Caixa, Session.Pdv and its Carteira are read without null
 * checks, so they must be set before Loaded or AddSangria run.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Single.Extensions;
using ApiClient;
using ApiClient.Controllers;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Messages;
using Single.Model;
using Single.Services;
using System;
using System.Collections.ObjectModel;

namespace Single.ViewModel;

public class SangriaViewModel : ViewModelBase
{
    /// <summary>
    /// Obtained once in the constructor and reused for both saving and listing.
    /// </summary>
    private readonly SangriaController _controller;

    public SangriaViewModel(ISessionService session) : base(session)
    {
        AddSangriaCommand = new RelayCommand(AddSangria);
        _controller = ApiHandler.SangriaController();
        Sangrias = new();
    }

    private decimal valor;
    /// <summary>
    /// The Valor property's name.
    /// </summary>
    public decimal Valor
    {
        get => valor;
        set
        {
            valor = value;
            RaisePropertyChanged(nameof(Valor));
        }
    }

    private string? motivo;
    /// <summary>
    /// The Motivo property's name.
    /// </summary>
    public string? Motivo
    {
        get => motivo;
        set
        {
            motivo = value;
            RaisePropertyChanged(nameof(Motivo));
        }
    }

    private TipoSangria tipoSangria;
    /// <summary>
    /// The TipoSangria property's name.
    /// </summary>
    public TipoSangria TipoSangria
    {
        get => tipoSangria;
        set
        {
            tipoSangria = value;
            RaisePropertyChanged(nameof(TipoSangria));
        }
    }

    private ObservableCollection<SangriaDTO>? sangrias;
    /// <summary>
    /// The Sangrias property's name.
    /// </summary>
    public ObservableCollection<SangriaDTO>? Sangrias
    {
        get => sangrias;
        set
        {
            sangrias = value;
            RaisePropertyChanged(nameof(Sangrias));
        }
    }

    private decimal saldoAtual;
    /// <summary>
    /// The SaldoAtual property's name.
    /// </summary>
    public decimal SaldoAtual
    {
        get => saldoAtual;
        set
        {
            saldoAtual = value;
            RaisePropertyChanged(nameof(SaldoAtual));
        }
    }

    public void SetTipoSangria(TipoSangria tipoSangria)
    {
        TipoSangria = tipoSangria;
    }

    public RelayCommand AddSangriaCommand { get; set; }

    #region Methods
    private async void AddSangria()
    {
        // A Valor of 0 or a blank Motivo ends the call without any message.
        if (Valor == 0 || string.IsNullOrWhiteSpace(Motivo)) return;

        // Only withdrawals are checked against the balance: with SaldoAtual 100, a Valor of 150 is
        // refused and a Valor of 100 is allowed. Any other type skips this check.
        if(TipoSangria == TipoSangria.Sangria && Valor > SaldoAtual)
        {
            Notification("Saldo insuficiente", Messages.NotificationMsg.NotificationType.Error);
            return;
        }

        // The configuration is fetched on every call, so a change to it applies to the next entry.
        var configResult = await ApiHandler.ConfiguracaoFinanceiroController().GetByEmpresa();
        if (!configResult.ProccessResult(this)) return;

        TipoLancamentoFinanceiroDTO? tipoLancamentoFinanceiroDTO;

        // Any type other than Sangria uses the supply entry type.
        if (TipoSangria == TipoSangria.Sangria)
            tipoLancamentoFinanceiroDTO = configResult.Value.TipoLancamentoFinanceiroSangria;
        else
            tipoLancamentoFinanceiroDTO = configResult.Value.TipoLancamentoFinanceiroSuprimento;

        if(tipoLancamentoFinanceiroDTO == null)
        {
            Notification("Tipo de Lançamento não informado na Configuração do Financeiro", Messages.NotificationMsg.NotificationType.Error);
            return;
        }

        
        var sangria = new SangriaDTO
        {
            Usuario = Session.Usuario,
            Caixa = Session.Caixa,
            Motivo = Motivo,
            TipoSangria = TipoSangria,
            LancamentoFinanceiro = new()
            {
                TipoLancamentoFinanceiro = tipoLancamentoFinanceiroDTO,
                Valor = Valor,
                Carteira = Session.Pdv.Carteira,
                Observacoes = Motivo
            }
        };

        var result = await _controller.Save(sangria);

        if (result.ProccessResult(this))
        {
            // SaldoAtual is not updated after a save and keeps the value read in Loaded.
            Sangrias?.Add(result.Value);
            // The inputs are cleared only on success, so a failed save keeps them for another try.
            Valor = 0; 
            Motivo = string.Empty;
        }

        Sangrias?.FillItems(6);
    }

    protected override async void Loaded()
    {
        var result = await _controller.GetByCaixa(Session.Caixa.Id);

        if (result.ProccessResult(this))
        {
            // Replaces the initial empty collection with the entries of the current Caixa.
            Sangrias = new(result.Value);
        }

        var result2 = await ApiHandler.CarteiraController().Get(Session.Pdv.Carteira.Id);

        if (result2.ProccessResult(this))
        {
            SaldoAtual = result2.Value.Saldo;
        }

        Sangrias?.FillItems(6);
    }
    #endregion
}
