/*
 * Edits a business group's name. The window title reads "Novo Cadastro" for an unsaved entity and
 * shows the group's name otherwise, which is null when there is no entity.
 */
using ApiClient;
using Dominio.DTO;
using Single.Messages;
using Single.Services;

namespace Single.ViewModel
{
    public class CadastroGrupoEmpresarialViewModel : CadastroBaseViewModel<GrupoEmpresarialDTO>
    {
        public CadastroGrupoEmpresarialViewModel(ISessionService session) : base(session)
        {

        }

        protected override void SetTitle()
        {
            if (Entity?.IsNew ?? false)
            {
                Title = $"Novo Cadastro";

                return;
            }

            Title = Entity?.Nome;
        }

        public string? Nome
        {
            get => Entity?.Nome;
            set
            {
                Entity.Nome = value;
                RaisePropertyChanged(nameof(Nome));
            }
        }
    }
}
