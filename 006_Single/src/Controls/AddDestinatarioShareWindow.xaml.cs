/*
 * Collects recipient strings for a share action: e-mail addresses or phone numbers, depending on
 * TipoDestinatario. Clicking the add button toggles a popup that holds an AutoCompleteTextBox. The
 * first opening runs a people search through the API, and each later change to SearchDestinatario
 * runs it again and replaces Pessoas. Choosing a person adds all of that person's addresses or
 * phones. Pressing Enter on typed text adds that text directly when it is valid for the current
 * type.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Extensions;
using Dominio.Info;
using Single.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Single.Controls
{
    /// <summary>
    /// Interação lógica para AddDestinatarioShareWindow.xaml
    /// </summary>
    public partial class AddDestinatarioShareWindow : UserControl, INotifyPropertyChanged
    {
        private Dominio.Enumerations.TipoDestinatario tipoDestinatario;
        public Dominio.Enumerations.TipoDestinatario TipoDestinatario
        {
            get => tipoDestinatario;
            // Switching the type closes the popup and empties the text box first. Setting
            // DetailsName rebuilds the autocomplete's item template; any other enum value keeps
            // the previous template.
            set
            {
                tipoDestinatario = value;
                Clean();
                if (value == Dominio.Enumerations.TipoDestinatario.Email)
                {
                    autotxtDestinatario.DetailsName = "DetailsEmail";
                }
                else if (value == Dominio.Enumerations.TipoDestinatario.WhatsApp)
                {
                    autotxtDestinatario.DetailsName = "DetailsTelefone";
                }
                RaisePropertyChanged(nameof(TipoDestinatario));
            }
        }

        private string searchDestinatario;
        public string SearchDestinatario
        {
            get => searchDestinatario;
            set
            {
                // A search runs only when the text really changes, but the change notification is
                // raised on every assignment.
                if (value != searchDestinatario)
                {
                    searchDestinatario = value;
                    // SetSearch is async void, so the setter returns before results arrive and
                    // Pessoas is replaced later.
                    SetSearch();
                }
                RaisePropertyChanged(nameof(SearchDestinatario));
            }
        }

        private ObservableCollection<PessoaDTO> pessoas;
        public ObservableCollection<PessoaDTO> Pessoas
        {
            get => pessoas;
            set
            {
                pessoas = value;
                RaisePropertyChanged(nameof(Pessoas));
            }
        }
        
        public AsyncRelayCommand<PessoaDTO> SelectDestinatarioCommand { get; set; }
        public RelayCommand<string> RemoveDestinatarioCommand { get; set; }

        private ObservableCollection<string> destinatarios;
        public ObservableCollection<string> Destinatarios
        {
            get => destinatarios;
            set
            {
                destinatarios = value;
                RaisePropertyChanged(nameof(Destinatarios));
            }
        }

        /// <summary>
        /// Stays true until the first click, so the initial search runs only once and that first
        /// click skips clearing the text box.
        /// </summary>
        private bool _firstOpen = true;

        public AddDestinatarioShareWindow()
        {
            InitializeComponent();

            Destinatarios = new ObservableCollection<string>();

            // The control is its own DataContext, so its XAML binds directly to these properties
            // and commands.
            DataContext = this;

            SelectDestinatarioCommand = new AsyncRelayCommand<PessoaDTO>(SelectDestinatario);
            RemoveDestinatarioCommand = new RelayCommand<string>(RemoveDestinatario);
        }

        private async void AdicionarDestinatario_Click(object sender, RoutedEventArgs e)
        {
            // Before a closed popup is reopened, raising Click on the delete button runs the
            // autocomplete's own handler, which empties the text and makes it editable.
            if (!popText.IsOpen && !_firstOpen)
            {
                autotxtDestinatario.DeleteButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }

            popText.IsOpen = !popText.IsOpen;
            if (popText.IsOpen)
            {
                // Only the first opening searches here; after that, the SearchDestinatario setter
                // keeps the list current.
                if (_firstOpen) await Search();
                autotxtDestinatario.TextBox.Focus();
            }

            _firstOpen = false;
        }

        private async Task Search()
        {
            // Asks for the first page of at most 20 active people that match the typed text.
            var search = new SearchPessoaInfo
            {
                Search = SearchDestinatario,
                SemPadrao = true,
                Page = 1,
                Take = 20,
                Status = Dominio.Enumerations.SearchEntityStatus.Ativo,
            };

            // Email keeps only people with an e-mail, WhatsApp only people with a phone; any other
            // type adds no filter.
            if (TipoDestinatario == Dominio.Enumerations.TipoDestinatario.Email) search.ComEmail = true;
            else if (TipoDestinatario == Dominio.Enumerations.TipoDestinatario.WhatsApp) search.ComTelefone = true;

            var ret = await ApiClient.ApiHandler.PessoasController().Search(search);
            // On failure the error is shown and Pessoas keeps its previous list.
            if (!ret.IsSuccess)
            {
                DialogHelper.MessageBox(ret.Error.Description);

                return;
            }

            var result = ret.Value;
            var pessoasSearched = new ObservableCollection<PessoaDTO>();
            foreach (var pessoaDTO in result.Items ?? [])
            {
                pessoasSearched.Add(pessoaDTO);
            }

            Pessoas = pessoasSearched;
            // Pre-checks the first result, because AutoCompleteTextBox picks the checked item on
            // Enter and its arrow index starts at 0.
            if (Pessoas.Count > 0) Pessoas[0].IsChecked = true;
        }

        private async void SetSearch()
        {
            await Search();
        }

        /// <summary>
        /// Ignores blank text and exact duplicates; the comparison is case-sensitive, so strings
        /// differing only in letter case are both kept.
        /// </summary>
        private void AddDestinatario(string destinatario)
        {
            if (Destinatarios == null) Destinatarios = new ObservableCollection<string>();

            if (string.IsNullOrWhiteSpace(destinatario) || Destinatarios.Contains(destinatario))
                return;

            Destinatarios.Add(destinatario);
        }

        /// <summary>
        /// Adds each non-blank e-mail, or each phone formatted by ToStringSemObs, of the chosen
        /// person, then closes the popup. A null person changes nothing and leaves the popup open.
        /// </summary>
        private Task SelectDestinatario(PessoaDTO pessoa)
        {
            if (pessoa == null) return Task.CompletedTask;

            if (Destinatarios == null) Destinatarios = new ObservableCollection<string>();

            if (TipoDestinatario == Dominio.Enumerations.TipoDestinatario.Email)
            {
                foreach (var email in pessoa.Emails?.Select(x => x.Endereco).ToList() ?? [])
                {
                    if (!string.IsNullOrWhiteSpace(email)) AddDestinatario(email);
                }
            }
            else if (TipoDestinatario == Dominio.Enumerations.TipoDestinatario.WhatsApp)
            {
                foreach (var telefone in pessoa.Telefones?.Select(x => x.ToStringSemObs()).ToList() ?? [])
                {
                    if (!string.IsNullOrWhiteSpace(telefone)) AddDestinatario(telefone);
                }
            }
            
            popText.IsOpen = false;

            return Task.CompletedTask;
        }

        private void RemoveDestinatario(string destinatario)
        {
            if (string.IsNullOrWhiteSpace(destinatario)) return;

            Destinatarios?.Remove(destinatario);
        }

        /// <summary>
        /// Empties the list but keeps the same collection, so bindings stay attached.
        /// </summary>
        public void ClearDestinatarios()
        {
            Destinatarios?.Clear();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void Clean()
        {
            popText.IsOpen = false;
            autotxtDestinatario.Clean();
        }

        /// <summary>
        /// Handled on the AutoCompleteTextBox, where PreviewKeyDown tunnels in before its inner
        /// TextBox sees it. Valid typed text is added and the box cleared, and marking the event
        /// handled stops the autocomplete from also selecting its checked person. Otherwise Enter
        /// passes on to that selection.
        /// </summary>
        private void autotxtDestinatario_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Enter)
            {
                AutoCompleteTextBox text = (AutoCompleteTextBox)sender;
                if (TipoDestinatario == Dominio.Enumerations.TipoDestinatario.Email && text.Text.IsValidEmail() ||
                    TipoDestinatario == Dominio.Enumerations.TipoDestinatario.WhatsApp && text.Text.IsValidPhone())
                {
                    AddDestinatario(text.Text);
                    Clean();
                    e.Handled = true;
                }
            }
        }
    }
}
