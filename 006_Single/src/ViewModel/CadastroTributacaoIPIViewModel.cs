/*
 * Backs the screen that edits an IPI tax rule. It splits the CstIPI codes into outgoing and
 * incoming choice lists shown as descriptions. Each code or percentage setter writes to the entity
 * and rebuilds Descricao through GetDescricaoIPI. Loaded sets the title and gives a new rule the
 * first code of each list.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Single.Extensions;
using EnumExtensions = Single.Extensions.EnumExtensions;
using Single.Services;

namespace Single.ViewModel;

public class CadastroTributacaoIPIViewModel : CadastroBaseViewModel<TributacaoIPIDTO>
{
    public CadastroTributacaoIPIViewModel(ISessionService session) : base(session)
    {
        // Values of 50 and above form the outgoing list and values below 50 form the incoming
        // list. For example, 49 is incoming and 50 is outgoing.
        ListaCstSaida = EnumExtensions.GetEnumList<CstIPI>(typeof(CstIPI))
            .Where(x => (int)x >= 50)
            .Select(x => x.GetDescriptionFromEnum())
            .ToList();

        ListaCstEntrada = EnumExtensions.GetEnumList<CstIPI>(typeof(CstIPI))
            .Where(x => (int)x < 50)
            .Select(x => x.GetDescriptionFromEnum())
            .ToList();
    }

    /// <summary>
    /// Defaults are assigned through the setters, so Descricao is regenerated from the defaults
    /// before the user edits anything.
    /// </summary>
    protected override void Loaded()
    {
        SetTitle();

        Inserting = Entity?.IsNew ?? false;

        if (Inserting)
        {
            CstSaida = ListaCstSaida[0];
            CstEntrada = ListaCstEntrada[0];
        }

        // A rule flagged Padrao is also treated as Inserting, even when it already exists.
        if (Entity.Padrao.GetValueOrDefault()) Inserting = true;
    }

    protected override void SetTitle()
    {
        if (Entity?.IsNew ?? false)
        {
            Title = "Novo Cadastro";
        }
        else
        {
            Title = Entity.Descricao;
        }
    }

    public string Descricao
    {
        get { return Entity.Descricao; }
        set
        {
            Entity.Descricao = value;
            RaisePropertyChanged(nameof(Descricao));
        }
    }

    public List<string> ListaCstSaida { get; set; }
    public string CstSaida
    {
        get { return Entity.CstSaida.GetDescriptionFromEnum(); }
        set
        {
            Entity.CstSaida = value.GetEnumFromDescription<CstIPI>();
            Descricao = Entity.GetDescricaoIPI();
            RaisePropertyChanged(nameof(CstSaida));
        }
    }

    public List<string> ListaCstEntrada { get; set; }
    public string CstEntrada
    {
        get { return Entity.CstEntrada.GetDescriptionFromEnum(); }
        set
        {
            Entity.CstEntrada = value.GetEnumFromDescription<CstIPI>();
            Descricao = Entity.GetDescricaoIPI();
            RaisePropertyChanged(nameof(CstEntrada));
        }
    }

    public decimal Percentual
    {
        get { return Entity.Percentual; }
        set
        {
            Entity.Percentual = value;
            Descricao = Entity.GetDescricaoIPI();
            RaisePropertyChanged(nameof(Percentual));
        }
    }

    public decimal PercentualSubstituido
    {
        get { return Entity.PercentualSubstituido; }
        set
        {
            Entity.PercentualSubstituido = value;
            Descricao = Entity.GetDescricaoIPI();
            RaisePropertyChanged(nameof(PercentualSubstituido));
        }
    }
}
