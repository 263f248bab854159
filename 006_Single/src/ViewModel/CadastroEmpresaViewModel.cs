/*
 * Extends CadastroPessoaViewModel with fields of the EmpresaDTO held in Entity, each setter
 * writing through and raising a change notice.
 */
using Dominio.DTO;

namespace Single.ViewModel
{
    public class CadastroEmpresaViewModel : CadastroPessoaViewModel<EmpresaDTO>
    {
        public CadastroEmpresaViewModel(Services.ISessionService session) : base(session) { }

        /// <summary>
        /// Getters tolerate a null Entity, returning null for the text and group and false for the
        /// flags, but every setter writes to Entity directly and needs one.
        /// </summary>
        public string EmailResponsavel
        {
            get => Entity?.EmailResponsavel;
            set
            {
                Entity.EmailResponsavel = value;
                RaisePropertyChanged(nameof(EmailResponsavel));
            }
        }

        public GrupoEmpresarialDTO GrupoEmpresarial
        {
            get => Entity?.GrupoEmpresarial;
            set
            {
                Entity.GrupoEmpresarial = value;
                RaisePropertyChanged(nameof(GrupoEmpresarial));
            }
        }

        /// <summary>
        /// The three flags map straight onto the DTO's booleans, with no rule linking them.
        /// </summary>
        public bool Servico
        {
            get => Entity?.Servico ?? false;
            set
            {
                Entity.Servico = value;
                RaisePropertyChanged(nameof(Servico));
            }
        }

        public bool Mesa
        {
            get => Entity?.Mesa ?? false;
            set
            {
                Entity.Mesa = value;
                RaisePropertyChanged(nameof(Mesa));
            }
        }

        public bool MalaDireta
        {
            get => Entity?.MalaDireta ?? false;
            set
            {
                Entity.MalaDireta = value;
                RaisePropertyChanged(nameof(MalaDireta));
            }
        }
    }
}
