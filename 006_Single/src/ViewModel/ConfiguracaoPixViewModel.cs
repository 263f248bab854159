/*
 * Edits the company's Pix configuration. Loaded fetches the stored record through the Pix
 * controller, or starts a blank one with an empty ApiPix object, and the bound properties read and
 * write straight through Entity. Validate requires a key and a bank account, and Save also puts
 * the saved result into the session.
 */
using ApiClient;
using ApiClient.Controllers;
using ControlzEx.Standard;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System;
using System.Threading.Tasks;
using System.Windows;


namespace Single.ViewModel
{
    [Module(Modules.Configuracoes, SubModules.Pix)]
    public class ConfiguracaoPixViewModel : CadastroBaseViewModel<ConfiguracaoPixDTO>
    {
        public ConfiguracaoPixViewModel(ISessionService session) :
            base(session)
        {
        }

        #region Methods

        public override void Reload()
        {
            Loaded();
        }
        protected override async void Loaded()
        {
            // The configuration is looked up by company through the Pix-specific controller rather
            // than by id, so the screen opens on the record already stored, if any.
            var configResult = await (_controller as ConfiguracaoPixController).GetByEmpresa();

            // A failed result goes through ProccessResult(this) and leaves Entity untouched. A
            // successful result with no value also falls through to the blank record below.
            if (configResult.ProccessResult(this) && configResult.Value != null)
                Entity = configResult.Value;

            // ApiPix is created together with the entity because the ProvedorPix and ApiKey
            // setters write into Entity.ApiPix without a null check.
            if (Entity == null)
                Entity = new ConfiguracaoPixDTO { ApiPix = new ApiPixDTO() };

            // Inserting mirrors Entity.IsNew, so a blank record starts in insert mode.
            Inserting = Entity.IsNew;
        }

        /// <summary>
        /// Checks stop at the first missing field and show a single error notification for it. A
        /// key made only of whitespace counts as missing.
        /// </summary>
        protected override bool Validate()
        {
            if (string.IsNullOrWhiteSpace(Chave))
            {
                Notification("Informe a chave", NotificationMsg.NotificationType.Error);
                return false;
            }

            if (ContaBancaria == null)
            {
                Notification("Informe a conta bancária", NotificationMsg.NotificationType.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The value returned by base.Save is handed to SessionHelper.SetConfiguracaoPix, so code
        /// that reads the session afterwards sees the saved configuration.
        /// </summary>
        public override async Task<ConfiguracaoPixDTO> Save()
        {
            var result = await base.Save();
            SessionHelper.SetConfiguracaoPix(result);

            return result;
        }

        #endregion


        public string Chave
        {
            get => Entity.Chave;

            set
            {
                Entity.Chave = value;
                RaisePropertyChanged();
            }
        }
        public ContaBancariaDTO ContaBancaria
        {
            get => Entity?.ContaBancaria;

            set
            {
                Entity.ContaBancaria = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Estatico and Dinamico work as a radio pair. Setting either one to true switches TipoPix,
        /// while setting it to false changes nothing but still raises the notification.
        /// </summary>
        public bool Estatico
        {
            get => Entity?.TipoPix == TipoPix.ESTATICO;

            set
            {
                if (value)
                    Entity.TipoPix = TipoPix.ESTATICO;

                RaisePropertyChanged();
            }
        }

        public bool Dinamico
        {
            get => Entity?.TipoPix == TipoPix.DINAMICO;

            set
            {
                if (value)
                    Entity.TipoPix = TipoPix.DINAMICO;

                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// The provider is shown as the enum's description text, and the setter converts the chosen
        /// text back with GetEnumFromDescription&lt;ProvedorPix&gt;.
        /// </summary>
        public string ProvedorPix
        {
            get => Entity?.ApiPix?.ProvedorPix.GetDescriptionFromEnum();

            set
            {
                Entity.ApiPix.ProvedorPix = value.GetEnumFromDescription<ProvedorPix>();
                RaisePropertyChanged();
            }
        }

        public string ApiKey
        {
            get => Entity?.ApiPix?.ApiKey;

            set
            {
                Entity.ApiPix.ApiKey = value;
                RaisePropertyChanged();
            }
        }
    }
}
