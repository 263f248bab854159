/*
 * Hosts a Page in a frame sized to the primary screen and closes it when a message asks. Before
 * InitializeComponent, the constructor registers for CloseDialogMsg and SetModalMsg on the shared
 * WeakReferenceMessenger. A close message with no Type, or with the hosted page's type, sets
 * DialogResult to true. Escape and the close button set it to false. SetModal shows or hides an
 * overlay grid, which DialogOpener also calls directly around a nested search.
 */
using Dominio.Info;
using Single.Messages;
using Single.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NFe.Servicos;
using System.Windows.Controls.Primitives;
using CommunityToolkit.Mvvm.Messaging;

namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for CadastroDialog.xaml
    /// </summary>
    public partial class CadastroDialog : Window
    {
        public CadastroDialog(Page page)
        {
            // The handler captures page, so each dialog reacts only to close messages aimed at its
            // own page type or sent with a null Type.
            WeakReferenceMessenger.Default.Register<CloseDialogMsg>(this, (r, m) =>
            {
                try
                {
                    if (m.Type is null || m.Type == page.GetType())
                    {
                        DialogResult = true;
                        // Unregistering in both branches stops this window from receiving further
                        // messages once it has handled one, including when setting DialogResult
                        // throws.
                        WeakReferenceMessenger.Default.UnregisterAll(this);
                    }
                }
                catch (Exception)
                {
                    WeakReferenceMessenger.Default.UnregisterAll(this);
                }
            });

            WeakReferenceMessenger.Default.Register<SetModalMsg>(this, (r, m) =>
            {
                SetModal(m.Modal);
            });

            InitializeComponent();
            var height = SystemParameters.PrimaryScreenHeight;
            var width = SystemParameters.PrimaryScreenWidth;

            // Example: on a 1920 by 1080 screen this gives 967.68 high by 1818.24 wide.
            Height = height * 0.896;
            Width = width * 0.947;

            DataContext = this;
            // Falls back to "Single" when the page has no title or only whitespace.
            Title = string.IsNullOrWhiteSpace(page.Title) ? "Single" : page.Title;

            frame.Navigate(page);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                DialogResult = false;
            }
        }

        /// <summary>
        /// Toggles the overlay grid, collapsing it rather than hiding it when modal is false.
        /// </summary>
        public void SetModal(bool modal)
        {
            modalGrid.Visibility = modal ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
