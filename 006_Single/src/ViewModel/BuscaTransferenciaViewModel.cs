/*
 * Search screen for transfers that gathers filter values from the view and turns them into a
 * SearchTransferenciaInfo query. The Origem and Destino pickers store a TipoBaixa value behind a
 * description string, and choosing one clears the wallet or bank-account filter for that side that
 * no longer applies. GetSearchInfo reads the filter properties when the base class searches, and
 * Clean resets them. Every filter setter raises a change notification so the bound controls
 * refresh.
 */
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Helper;
using Single.Extensions;
using Single.Services;
using System.Collections.Generic;

namespace Single.ViewModel;

[Module(Modules.Financeiro, SubModules.Transferencia)]
public class BuscaTransferenciaViewModel : BuscaBaseViewModel<TransferenciaDTO>
{
    public BuscaTransferenciaViewModel(ISessionService session) : base(session)
    {
        // Each list starts with an empty entry at index 0 so the user can pick no origin or
        // destination; the setters below turn a blank choice into null.
        ListaOrigem = EnumExtensions.GetEnumListDescriptions<TipoBaixa>(typeof(TipoBaixa));
        ListaOrigem.Insert(0, string.Empty);
        ListaDestino = EnumExtensions.GetEnumListDescriptions<TipoBaixa>(typeof(TipoBaixa));
        ListaDestino.Insert(0, string.Empty);
        // Copies the inherited command into this class's own DeleteCommand property, which hides
        // the base member of the same name.
        DeleteCommand = base.DeleteCommand;
    }

    public SingleRelayCommand DeleteCommand { get; set; }

    /// <summary>
    /// The page size is fixed at 50 and results are sorted descending. Unselected wallets or
    /// accounts become null ids, and IdEmpresa is null when the session has no company.
    /// </summary>
    protected override ISearchInfo GetSearchInfo()
    {
        return new SearchTransferenciaInfo()
        {
            Page = this.CurrentPage,
            Take = 50,
            Cancelados = this.Cancelados,
            CarteiraOrigem = CarteiraOrigem?.Id,
            CarteiraDestino = CarteiraDestino?.Id,
            ContaOrigem = ContaOrigem?.Id,
            ContaDestino = ContaDestino?.Id,
            DataInicio = this.DataInicio,
            DataFinal = this.DataFinal,
            OrderBy = OrderBy.Descending,
            IdEmpresa = Session.Empresa?.Id,
            DeFilial = DeFilial
        };
    }

    /// <summary>
    /// Resets the date, wallet, account and flag filters, but leaves Origem and Destino as they
    /// are.
    /// </summary>
    protected override void Clean()
    {
        Cancelados = false;
        CarteiraOrigem = null;
        CarteiraDestino = null;
        ContaOrigem = null;
        ContaDestino = null;
        DataInicio = null;
        DataFinal = null;
        DeFilial = false;
    }

    public List<string> ListaOrigem { get; set; }
    public string Origem
    {
        // Returns the description of the stored TipoBaixa, or null when no origin is chosen.
        get => origem?.GetDescriptionFromEnum();
        set
        {
            // A blank or whitespace-only choice, such as the empty first entry of ListaOrigem,
            // means no origin.
            if (string.IsNullOrWhiteSpace(value))
            {
                origem = null;
            }
            else
            {
                origem = value.GetEnumFromDescription<TipoBaixa>();
            }

            // For example, choosing ContaCorrente clears CarteiraOrigem so that only the
            // bank-account filter can remain. Any other TipoBaixa value keeps both filters.
            if (origem != null)
            {
                if (origem == TipoBaixa.ContaCorrente)
                {
                    CarteiraOrigem = null;
                }
                else if (origem == TipoBaixa.CarteiraDigital)
                {
                    ContaOrigem = null;
                }
            }
            else
            {
                // With no origin type chosen, both origin filters are cleared.
                CarteiraOrigem = null;
                ContaOrigem = null;
            }
            RaisePropertyChanged(nameof(Origem));
        }
    }

    public List<string> ListaDestino { get; set; }
    public string Destino
    {
        get => destino?.GetDescriptionFromEnum();
        set
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                destino = null;
            }
            else
            {
                destino = value.GetEnumFromDescription<TipoBaixa>();
            }

            // The same rules as Origem apply here. The two separate ifs act like an else-if
            // because one value cannot match both.
            if (destino != null)
            {
                if (destino == TipoBaixa.ContaCorrente)
                {
                    CarteiraDestino = null;                    
                }

                if (destino == TipoBaixa.CarteiraDigital)
                {
                    ContaDestino = null;
                }
            }
            else
            {
                CarteiraDestino = null;
                ContaDestino = null;
            }

            RaisePropertyChanged(nameof(Destino));
        }
    }

    /// <summary>
    /// The enum values are the real state; Origem and Destino only translate them to and from
    /// descriptions.
    /// </summary>
    private TipoBaixa? origem;
    private TipoBaixa? destino;
    private DateTime? dataInicio;
    public DateTime? DataInicio
    {
        get => dataInicio;
        set
        {
            dataInicio = value;
            RaisePropertyChanged(nameof(DataInicio));
        }
    }

    private DateTime? dataFinal;
    public DateTime? DataFinal
    {
        get => dataFinal;
        set
        {
            dataFinal = value;
            RaisePropertyChanged(nameof(DataFinal));
        }
    }

    /// <summary>
    /// GetSearchInfo sends only the Id of the chosen wallet or account.
    /// </summary>
    private CarteiraDTO carteiraOrigem;
    public CarteiraDTO CarteiraOrigem
    {
        get => carteiraOrigem;
        set
        {
            carteiraOrigem = value;
            RaisePropertyChanged(nameof(CarteiraOrigem));
        }
    }

    private CarteiraDTO carteiraDestino;
    public CarteiraDTO CarteiraDestino
    {
        get => carteiraDestino;
        set
        {
            carteiraDestino = value;
            RaisePropertyChanged(nameof(CarteiraDestino));
        }
    }

    private ContaBancariaDTO contaOrigem;
    public ContaBancariaDTO ContaOrigem
    {
        get => contaOrigem;
        set
        {
            contaOrigem = value;
            RaisePropertyChanged(nameof(ContaOrigem));
        }
    }

    private ContaBancariaDTO contaDestino;
    public ContaBancariaDTO ContaDestino
    {
        get => contaDestino;
        set
        {
            contaDestino = value;
            RaisePropertyChanged(nameof(ContaDestino));
        }
    }

    private bool cancelados;
    public bool Cancelados
    {
        get => cancelados;
        set
        {
            cancelados = value;
            RaisePropertyChanged(nameof(Cancelados));
        }
    }

    private bool deFilial;
    public bool DeFilial
    {
        get => deFilial;
        set
        {
            deFilial = value;
            RaisePropertyChanged(nameof(DeFilial));
        }
    }
}
