/*
 * Backs the screen that creates and edits a transfer between two money holders, each being either
 * a digital wallet or a bank account as chosen by TipoBaixa. SetEntity reads an existing
 * transfer's origin and destination ledger entries into private selections, and Loaded sets the
 * title and, for new transfers, loads the other companies of the same business group as possible
 * destinations. The user picks holders through the Select commands. Save then builds or updates
 * the two entries from those selections, validates them and hands off to the base save. Cancelar
 * asks for confirmation, calls the server and only then marks the entity cancelled locally.
 */
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Single.Extensions;
using EnumExtensions = Single.Extensions.EnumExtensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.ViewModel;

public class CadastroTransferenciaViewModel : CadastroBaseViewModel<TransferenciaDTO>
{
    public CadastroTransferenciaViewModel(ISessionService session) : base(session)
    {
        // Both lists hold the same TipoBaixa descriptions sorted alphabetically, so index 0 is the
        // first description in alphabetical order rather than the first enum member.
        ListaDestino = [.. EnumExtensions.GetEnumListDescriptions<TipoBaixa>(typeof(TipoBaixa)).OrderBy(x => x)];
        ListaOrigem = [.. EnumExtensions.GetEnumListDescriptions<TipoBaixa>(typeof(TipoBaixa)).OrderBy(x => x)];
        // These go through the string setters, which convert the description back to the enum and
        // clear the opposite kind's selection.
        Origem = ListaOrigem[0];
        Destino = ListaDestino[0];

        SelectOrigemCommand = new(SelectOrigem);
        SelectDestinoCommand = new(SelectDestino);
        CancelarCommand = new(Cancelar);


    }

    #region Commands 

    public RelayCommand SelectOrigemCommand { get; set; }
    public RelayCommand SelectDestinoCommand { get; set; }
    public RelayCommand CancelarCommand { get; set; }

    #endregion

    #region Variables
    /// <summary>
    /// The selected kind for each side. It decides which of the two cached selections below the
    /// getters read and Save types the entry by.
    /// </summary>
    private TipoBaixa origem;
    private TipoBaixa destino;

    /// <summary>
    /// Only the selection matching the side's current kind is meant to be non-null. The Origem and
    /// Destino setters clear the other one, so Save can copy both fields into the entry.
    /// </summary>
    private CarteiraDTO? _carteiraOrigem;
    private CarteiraDTO? _carteiraDestino;
    private ContaBancariaDTO? _contaOrigem;
    private ContaBancariaDTO? _contaDestino;

    private ObservableCollection<EmpresaDTO> filiais;
    private EmpresaDTO selectedFilial;
    private bool canEntreFiliais;

    #endregion

    #region Functions

    /// <summary>
    /// async void because it overrides a void hook. The empresas request is awaited without error
    /// handling and its Value is assumed non-null.
    /// </summary>
    protected override async void Loaded()
    {

        if (Entity?.IsNew ?? false)
        {
            Title = "Novo Cadastro";
        }
        else
        {
            Title = Entity?.CodigoStr;
        }

        Inserting = Entity?.IsNew ?? false;

        // Transfers between branches are offered only when inserting and only when the group has
        // more than one company. Every other path falls through and sets CanEntreFiliais to false.
        if (Inserting)
        {
            if (Session.Empresa?.GrupoEmpresarial != null)
            {
                List<EmpresaDTO> empresas = (await ApiClient.ApiHandler.EmpresasController().GetEmpresasGrupoEmpresarial(Session.Empresa.GrupoEmpresarial.Id)).Value!;

                if (empresas.Count > 1)
                {
                    if (Inserting)
                    {
                        ObservableCollection<EmpresaDTO> lista = [];
                        // The current company is excluded. For example, a group of three companies
                        // yields two branches.
                        foreach (EmpresaDTO item in empresas.Where(x => x.Id != Session.Empresa.Id)) lista.Add(item);

                        Filiais = lista;
                        // The field is set directly rather than through SelectedFilial, whose
                        // setter would clear the chosen destination. The change is then announced
                        // by hand.
                        if (Entity.FilialDestino == null) selectedFilial = Filiais[0];
                        else selectedFilial = Entity.FilialDestino;
                        RaisePropertyChanged(nameof(SelectedFilial));
                    }
                    CanEntreFiliais = true;
                    return;
                }
            }
        }
        CanEntreFiliais = false;
    }

    protected override void SetEntity()
    {
        base.SetEntity();

        // Cached selections are reset first so a previously shown transfer's holders never carry
        // over to the new entity.
        _carteiraDestino = null;
        _carteiraOrigem = null;
        _contaOrigem = null;
        _contaDestino = null;


        if (Entity != null && !Entity.IsNew || Entity?.LancamentoFinanceiroDestino != null || Entity?.LancamentoFinanceiroOrigem != null)
        {
            // The kind is inferred from the entry: a bank account means ContaCorrente, and
            // anything else, including a missing entry, means CarteiraDigital.
            origem = Entity.LancamentoFinanceiroOrigem?.ContaBancaria == null ? TipoBaixa.CarteiraDigital : TipoBaixa.ContaCorrente;
            destino = Entity.LancamentoFinanceiroDestino?.ContaBancaria == null ? TipoBaixa.CarteiraDigital : TipoBaixa.ContaCorrente;

            // A missing entry copies the other side's kind. For example, with origin on a bank
            // account and no destination entry, destino first becomes CarteiraDigital and is then
            // set to ContaCorrente. If both entries are missing, both end as CarteiraDigital.
            if (Entity.LancamentoFinanceiroOrigem == null) origem = destino;
            if (Entity.LancamentoFinanceiroDestino == null) destino = origem;

            RaisePropertyChanged(nameof(Origem));
            RaisePropertyChanged(nameof(Destino));

            if (origem == TipoBaixa.ContaCorrente) _contaOrigem = Entity.LancamentoFinanceiroOrigem?.ContaBancaria;
            else _carteiraOrigem = Entity.LancamentoFinanceiroOrigem?.Carteira;

            if (destino == TipoBaixa.ContaCorrente) _contaDestino = Entity.LancamentoFinanceiroDestino?.ContaBancaria;
            else _carteiraDestino = Entity.LancamentoFinanceiroDestino?.Carteira;

            if (Entity.FilialDestino != null)
            {
                // For a saved branch transfer the list shrinks to the one stored branch, so the
                // picker cannot show any other company.
                Filiais = [Entity.FilialDestino];
                selectedFilial = Entity.FilialDestino;
                RaisePropertyChanged(nameof(SelectedFilial));
            }
        }

        RaisePropertyChanged(nameof(CarteiraContaOrigem));
        RaisePropertyChanged(nameof(CarteiraContaDestino));
        RaisePropertyChanged(nameof(Valor));
    }

    /// <summary>
    /// If the search dialog returns null, the previous selection is kept. Only a non-null result
    /// replaces it.
    /// </summary>
    private void SelectOrigem()
    {
        if (origem == TipoBaixa.CarteiraDigital)
        {
            CarteiraDTO? carteira = DialogHelper.Search<CarteiraDTO>(Session);
            if (carteira != null) _carteiraOrigem = carteira;
        }
        else
        {
            ContaBancariaDTO? conta = DialogHelper.Search<ContaBancariaDTO>(Session);
            if (conta != null) _contaOrigem = conta;
        }
        RaisePropertyChanged(nameof(CarteiraContaOrigem));
    }

    private void SelectDestino()
    {
        if (destino == TipoBaixa.CarteiraDigital)
        {
            // The destination search is limited to active records, first page, 30 items. When
            // EntreFiliais is on it is also filtered by the chosen branch's Id; otherwise
            // IdEmpresa is left null.
            CarteiraDTO? carteira = DialogHelper.Search<CarteiraDTO>(Session, new SearchInfo()
            {
                Status = SearchEntityStatus.Ativo,
                Page = 1,
                Take = 30,
                IdEmpresa = EntreFiliais ? SelectedFilial?.Id : null,
            });
            if (carteira != null) _carteiraDestino = carteira;
        }
        else
        {
            ContaBancariaDTO? conta = DialogHelper.Search<ContaBancariaDTO>(Session, new SearchInfo()
            {
                Status = SearchEntityStatus.Ativo,
                Page = 1,
                Take = 30,
                IdEmpresa = EntreFiliais ? SelectedFilial?.Id : null,
            });
            if (conta != null) _contaDestino = conta;
        }

        RaisePropertyChanged(nameof(CarteiraContaDestino));
    }

    public override async Task<TransferenciaDTO>? Save()
    {

        // The financial configuration is fetched on every save, before validation, because it
        // supplies the entry types for both sides.
        ConfiguracaoFinanceiroDTO configuracao = (await ApiClient.ApiHandler.ConfiguracaoFinanceiroController().GetByEmpresa()).Value!;

        if (Inserting)
        {
            // New transfers get fresh entries built from the cached selections. One of Carteira or
            // ContaBancaria is null, because the kind setters clear the other.
            Entity.LancamentoFinanceiroOrigem = new()
            {
                Carteira = _carteiraOrigem,
                ContaBancaria = _contaOrigem,
                DataLancamento = Data,
                Valor = Valor
            };

            if (origem == TipoBaixa.ContaCorrente) Entity.LancamentoFinanceiroOrigem.TipoLancamentoFinanceiro = configuracao.TipoLancamentoFinanceiroTransferenciaOrigemConta;
            else Entity.LancamentoFinanceiroOrigem.TipoLancamentoFinanceiro = configuracao.TipoLancamentoFinanceiroTransferenciaOrigemCarteira;

            // Only the destination entry carries IdEmpresa, and only when the transfer is between
            // branches.
            Entity.LancamentoFinanceiroDestino = new()
            {
                Carteira = _carteiraDestino,
                ContaBancaria = _contaDestino,
                DataLancamento = Data,
                Valor = Valor,
                IdEmpresa = EntreFiliais ? SelectedFilial?.Id : null,
            };

            if (destino == TipoBaixa.CarteiraDigital) Entity.LancamentoFinanceiroDestino.TipoLancamentoFinanceiro = configuracao.TipoLancamentoFinanceiroTransferenciaDestinoCarteira;
            else Entity.LancamentoFinanceiroDestino.TipoLancamentoFinanceiro = configuracao.TipoLancamentoFinanceiroTransferenciaDestinoConta;
        }
        else
        {
            // When editing, only value and date are copied into the existing entries. Holders and
            // kinds keep what was loaded.
            Entity.LancamentoFinanceiroOrigem.Valor = Valor;
            Entity.LancamentoFinanceiroDestino.Valor = Valor;

            Entity.LancamentoFinanceiroOrigem.DataLancamento = Data;
            Entity.LancamentoFinanceiroDestino.DataLancamento = Data;

            Entity.LancamentoFinanceiroOrigem.Transferencia = null;
            Entity.LancamentoFinanceiroDestino.Transferencia = null;
        }

        // Validation must run after the entries are built, since it inspects them. A failed check
        // returns null and skips base.Save.
        if (!Validate()) return null;

        return await base.Save();
    }

    /// <summary>
    /// Checks run in order and stop at the first failure, so the user sees one error message at a
    /// time. Only exactly zero is rejected as a value; negative amounts pass.
    /// </summary>
    protected override bool Validate()
    {
        if (Entity.LancamentoFinanceiroOrigem.Carteira == null && Entity.LancamentoFinanceiroOrigem.ContaBancaria == null)
        {
            Notification("Selecione uma origem", NotificationMsg.NotificationType.Error);
            return false;
        }

        if (Entity.LancamentoFinanceiroDestino.Carteira == null && Entity.LancamentoFinanceiroDestino.ContaBancaria == null)
        {
            Notification("Selecione um destino", NotificationMsg.NotificationType.Error);
            return false;
        }

        if (Valor == 0)
        {
            Notification("O Valor não pode ser zero", NotificationMsg.NotificationType.Error);
            return false;
        }

        if (Data == null)
        {
            Notification("Selecione uma data", NotificationMsg.NotificationType.Error);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs only after the user confirms. If ProccessResult reports a failed server call, the local
    /// entity is left unchanged.
    /// </summary>
    private async void Cancelar()
    {
        if (!DialogHelper.YesOrNo("Deseja realmente cancelar a Transferência?")) return;

        // _controller is cast to TransferenciaController because only that type exposes
        // Cancelar(id).
        if (!ProccessResult(await ((TransferenciaController)_controller).Cancelar(Entity.Id))) return;
        Entity.Cancelar();
        RaisePropertyChanged(nameof(Cancelado));
    }

    #endregion

    #region Properties

    public List<string> ListaOrigem { get; set; }
    /// <summary>
    /// Exposes the kind as its description string for the view. The setter parses the description
    /// back with GetEnumFromDescription.
    /// </summary>
    public string Origem
    {
        get { return origem.GetDescriptionFromEnum(); }
        set
        {
            origem = value.GetEnumFromDescription<TipoBaixa>();
            // Switching kind drops the selection of the other kind, so a stale bank account cannot
            // be saved alongside a wallet.
            if (origem == TipoBaixa.CarteiraDigital) _contaOrigem = null;
            else _carteiraOrigem = null;
            RaisePropertyChanged(nameof(Origem));
            RaisePropertyChanged(nameof(CarteiraContaOrigem));
        }
    }

    public List<string> ListaDestino { get; set; }
    public string Destino
    {
        get { return destino.GetDescriptionFromEnum(); }
        set
        {
            destino = value.GetEnumFromDescription<TipoBaixa>();
            if (destino == TipoBaixa.CarteiraDigital) _contaDestino = null;
            else _carteiraDestino = null;
            RaisePropertyChanged(nameof(Destino));
            RaisePropertyChanged(nameof(CarteiraContaDestino));
        }
    }

    /// <summary>
    /// The getter tolerates a null Entity, but the setter assumes one is set.
    /// </summary>
    public DateTime? Data
    {
        get { return Entity?.Data; }
        set
        {
            Entity.Data = value;
            RaisePropertyChanged(nameof(Data));
        }
    }

    /// <summary>
    /// Shows the description (ToStr) of whichever selection matches the current kind, or null when
    /// none is chosen.
    /// </summary>
    public string CarteiraContaOrigem
    {
        get
        {
            if (origem == TipoBaixa.ContaCorrente) return _contaOrigem?.ToStr;
            else return _carteiraOrigem?.ToStr;
        }
        // Any non-blank text is ignored apart from the change notification; selections only come
        // from SelectOrigem. Blank or null clears both kinds.
        set
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                _carteiraOrigem = null;
                _contaOrigem = null;
            }
            RaisePropertyChanged(nameof(CarteiraContaOrigem));
        }
    }

    public string CarteiraContaDestino
    {
        get
        {
            if (destino == TipoBaixa.ContaCorrente) return _contaDestino?.ToStr;
            else return _carteiraDestino?.ToStr;
        }
        set
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                _carteiraDestino = null;
                _contaDestino = null;
            }
            RaisePropertyChanged(nameof(CarteiraContaDestino));
        }
    }

    /// <summary>
    /// Valor, Observacoes and Cancelado read Entity without a null check, so they need the entity
    /// set before binding.
    /// </summary>
    public decimal Valor
    {
        get { return Entity.Valor; }
        set
        {
            Entity.Valor = value;
            RaisePropertyChanged(nameof(Valor));
        }
    }

    public string? Observacoes
    {
        get { return Entity.Observacoes; }
        set
        {
            Entity.Observacoes = value;
            RaisePropertyChanged(nameof(Observacoes));
        }
    }

    public bool Cancelado
    {
        get { return Entity.Cancelado; }
        set
        {
            Entity.Cancelado = value;
            RaisePropertyChanged(nameof(Cancelado));
        }
    }

    /// <summary>
    /// Turning this on selects Filiais[0], which requires the branch list that Loaded fills only
    /// when CanEntreFiliais is true.
    /// </summary>
    public bool EntreFiliais
    {
        get { return Entity.EntreFiliais; }
        set
        {
            Entity.EntreFiliais = value;
            if (value) SelectedFilial = Filiais[0];
            else SelectedFilial = null;
            // The destination is cleared in both directions, because a holder found under one
            // company filter may not belong to the new one.
            CarteiraContaDestino = null;


            RaisePropertyChanged(nameof(EntreFiliais));
        }
    }

    public ObservableCollection<EmpresaDTO> Filiais
    {
        get => filiais; set
        {
            filiais = value;
            RaisePropertyChanged(nameof(Filiais));
        }
    }

    /// <summary>
    /// Choosing a non-null branch discards the destination holder, since the destination search
    /// depends on the branch.
    /// </summary>
    public EmpresaDTO SelectedFilial
    {
        get => selectedFilial; set
        {
            selectedFilial = value;
            if (value != null) CarteiraContaDestino = null;
            RaisePropertyChanged(nameof(SelectedFilial));
        }
    }

    public bool CanEntreFiliais
    {
        get => canEntreFiliais; set
        {
            canEntreFiliais = value;
            RaisePropertyChanged(nameof(CanEntreFiliais));
        }
    }

    #endregion
}
