/*
 * Edits a ContaBancariaDTO held in Entity and binds its values to the screen. Banco, Descricao,
 * Limite and Saldo write straight into Entity. On load, the Agencia and Conta values are each
 * split into a number and a check digit, which live in fields of this class. Save joins those four
 * fields back into Entity before handing over to the base Save, so edits to them reach the record
 * only at save time.
 */
using System.Linq;
using Dominio.DTO;

namespace Single.ViewModel
{
    public class CadastroContaBancariaViewModel : CadastroBaseViewModel<ContaBancariaDTO>
    {
        /// <summary>
        /// These hold the edited parts of Entity.Agencia and Entity.Conta. Changing them leaves
        /// Entity untouched until Save rebuilds both values.
        /// </summary>
        private string agencia;
        private string digitoAgencia;
        private string conta;
        private string digitoConta;

        public CadastroContaBancariaViewModel(Services.ISessionService session) : base(session) { }

        protected override void Loaded()
        {
            SetTitle();

            try
            {
                // Splitting "1234-5" gives "1234" and "5"; a stored value without a hyphen
                // leaves the digit field empty.
                Agencia = Entity.Agencia?.Split('-')[0];
                DigitoAgencia = Entity.Agencia?.Split('-').ElementAtOrDefault(1);
                Conta = Entity.Conta?.Split('-')[0];
                DigitoConta = Entity.Conta?.Split('-').ElementAtOrDefault(1);
            }
            catch (Exception)
            { }

            // This sits after the try/catch, so Inserting is still set if splitting throws.
            Inserting = Entity?.IsNew ?? false;
        }

        protected override void SetTitle()
        {
            if (Entity?.IsNew ?? false)
            {
                Title = "Novo Cadastro";
                return;
            }

            Title = Entity.Descricao;
        }

        public override async Task<ContaBancariaDTO> Save()
        {
            // Both parts are joined with a hyphen even when the digit is empty, so "1234" with no
            // digit is stored as "1234-".
            Entity.Agencia = Agencia + "-" + DigitoAgencia;
            Entity.Conta = Conta + "-" + DigitoConta;

            return await base.Save();
        }

        public BancoDTO Banco
        {
            get { return Entity.Banco; }
            set
            {
                Entity.Banco = value;
                RaisePropertyChanged(nameof(Banco));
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

        public string Agencia
        {
            get { return agencia; }
            set
            {
                agencia = value;
                RaisePropertyChanged(nameof(Agencia));
            }
        }

        public string DigitoAgencia
        {
            get { return digitoAgencia; }
            set
            {
                digitoAgencia = value;
                RaisePropertyChanged(nameof(DigitoAgencia));
            }
        }

        public string Conta
        {
            get { return conta; }
            set
            {
                conta = value;
                RaisePropertyChanged(nameof(Conta));
            }
        }

        public string DigitoConta
        {
            get { return digitoConta; }
            set
            {
                digitoConta = value;
                RaisePropertyChanged(nameof(DigitoConta));
            }
        }

        public decimal Limite
        {
            get { return Entity.Limite; }
            set
            {
                Entity.Limite = value;
                RaisePropertyChanged(nameof(Limite));
            }
        }

        public decimal Saldo
        {
            get { return Entity.Saldo; }
            set
            {
                Entity.Saldo = value;
                RaisePropertyChanged(nameof(Saldo));
            }
        }
    }
}
