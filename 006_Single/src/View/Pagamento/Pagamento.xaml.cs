/*
 * Payment dialog that sizes itself from the primary screen, binds to a PagamentoViewModel from the
 * service container, and steers focus and closing from input and messages. Through
 * WeakReferenceMessenger, CloseDialogMsg closes it with a true result, and
 * SavePagamentoPdvFocusMsg moves focus to the save button or to the first payment-type tile. Both
 * registrations are dropped on closing. Escape first clears the view model's Modal state and
 * cancels the dialog only when none is set.
 */
using CommunityToolkit.Mvvm.Messaging;
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.Extensions;
using Single.Messages;
using Single.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace Single.View.Pagamento
{
    /// <summary>
    /// Interação lógica para Pagamento.xaml
    /// </summary>
    public partial class Pagamento : Window
    {
        public Pagamento()
        {
            WeakReferenceMessenger.Default.Register<CloseDialogMsg>(this, (r, m) =>
            {
                // Setting DialogResult throws when the window was not shown as a dialog or is
                // already closing; the exception is swallowed and unregistering still runs in
                // finally.
                try
                {
                    DialogResult = true;
                }
                catch (Exception)
                {
                }
                finally
                {
                    WeakReferenceMessenger.Default.UnregisterAll(this);
                }

            });

            WeakReferenceMessenger.Default.Register<SavePagamentoPdvFocusMsg>(this, (r, m) =>
            {
                // An APagar of 0 means nothing remains to be paid, so focus goes to save; any
                // other value, negative included, focuses the first tile.
                if ((DataContext as PagamentoViewModel).APagar == 0)
                    FocusSave();
                else
                    FocusTile();
            });

            InitializeComponent();

            ContentRendered += Pagamento_ContentRendered;
            Closing += Pagamento_Closing;

            var h = System.Windows.SystemParameters.PrimaryScreenHeight;
            var w = System.Windows.SystemParameters.PrimaryScreenWidth;

            // On 1920x1080 this yields 1008 wide and 648 tall.
            var height = h * 0.6;
            var width = w * 0.525;

            Height = height;
            Width = width;
            DataContext = App.Current.Services?.GetService<PagamentoViewModel>();
        }

        private void Pagamento_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            // Unregistering here stops the messenger from delivering to a closed window.
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }

        private void Pagamento_ContentRendered(object? sender, EventArgs e)
        {
            FocusTile();
        }

        private void FocusSave()
        {
            btnSalvar.Focus();
            Keyboard.Focus(btnSalvar);
        }

        private void FocusTile()
        {
            // Runs from ContentRendered, after item containers exist; the first payment type's
            // Tile gets both keyboard and logical focus.
            Tile tile = ItemsControlTiposPagamento.ItemContainerGenerator.ContainerFromIndex(0).FindVisualChild<Tile>();
            Keyboard.Focus(tile);
            FocusManager.SetFocusedElement(ItemsControlTiposPagamento, tile);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                if ((DataContext as PagamentoViewModel).Modal)
                {
                    (DataContext as PagamentoViewModel).Modal = false;
                    return;
                }
                DialogResult = false;
            }
        }



        private void CloseAddItemPagamento_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as PagamentoViewModel).AddingItemPagamento = false;
        }



        private void Pagamento_VisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true when the element becomes visible; focus is posted at Input priority
            // so it runs after pending higher-priority layout work.
            if ((bool)e.NewValue)
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(() =>
                {
                    txtValor.Focus();
                    Keyboard.Focus(txtValor);
                }));
            }
        }

        private void FormaPagamento_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                (DataContext as PagamentoViewModel).ConfirmAddItemPagamento();
                e.Handled = true;
            }
        }

        private void TxtValor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                (DataContext as PagamentoViewModel).ConfirmAddItemPagamento();
                e.Handled = true;
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // A false CanSave or a null view model leaves the dialog open.
            if ((DataContext as PagamentoViewModel)?.CanSave() == true)
                DialogResult = true;
        }
    }
}
