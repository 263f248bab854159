/*
 * Contract search that also lets permitted users replace a cost CSV on the server. The user picks
 * a file through a dialog into ArquivoQuality, and the upload command reads that file and sends it
 * under a fixed name. CanUploadCustoQuality controls access to the upload option and is announced
 * again on load.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System.IO;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Servicos, Dominio.Enumerations.SubModules.Contrato)]
    public class BuscaContratoViewModel : BuscaBaseViewModel<ContratoDTO>
    {
        public BuscaContratoViewModel(ISessionService session) : base(session)
        {
            SelectArquivoQualityCommand = new RelayCommand(SelectArquivoQuality);
            UploadArquivoQualityCommand = new RelayCommand(UploadArquivoQuality);
        }

        protected override void Loaded()
        {
            base.Loaded();
            // Makes bindings read the getter again, now with the session state at load time.
            RaisePropertyChanged("CanUploadCustoQuality");
        }

        public RelayCommand SelectArquivoQualityCommand { get; set; }
        public RelayCommand UploadArquivoQualityCommand { get; set; }

        private string arquivoQuality;
        public string ArquivoQuality
        {
            get => arquivoQuality;
            set
            {
                arquivoQuality = value;
                RaisePropertyChanged("ArquivoQuality");
            }
        }

        private void SelectArquivoQuality()
        {
            ArquivoQuality = DialogHelper.File(DialogHelper.FilterFile.Csv);
        }

        /// <summary>
        /// Does nothing when no path is chosen or the file no longer exists. The whole file is read
        /// into memory and always uploaded as custoQuality.csv, whatever its local name. A
        /// non-empty returned value counts as success, shows a message and clears the selection;
        /// otherwise the path stays.
        /// </summary>
        private async void UploadArquivoQuality()
        {
            if (string.IsNullOrWhiteSpace(ArquivoQuality) || !File.Exists(ArquivoQuality))
                return;
            var result = await ApiHandler.FilesController().UploadFile(new Dominio.ModelFile.File
            {
                Name = "custoQuality.csv",
                Type = FileType.Csv,
                Stream = File.ReadAllBytes(ArquivoQuality)
            });
            if (!string.IsNullOrWhiteSpace(result.Value))
            {
                Notification("Arquivo substituído com sucesso", NotificationMsg.NotificationType.None);
                ArquivoQuality = null;
            }
        }

        public bool CanUploadCustoQuality
        {
            // Requires the IsVelvirex session check and a superuser or administrative role.
            get => Session.IsVelvirex() && Roles.IsSuperUserOrAdministrativo(Session.Usuario.Role);
            // Ignores the assigned value and only raises the change, so bindings read the getter
            // again.
            set
            {
                RaisePropertyChanged("CanUploadCustoQuality");
            }
        }
    }
}
