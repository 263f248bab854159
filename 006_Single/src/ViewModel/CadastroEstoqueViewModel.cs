/*
 * Edits an EstoqueDTO with one bound field, Descricao, which writes straight into Entity.
 */
using Dominio.DTO;

namespace Single.ViewModel
{
    public class CadastroEstoqueViewModel : CadastroBaseViewModel<EstoqueDTO>
    {
        public CadastroEstoqueViewModel(Services.ISessionService session) : base(session) { }

        protected override void Loaded()
        {
            SetTitle();

            Inserting = Entity?.IsNew ?? false;
        }

        protected override void SetTitle()
        {
            // A new record shows a fixed title and any other shows its Descricao. Loaded sets the
            // title before Inserting is set from the same IsNew test.
            if (Entity?.IsNew ?? false)
            {
                Title = "Novo Cadastro";
                return;
            }

            Title = Entity.Descricao;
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
    }
}
