/*
 * Edit screen for an NCM record that binds its description and code straight to the base class's
 * Entity, raising change notifications on each write. It titles new records with a fixed caption
 * and existing ones with their NCM code.
 */
using Dominio.DTO;
using Single.Messages;
using Single.Services;

namespace Single.ViewModel
{
    public class CadastroNcmViewModel : CadastroBaseViewModel<NcmDTO>
    {
        public CadastroNcmViewModel(ISessionService session) : base(session)
        {
        }

        protected override void Loaded()
        {
            SetTitle();
            // Inserting is true only for a new entity. A null Entity counts as not new.
            Inserting = Entity?.IsNew ?? false;
        }

        protected override void SetTitle()
        {

            if (Entity?.IsNew ?? false)
            {
                Title = "Novo Cadastro";
                return;
            }
            // Shows the NCM code itself rather than the description, and shows null when Entity is
            // null.
            Title = Entity?.CodigoNcm;
        }

        public string Descricao
        {
            get => Entity.Descricao;
            set
            {
                Entity.Descricao = value;
                RaisePropertyChanged(nameof(Descricao));
            }
        }

        public string CodigoNcm
        {
            get => Entity.CodigoNcm;
            set
            {
                Entity.CodigoNcm = value;
                RaisePropertyChanged(nameof(CodigoNcm));
            }
        }
    }
}
