/*
 * Search screen for NcmDTO records. It has no Module attribute, so its commands receive a null
 * action.
 */
using Dominio.DTO;
using Single.Services;

namespace Single.ViewModel
{
    public class BuscaNcmViewModel : BuscaBaseViewModel<NcmDTO>
    {
        public BuscaNcmViewModel(ISessionService session) : base(session)
        {
        }
    }
}
