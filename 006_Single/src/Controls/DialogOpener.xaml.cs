/*
 * A lookup field that shows a bound object and lets the user clear it, open its record dialog, or
 * pick another through a search. The Type property chooses the generic argument: reflection
 * invokes DialogHelper's CadastroDialog or Search method built for that type. Any non-null result
 * replaces Binding, so a null result keeps the current value. If Binding holds a PessoaDTO while
 * Type is a more specific DTO, the matching record is fetched through ApiHandler before the dialog
 * opens. During a search, the enclosing CadastroDialog, if there is one, shows its modal overlay.
 */
using ApiClient;
using Dominio;
using Dominio.DTO;
using Dominio.Info;
using NFe.Servicos;
using Single.Extensions;
using Single.Services;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for DialogOpener.xaml
    /// </summary>
    public partial class DialogOpener : UserControl
    {
        /// <summary>
        /// Type becomes the generic type argument for the helper methods; while it is null, opening
        /// and searching do nothing.
        /// </summary>
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register("Type", typeof(Type), typeof(DialogOpener), new PropertyMetadata());
        public static readonly DependencyProperty BindingProperty = DependencyProperty.Register("Binding", typeof(object), typeof(DialogOpener), new PropertyMetadata());
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(DialogOpener), new PropertyMetadata());
        public static readonly DependencyProperty SearchInfoProperty = DependencyProperty.Register("SearchInfo", typeof(ISearchInfo), typeof(DialogOpener), new PropertyMetadata());

        /// <summary>
        /// Set only by the session constructor; the parameterless constructor leaves it null, and
        /// it is passed to Search either way.
        /// </summary>
        private ISessionService _sessionService;

        private bool onlySelect;
        private bool onlyLink;
        public DialogOpener()
        {
            InitializeComponent();
        }

        public DialogOpener(ISessionService session) : this()
        {
            _sessionService = session;
        }

        /// <summary>
        /// Setting true hides the open button, moves the dialog button to column 4 and widens the
        /// text area to 3 columns; setting false only stores the flag and leaves the layout as it
        /// is.
        /// </summary>
        public bool OnlySelect
        {
            get { return onlySelect; }
            set
            {
                onlySelect = value;
                if (value == true)
                {
                    openButton.Visibility = Visibility.Collapsed;
                    Grid.SetColumn(dialogButton, 4);
                    Grid.SetColumnSpan(gridText, 3);
                }
            }
        }

        /// <summary>
        /// Setting true hides the search button and shows the open button; setting false only
        /// stores the flag.
        /// </summary>
        public bool OnlyLink
        {
            get { return onlyLink; }
            set
            {
                onlyLink = value;
                if (value == true)
                {
                    dialogButton.Visibility = Visibility.Collapsed;
                    openButton.Visibility = Visibility.Visible;
                    Grid.SetColumnSpan(gridText, 3);
                }
            }
        }

        public Type Type
        {
            get { return (Type)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public object Binding
        {
            get { return GetValue(BindingProperty); }
            set { SetValue(BindingProperty, value); }
        }

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public ISearchInfo SearchInfo
        {
            get { return (ISearchInfo)GetValue(SearchInfoProperty); }
            set { SetValue(SearchInfoProperty, value); }
        }

        /// <summary>
        /// Delete and Backspace clear the whole selection rather than editing text, and Enter opens
        /// the record dialog.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                Binding = null;
            }
            else if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                OpenDialog();
            }
        }

        /// <summary>
        /// Looks up the public static CadastroDialog method on DialogHelper by name, closes it over
        /// Type, and invokes it with the current object as its only argument.
        /// </summary>
        private async void OpenDialog()
        {
            if (Type == null) { return; }

            var method = typeof(Helper.DialogHelper).GetMethod("CadastroDialog").MakeGenericMethod(Type);

            // This is an exact type match, so a subclass of PessoaDTO goes to the else branch. A
            // null Binding also goes there and is passed to the dialog as null.
            if(Binding?.GetType() == typeof(PessoaDTO) && Type != typeof(PessoaDTO))
            {
                // Example: with a PessoaDTO in Binding and Type set to ClienteDTO, the ClienteDTO
                // for that person's Id is loaded, and the dialog opens on it instead of the
                // PessoaDTO.
                var pessoa = await GetPessoaByType(Binding, Type);

                var obj = method.Invoke(null, new object[] { pessoa });

                if (obj != null)
                {
                    Binding = obj;
                }
            }
            else
            {
                var obj = method.Invoke(null, new object[] { Binding });

                if (obj != null)
                {
                    Binding = obj;
                }
            }
        }

        /// <summary>
        /// Each supported DTO type maps to its own API controller queried by the person's Id,
        /// returning the result's Value. Any other type gets the PessoaDTO back unchanged. The
        /// caller has already checked that the argument is a PessoaDTO.
        /// </summary>
        private async Task<object> GetPessoaByType(object pessoa, Type type)
        {
            if (type == typeof(ClienteDTO))
            {
                return (await ApiHandler.ClientesController().GetByPessoa<ClienteDTO>((pessoa as PessoaDTO).Id)).Value;
            }
            else if (type == typeof(FornecedorDTO))
            {
                return (await ApiHandler.FornecedoresController().GetByPessoa<FornecedorDTO>((pessoa as PessoaDTO).Id)).Value;
            }
            else if (type == typeof(SocioDTO))
            {
                return (await ApiHandler.SociosController().GetByPessoa<SocioDTO>((pessoa as PessoaDTO).Id)).Value;
            }
            else if (type == typeof(FuncionarioDTO))
            {
                return (await ApiHandler.FuncionariosController().GetByPessoa<FuncionarioDTO>((pessoa as PessoaDTO).Id)).Value;
            }
            else if(type == typeof(EmpresaDTO))
            {
                return (await ApiHandler.EmpresasController().GetByPessoa<EmpresaDTO>((pessoa as PessoaDTO).Id)).Value;
            }
            else if (type == typeof(AdministradoraDTO))
            {
                return (await ApiHandler.AdministradoraController().GetByPessoa<AdministradoraDTO>((pessoa as PessoaDTO).Id)).Value;
            }
            else
            {
                return pessoa;
            }
        }

        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            OpenDialog();
        }

        /// <summary>
        /// Search path: the reflection call works the same way as OpenDialog, but uses the Search
        /// method with the session and SearchInfo, and runs synchronously.
        /// </summary>
        private void DialogButton_Click(object sender, RoutedEventArgs e)
        {
            if (Type == null) { return; }

            // Walks up from Parent to the enclosing CadastroDialog; the null-conditional calls
            // cover hosts that are not one.
            var parentDialog = this.Parent.FindParent<CadastroDialog>();

            parentDialog?.SetModal(true);

            var method = typeof(Helper.DialogHelper).GetMethod("Search").MakeGenericMethod(Type);

            // Passes the session and SearchInfo as they are; either may be null, and a null result
            // leaves Binding unchanged.
            var obj = method.Invoke(null, new object[] { _sessionService, SearchInfo});

            if (obj != null)
            {
                Binding = obj;
            }

            parentDialog?.SetModal(false);
        }

        private void deleteBtn_Click(object sender, RoutedEventArgs e)
        {
            Binding = null;
        }
    }
}
