/*
 * View model for editing the company tied to the current session, built on the shared
 * person-registration base. It loads that company from the API, shows its fields (including
 * address, phones and emails from the base), and saves them back. After a save it pushes the
 * result into the session. Each image (box and banner) is changed in two steps: a Select command
 * stores a chosen file path and raises a selecting flag, and a Conclude command uploads or
 * discards it. After a successful upload it saves the session's company through the API.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.ModelFile;
using Single.Extensions;
using Single.Helper;
using Single.Services;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Single.ViewModel
{
    [Module(Modules.Configuracoes, SubModules.Empresas)]
    public class EmpresaViewModel : CadastroPessoaViewModel<EmpresaDTO>
    {
        /// <summary>
        /// Binds each command to its private handler; the Conclude commands take the user's
        /// accept/cancel answer as a bool.
        /// </summary>
        public EmpresaViewModel(ISessionService session) : base(session)
        {
            SelectImagemBoxCommand = new RelayCommand(SelectImagemBox);
            SelectImagemBannerCommand = new RelayCommand(SelectImagemBanner);
            ConcludeSelectImagemBoxCommand = new RelayCommand<bool>(ConcludeSelectImagemBox);
            ConcludeSelectImagemBannerCommand = new RelayCommand<bool>(ConcludeSelectImagemBanner);
        }

        /// <summary>
        /// Fetches the session's company by its Id and replaces Entity only when ProccessResult
        /// accepts the response; with no company in session nothing is loaded.
        /// </summary>
        protected override async void Loaded()
        {
            if (Session.Empresa == null)
            {
                return;
            }

            var result = await ApiHandler.EmpresasController().Get(Session.Empresa.Id);
            if (this.ProccessResult(result))
            {
                Entity = result.Value;
            }
        }

        /// <summary>
        /// Reloading is just a fresh fetch from the API, discarding unsaved edits in Entity.
        /// </summary>
        public override void Reload()
        {
            Loaded();
        }

        /// <summary>
        /// Returns null when validation fails, when the session has no company, when Entity is null
        /// or when the API result is rejected. Returns the saved entity on success, or the current
        /// unsaved Entity after an exception.
        /// </summary>
        public override async Task<EmpresaDTO> Save()
        {
            if (!Validate() || Session.Empresa == null)
            {
                return null;
            }

            // Lock is released in the finally block, so every return path inside the try,
            // including the early null return, unlocks the view.
            Lock(true);

            try
            {
                if (Entity == null)
                {
                    return null;
                }

                if (Inserting)
                {
                    Entity.DataCadastro = DateTime.Now;
                }

                // Copies the base class's bound fields into the DTO before sending. The address
                // object is created on first save so its fields can be assigned.
                Entity.Telefones = Telefones?.ToList();
                Entity.Emails = Emails?.ToList();
                Entity.Endereco ??= new();
                Entity.Endereco.CEP = Cep;
                Entity.Endereco.Bairro = Bairro;
                Entity.Endereco.Logradouro = Logradouro;
                Entity.Endereco.UF = Uf;
                Entity.Endereco.Cidade = Cidade;
                Entity.Endereco.Complemento = Complemento;
                Entity.Endereco.Numero = Numero;
                Entity.DocIdentificacao = DocIdentificacao;


                // The second argument tells the controller whether this is an update (true) or an
                // insert (false).
                var result = await _controller.Save(Entity, !Inserting);
                if (!this.ProccessResult(result))
                {
                    return null;
                }
                Entity = result.Value;
                Inserting = false;

                Notification("Salvo com sucesso!");
                // Keeps the session's company in step with what the server returned.
                await SessionHelper.SetEmpresa(Entity);
                return Entity;
            }
            catch (Exception ex)
            {
                Notification("Erro ao salvar", Messages.NotificationMsg.NotificationType.Error, ex.ToString());
                return Entity;
            }
            finally
            {
                Lock(false);
            }
        }

        public string MargemLucroPadrao
        {
            // With Entity holding 12.5 this yields "12.5%"; with no Entity it yields just "%".
            get => Entity?.MargemLucroPadrao + "%";
            set
            {
                // Strips "%" and parses with the current culture: "15%" stores 15, while text that
                // fails to parse stores 0.
                decimal.TryParse(value.Replace("%", string.Empty), out var result);
                Entity.MargemLucroPadrao = result;
                RaisePropertyChanged();
            }
        }

        /// String - Informção tributária
        public string InscricaoMunicipal
        {
            get => Entity?.InscricaoMunicipal;
            set
            {
                Entity.InscricaoMunicipal = value;
                RaisePropertyChanged();
            }
        }

        public string ImagemBox
        {
            get => Entity?.ImagemBox;
            set
            {
                Entity.ImagemBox = value;
                // Writes to both Entity and the session's company so the later session save
                // carries the new path; both must be non-null here.
                Session.Empresa.ImagemBox = value;
                RaisePropertyChanged();
            }
        }

        private bool selectingImagemBox = false;
        public bool SelectingImagemBox
        {
            get => selectingImagemBox;
            set
            {
                selectingImagemBox = value;
                RaisePropertyChanged();
            }
        }

        private string tempImagemBox;
        public string TempImagemBox
        {
            get => tempImagemBox;
            set
            {
                tempImagemBox = value;
                RaisePropertyChanged();
            }
        }

        public RelayCommand SelectImagemBoxCommand { get; set; }

        public RelayCommand SelectImagemBannerCommand { get; set; }

        public RelayCommand<bool> ConcludeSelectImagemBoxCommand { get; set; }

        public RelayCommand<bool> ConcludeSelectImagemBannerCommand { get; set; }

        /// <summary>
        /// An empty or cancelled dialog leaves the selection state untouched.
        /// </summary>
        private void SelectImagemBox()
        {
            var file = DialogHelper.File(DialogHelper.FilterFile.IMG);

            if (string.IsNullOrWhiteSpace(file))
            {
                return;
            }

            SelectingImagemBox = true;
            TempImagemBox = file;
        }

        private void SelectImagemBanner()
        {
            var file = DialogHelper.File(DialogHelper.FilterFile.IMG);

            if (string.IsNullOrWhiteSpace(file))
            {
                return;
            }

            SelectingImagemBanner = true;
            TempImagemBanner = file;
        }

        private async void ConcludeSelectImagemBox(bool accept)
        {
            if (System.IO.File.Exists(TempImagemBox) && accept)
            {
                var Extension = Path.GetExtension(TempImagemBox);

                var amazonHelper = new AmazonHelper();
                var result = await amazonHelper.UploadFile($"{Session.Empresa?.DocIdentificacao.RemoveSpecialChars()}/{Session.Empresa?.Id}-box{Extension}", FileType.Imagem, System.IO.File.ReadAllBytes(TempImagemBox));
                if (this.ProccessResult(result) && result.Value != null)
                {
                    ImagemBox = result.Value;

                    await ApiHandler.EmpresasController().Save(Session.Empresa);
                }
                // Raised even when the upload failed, so the view rereads the current value.
                RaisePropertyChanged("ImagemBox");
            }
            SelectingImagemBox = false;
            TempImagemBox = null;
        }

        /// <summary>
        /// Same flow as the box image, but uploads through the API's files controller with a
        /// "-banner" key. The returned path is used whenever it is non-null.
        /// </summary>
        private async void ConcludeSelectImagemBanner(bool accept)
        {
            if (System.IO.File.Exists(TempImagemBanner) && accept)
            {
                var Extension = Path.GetExtension(TempImagemBanner);

                var file = new Dominio.ModelFile.File()
                {
                    Name = $"{Session.Empresa?.DocIdentificacao.RemoveSpecialChars()}/{Session.Empresa?.Id}-banner{Extension}",
                    Type = FileType.Imagem,
                    Stream = System.IO.File.ReadAllBytes(TempImagemBanner)
                };

                var path = await ApiHandler.FilesController().UploadFile(file);
                if (path.Value != null)
                {
                    ImagemBanner = path.Value;

                    await ApiHandler.EmpresasController().Save(Session.Empresa);
                }
                RaisePropertyChanged("ImagemBanner");
            }
            SelectingImagemBanner = false;
            TempImagemBanner = null;
        }

        public string ImagemBanner
        {
            get => Entity?.ImagemBanner;
            set
            {
                Entity.ImagemBanner = value;
                // Like ImagemBox, mirrors the value into the session's company, which is what
                // ConcludeSelectImagemBanner then saves.
                Session.Empresa.ImagemBanner = value;
                RaisePropertyChanged();
            }
        }

        private bool selectingImagemBanner = false;
        public bool SelectingImagemBanner
        {
            get => selectingImagemBanner;
            set
            {
                selectingImagemBanner = value;
                RaisePropertyChanged();
            }
        }

        private string tempImagemBanner;
        public string TempImagemBanner
        {
            get => tempImagemBanner;
            set
            {
                tempImagemBanner = value;
                RaisePropertyChanged();
            }
        }
    }

}
