/*
 * Code-behind for the point-of-sale page. It resolves the page and table view models from the
 * app's service container and runs a clock that ticks once a second. It also drives the product
 * search box. Keys typed in the box either start a search or move a single checked row through the
 * popup list, tracked by _index and applied by CheckItem. Opening and closing the popup swaps the
 * text binding between a 500 ms delayed update and an immediate one.
 */
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Microsoft.Extensions.DependencyInjection;
using Single.Extensions;
using Single.Messages;
using Single.Model;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Single.View.PDV
{
    /// <summary>
    /// Lógica interna para MainPDV.xaml
    /// </summary>
    public partial class MainPDV : Page
    {
        /// <summary>
        /// Overwritten by every constructor call, so it refers to the most recently created page.
        /// </summary>
        public static MainPDV THIS;
        /// <summary>
        /// Row highlighted in the popup list. It is reset to 0 when the popup opens or closes on
        /// lost focus, and the key handler keeps it between 0 and Items.Count - 1.
        /// </summary>
        private int _index;
        public MainPDV()
        {
            THIS = this;
            InitializeComponent();

            // The key handler casts DataContext to MainPdvViewModel, so it depends on this
            // resolution succeeding.
            DataContext = App.Current.Services?.GetService<MainPdvViewModel>();
            Mesa.DataContext = App.Current.Services?.GetService<MesasViewModel>();

            // DispatcherTimer raises Tick on the UI thread, so Timer_Tick can write to txtTime
            // directly.
            DispatcherTimer timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1),
            };
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private void Timer_Tick(object? sender, EventArgs e)
        {
            txtTime.Text = DateTime.Now.ToString("HH:mm:ss");
        }
        public void FullScreen(bool fullScreen)
        {
            Header.Visibility = fullScreen ? Visibility.Visible : Visibility.Collapsed;

            // In full-screen mode the header is shown and the grid is pulled up 45 units.
            pdvSelectionGrid.Margin = fullScreen ? new Thickness(0, -45, 0, 0) : new Thickness(0, 0, 0, 0);
            ProdutoFocus();
        }
        public void ProdutoFocus()
        {
            // Deferred to Input priority so focus is applied after pending dispatcher work. Focus
            // and Keyboard.Focus set logical and keyboard focus respectively.
            Dispatcher.BeginInvoke(DispatcherPriority.Input, () =>
            {
                txtSearchProduto.Focus();
                Keyboard.Focus(txtSearchProduto);
            });
        }
        public void OpenProdutoPopUp()
        {
            popUp.IsOpen = true;
            _index = 0;

            // Deferred so the list's item containers are generated before CheckItem asks for the
            // container at index 0.
            Dispatcher.BeginInvoke(DispatcherPriority.Input, () =>
            {
                CheckItem(_index);
            });
        }

        /// <summary>
        /// Moves the single checked flag to the item at index and scrolls it into view. Nothing
        /// changes when the container has no Button. The items' ItemsSource must hold EntityDTO
        /// elements for the Cast to succeed.
        /// </summary>
        void CheckItem(int index)
        {
            var container = items.ItemContainerGenerator.ContainerFromIndex(index);
            var toggle = container.FindVisualChild<Button>();
            if (toggle != null)
            {
                // Only the first checked item is cleared, which keeps at most one checked as long
                // as flags are set only here.
                var ischeck = items.ItemsSource.Cast<EntityDTO>().Where(x => x.IsChecked).FirstOrDefault();
                if (ischeck != null)
                    ischeck.IsChecked = false;

                if (toggle.DataContext is EntityDTO t)
                    t.IsChecked = true;

                toggle.BringIntoView();
            }
        }

        private void txtSearchProduto_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                if (!popUp.IsOpen)
                    ((MainPdvViewModel)DataContext).SearchProdutos(null);
                else
                {
                    // Stops at the last row: with 3 items, _index goes 0→1→2 and stays at 2.
                    if (items.Items.Count > 0 && _index < items.Items.Count - 1)
                    {
                        _index++;
                        CheckItem(_index);
                    }
                }

                e.Handled = true;
                return;
            }

            // Up is swallowed whenever the list has items, even at row 0 where nothing moves.
            if (e.Key == Key.Up && items.Items.Count > 0)
            {
                if (_index > 0)
                {
                    _index--;
                    CheckItem(_index);
                }

                e.Handled = true;
                return;
            }

            if (e.Key == Key.Enter)
            {
                // With the popup closed, SelectProduto gets no argument. With it open, it gets the
                // first checked item read as ItemVenda, or null if none is checked.
                if (!popUp.IsOpen)
                    ((MainPdvViewModel)DataContext).SelectProduto();
                else
                    ((MainPdvViewModel)DataContext).SelectProduto(produto: items.ItemsSource?.Cast<ItemVenda>()?.Where(x => x.IsChecked)?.FirstOrDefault());

                e.Handled = true;
                return;
            }

            if (e.Key == Key.Escape)
            {
                // Escape is marked handled only when it closes the popup, so otherwise it keeps
                // routing.
                if (popUp.IsOpen)
                {
                    popUp.IsOpen = false;
                    e.Handled = true;
                }
            }
        }

        private void popUp_Closed(object sender, EventArgs e)
        {
            // A binding in use cannot be changed, so it is cleared and rebuilt. The new binding
            // keeps the original path and uses no delay, so typed text reaches the view model at
            // once.
            var originalBinding = BindingOperations.GetBinding(txtSearchProduto, TextBox.TextProperty);
            BindingOperations.ClearBinding(txtSearchProduto, TextBox.TextProperty);
            var newBinding = new Binding(nameof(MainPdvViewModel.TextSearchProduto))
            {
                Path = originalBinding.Path,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Delay = 0,
            };
            BindingOperations.SetBinding(txtSearchProduto, TextBox.TextProperty, newBinding);
            // Places the caret at the end of the text after rebinding.
            txtSearchProduto.CaretIndex = txtSearchProduto.Text.Length;
        }

        private async void txtSearchProduto_LostFocus(object sender, RoutedEventArgs e)
        {
            // Waits for focus to settle. If it moved into the list, for example by clicking a row,
            // the popup stays open.
            await Task.Delay(100);

            if (items.IsKeyboardFocusWithin) return;

            popUp.IsOpen = false;
            _index = 0;
        }

        private void popUp_Opened(object sender, EventArgs e)
        {
            var originalBinding = BindingOperations.GetBinding(txtSearchProduto, TextBox.TextProperty);
            BindingOperations.ClearBinding(txtSearchProduto, TextBox.TextProperty);
            // While the popup is open, the source updates only after typing pauses for 500 ms.
            var newBinding = new Binding(nameof(MainPdvViewModel.TextSearchProduto))
            {
                Path = originalBinding.Path,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Delay = 500,
            };
            BindingOperations.SetBinding(txtSearchProduto, TextBox.TextProperty, newBinding);
            txtSearchProduto.CaretIndex = txtSearchProduto.Text.Length;
        }

        private void PdvSelection_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Focuses the existing-PDV combo box if it is shown, otherwise the new-PDV
                // description box.
                if (cbAvailablePdvs.IsVisible)
                    Dispatcher.BeginInvoke(DispatcherPriority.Input, () =>
                    {
                        cbAvailablePdvs.Focus();
                    });
                else
                    Dispatcher.BeginInvoke(DispatcherPriority.Input, () =>
                    {
                        txtDescricaoNewPdv.Focus();
                    });
            }
        }
    }
}
