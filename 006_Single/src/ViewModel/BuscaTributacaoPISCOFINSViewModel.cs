/*
 * Registers the search screen for TributacaoPISCOFINSDTO records under the Cadastros module,
 * tagged with SubModules.TributacaoPIS, and only forwards the session to the base.
 */
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Services;

namespace Single.ViewModel;

[Module(Modules.Cadastros, SubModules.TributacaoPIS)]
public class BuscaTributacaoPISCOFINSViewModel : BuscaBaseViewModel<TributacaoPISCOFINSDTO>
{
    public BuscaTributacaoPISCOFINSViewModel(ISessionService session) : base(session)
    {

    }

}
