/*
 * Edits a wallet record whose description and balance are bound straight to Entity, with change
 * notifications raised on each set.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel;

/// <summary>
/// ViewModel de cadastro de Carteira
/// </summary>
public class CadastroCarteiraViewModel(ISessionService session) : CadastroBaseViewModel<CarteiraDTO>(session)
{
    #region MÉTODOS    

    /// <summary>
    /// Only sets the title and the Inserting flag; base.Loaded is not called.
    /// </summary>
    protected override void Loaded()
    {
        SetTitle();

        Inserting = Entity?.IsNew ?? false;
    }

    protected override void SetTitle()
    {
        if (Entity?.IsNew ?? false)
            Title = "Novo Cadastro";
        else
            Title = Entity.Descricao;
    }

    #endregion

    #region PROPRIEDADES

    public string Descricao
    {
        get => Entity.Descricao;
        set
        {
            Entity.Descricao = value;
            RaisePropertyChanged(nameof(Descricao));
        }
    }

    /// <summary>
    /// The balance is written to the entity as given, with no range check applied here.
    /// </summary>
    public decimal Saldo
    {
        get => Entity.Saldo;
        set
        {
            Entity.Saldo = value;
            RaisePropertyChanged(nameof(Saldo));
        }
    }
    #endregion
}
