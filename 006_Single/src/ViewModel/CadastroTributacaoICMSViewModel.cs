/*
 * Backs the screen that edits an ICMS tax rule, giving the view CST and CSOSN choices as
 * description lists for the outgoing and incoming sides. Every code or rate setter writes to the
 * entity and regenerates Descricao from it through GetDescricaoICMS, so the description follows
 * each edit. Loaded fills a new rule with the first item of each list and sets the title.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Single.Extensions;
using EnumExtensions = Single.Extensions.EnumExtensions;
using Single.Services;

namespace Single.ViewModel;

public class CadastroTributacaoICMSViewModel : CadastroBaseViewModel<TributacaoICMSDTO>
{
    public CadastroTributacaoICMSViewModel(ISessionService session) : base(session)
    {
        // Enum values below 100 form the CST lists and values above 100 form the CSOSN lists. A
        // member equal to 100 would appear in neither.
        ListaCstSaida = EnumExtensions.GetEnumList<CstICMS>(typeof(CstICMS))
        .Where(x => (int)x < 100)
        .Select(x => x.GetDescriptionFromEnum())
        .ToList();

        ListaCstEntrada = EnumExtensions.GetEnumList<CstICMS>(typeof(CstICMS))
            .Where(x => (int)x < 100)
            .Select(x => x.GetDescriptionFromEnum())
            .ToList();

        ListaCsosnSaida = EnumExtensions.GetEnumList<CstICMS>(typeof(CstICMS))
            .Where(x => (int)x > 100)
            .Select(x => x.GetDescriptionFromEnum())
            .ToList();

        ListaCsosnEntrada = EnumExtensions.GetEnumList<CstICMS>(typeof(CstICMS))
            .Where(x => (int)x > 100)
            .Select(x => x.GetDescriptionFromEnum())
            .ToList();
    }

    /// <summary>
    /// Each default assignment goes through its setter, so Descricao is rebuilt four times, ending
    /// with every field set.
    /// </summary>
    protected override void Loaded()
    {
        SetTitle();

        Inserting = Entity?.IsNew ?? false;

        if (Inserting)
        {
            CstSaida = ListaCstSaida[0];
            CstEntrada = ListaCstEntrada[0];
            CsosnSaida = ListaCsosnSaida[0];
            CsosnEntrada = ListaCsosnEntrada[0];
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
            Entity.CstSaida = value.GetEnumFromDescription<CstICMS>();
            Descricao = Entity.GetDescricaoICMS();
            RaisePropertyChanged(nameof(CstSaida));
        }
    }

    public List<string> ListaCsosnSaida { get; set; }
    public string CsosnSaida
    {
        get { return Entity.CsosnSaida.GetDescriptionFromEnum(); }
        set
        {
            Entity.CsosnSaida = value.GetEnumFromDescription<CstICMS>();
            Descricao = Entity.GetDescricaoICMS();
            RaisePropertyChanged(nameof(CsosnSaida));
        }
    }

    public List<string> ListaCstEntrada { get; set; }
    public string CstEntrada
    {
        get { return Entity.CstEntrada.GetDescriptionFromEnum(); }
        set
        {
            Entity.CstEntrada = value.GetEnumFromDescription<CstICMS>();
            Descricao = Entity.GetDescricaoICMS();
            RaisePropertyChanged(nameof(CstEntrada));
        }
    }

    public List<string> ListaCsosnEntrada { get; set; }
    public string CsosnEntrada
    {
        get { return Entity.CsosnEntrada.GetDescriptionFromEnum(); }
        set
        {
            Entity.CsosnEntrada = value.GetEnumFromDescription<CstICMS>();
            Descricao = Entity.GetDescricaoICMS();
            RaisePropertyChanged(nameof(CsosnEntrada));
        }
    }

    public decimal ICMSSaida
    {
        get { return Entity.ICMSSaida; }
        set
        {
            Entity.ICMSSaida = value;
            Descricao = Entity.GetDescricaoICMS();
            RaisePropertyChanged(nameof(ICMSSaida));
        }
    }

    public decimal ICMSEntrada
    {
        get { return Entity.ICMSEntrada; }
        set
        {
            Entity.ICMSEntrada = value;
            Descricao = Entity.GetDescricaoICMS();
            RaisePropertyChanged(nameof(ICMSEntrada));
        }
    }

    /// <summary>
    /// Unlike the other rates, changing FCP does not rebuild Descricao.
    /// </summary>
    public decimal FCP
    {
        get { return Entity.FCP; }
        set
        {
            Entity.FCP = value;
            RaisePropertyChanged(nameof(FCP));
        }
    }
}
