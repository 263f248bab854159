/*
 * Edits an e-mail sending configuration by exposing the entity's fields as bindable properties
 * that write straight through to Entity. On load, the stored address is split into a local part
 * and a domain. Choosing a listed domain fills in the matching SMTP server, and Save joins the two
 * parts back into Email before handing off to the base save. New entities get default interval,
 * send count, port and SSL values.
 */
using Dominio.DTO;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Single.ViewModel
{
    public class CadastroConfiguracaoEmailViewModel : CadastroBaseViewModel<ConfiguracaoEmailDTO>
    {
        public CadastroConfiguracaoEmailViewModel(ISessionService session) : base(session)
        {
            // The two lists are index-aligned: the DominioEmail setter maps the domain at position
            // i to the server at the same position. Adding or reordering an entry in one list
            // needs the same change in the other.
            this.ListaDominios = new List<string> { "gmail.com", "hotmail.com", "yahoo.com", "outlook.com" };
            this.ListaServidorSmtp = new List<string> { "smtp.gmail.com", "smtp.live.com", "smtp.mail.yahoo.com", "smtp.office365.com" };
        }

        protected override void SetTitle()
        {
            if (this.Entity?.IsNew ?? false)
                this.Title = "Novo Cadastro";
            else
                this.Title = this.Entity?.Email;
        }

        protected override void SetEntity()
        {
            base.SetEntity();

            // Defaults apply only to a new entity, after base.SetEntity has run; existing records
            // keep their stored port, SSL and interval values.
            if (this.Entity.IsNew)
            {
                this.Intervalo = 1;
                this.EnviosIntervalo = 1;
                this.Porta = 587;
                this.SSL = true;
            }

            if (!String.IsNullOrWhiteSpace(this.Entity?.Email))
            {
                try
                {
                    this.EnderecoEmail = this.Entity.Email.Split('@')[0];
                    this.DominioEmail = this.Entity.Email.Split('@')[1];
                }
                catch (Exception)
                {
                }
            }
        }

        public override async Task<ConfiguracaoEmailDTO> Save()
        {
            // Email is rebuilt from the two edited parts just before saving, so edits to
            // EnderecoEmail or DominioEmail reach the entity only here; if both parts are null the
            // result is "@".
            this.Email = this.EnderecoEmail + "@" + this.DominioEmail;

            return await base.Save();
        }

        private string enderecoEmail;

        public string EnderecoEmail
        {
            get => this.enderecoEmail;
            set
            {
                this.enderecoEmail = value;
                this.RaisePropertyChanged(nameof(this.EnderecoEmail));
            }
        }

        private string dominioEmail;

        public string DominioEmail
        {
            get => this.dominioEmail;
            set
            {
                this.dominioEmail = value;

                // Only the four listed domains pick a server; any other value leaves ServidorSmtp
                // as it was. Because this writes Entity.ServidorSmtp, loading an entity whose
                // domain is listed replaces its stored server with the listed one.
                switch (value)
                {
                    case "gmail.com":
                        this.ServidorSmtp = ListaServidorSmtp[0];
                        break;
                    case "hotmail.com":
                        this.ServidorSmtp = ListaServidorSmtp[1];
                        break;
                    case "yahoo.com":
                        this.ServidorSmtp = ListaServidorSmtp[2];
                        break;
                    case "outlook.com":
                        this.ServidorSmtp = ListaServidorSmtp[3];
                        break;
                }
                this.RaisePropertyChanged(nameof(this.DominioEmail));
            }
        }

        private List<string> listaDominios;
        public List<string> ListaDominios
        {
            get => this.listaDominios;
            set
            {
                this.listaDominios = value;
                this.RaisePropertyChanged(nameof(this.ListaDominios));
            }
        }

        /// <summary>
        /// Email, ServidorSmtp and the properties below read and write Entity with no null check,
        /// so they need Entity set before use.
        /// </summary>
        public string Email
        {
            get => this.Entity.Email;
            set
            {
                this.Entity.Email = value;
                this.RaisePropertyChanged(nameof(this.Email));
            }
        }

        public string ServidorSmtp
        {
            get => this.Entity.ServidorSmtp;
            set
            {
                this.Entity.ServidorSmtp = value;
                this.RaisePropertyChanged(nameof(this.ServidorSmtp));
            }
        }

        private List<string> listaServidorSmtp;
        public List<string> ListaServidorSmtp
        {
            get => this.listaServidorSmtp;
            set
            {
                this.listaServidorSmtp = value;
                this.RaisePropertyChanged(nameof(this.ListaServidorSmtp));
            }
        }

        public string Senha
        {
            get => this.Entity.Senha;
            set
            {
                this.Entity.Senha = value;
                this.RaisePropertyChanged(nameof(this.Senha));
            }
        }

        public int Porta
        {
            get => this.Entity.Porta;
            set
            {
                this.Entity.Porta = value;
                this.RaisePropertyChanged(nameof(this.Porta));
            }
        }

        public bool SSL
        {
            get => this.Entity.SSL;
            set
            {
                this.Entity.SSL = value;
                this.RaisePropertyChanged(nameof(this.SSL));
            }
        }

        public int Intervalo
        {
            get => this.Entity.Intervalo;
            set
            {
                this.Entity.Intervalo = value;
                this.RaisePropertyChanged(nameof(this.Intervalo));
            }
        }

        public int EnviosIntervalo
        {
            get => this.Entity.EnviosIntervalo;
            set
            {
                this.Entity.EnviosIntervalo = value;
                this.RaisePropertyChanged(nameof(this.EnviosIntervalo));
            }
        }

    }
}
