/*
 * Edits a bank wallet record, exposing its description, wallet code, variation and bank as
 * bindable properties that write straight to Entity and raise change notifications.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel;

/// <summary>
/// ViewModel de cadastro de Carteira/CodigoCarteira/Variacao
/// </summary>
public class CadastroCarteiraBancariaViewModel(ISessionService session) : CadastroBaseViewModel<CarteiraBancariaDTO>(session)
{
    #region MÉTODOS    

    /// <summary>
    /// Replaces the base Loaded without calling it: it only sets the title and marks Inserting when
    /// the entity is new; a null Entity leaves Inserting false.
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
            Title = Entity?.Descricao;
    }

    #endregion

    #region PROPRIEDADES

    /// <summary>
    /// These getters read Entity without a null check, so they assume an entity is set.
    /// </summary>
    public string Descricao
    {
        get => Entity.Descricao;
        set
        {
            Entity.Descricao = value;
            RaisePropertyChanged(nameof(Descricao));
        }
    }

    public string CodigoCarteira
    {
        get => Entity.CodigoCarteira;
        set
        {
            Entity.CodigoCarteira = value;
            RaisePropertyChanged(nameof(CodigoCarteira));
        }
    }

    public string Variacao
    {
        get => Entity.Variacao;
        set
        {
            Entity.Variacao = value;
            RaisePropertyChanged(nameof(Variacao));
        }
    }

    public BancoDTO Banco
    {
        get => Entity.Banco;
        set
        {
            Entity.Banco = value;
            RaisePropertyChanged(nameof(Banco));
        }
    }

    #endregion
}
