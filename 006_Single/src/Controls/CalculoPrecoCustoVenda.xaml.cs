/*
 * Lists computed cost and sale prices for stock items in a window sized to 60% of the primary
 * screen. The user can toggle individual rows to be skipped. On confirm, each real, non-skipped
 * row copies its prices onto its item and saves the item through the API, one at a time. The
 * window then closes.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Extensions;
using Microsoft.Xaml.Behaviors.Core;
using Single.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Single.Controls
{
    public partial class CalculoPrecoCustoVenda : Window, INotifyPropertyChanged
    {
        public CalculoPrecoCustoVenda(List<CalculoPrecoCustoVendaDTO> calculos)
        {
            InitializeComponent();
            var height = SystemParameters.PrimaryScreenHeight;
            var width = SystemParameters.PrimaryScreenWidth;
            this.Height = height * 0.6;
            this.Width = width * 0.6;
            this.DataContext = this;
            IgnorarCommand = new(Ignorar);
            // FillItems(11) comes from Single.Extensions. Any rows it adds are expected to carry
            // Filler, which Ok_Click excludes from saving.
            Calculos = new(calculos);
            Calculos.FillItems(11);
        }

        public RelayCommand<CalculoPrecoCustoVendaDTO> IgnorarCommand { get; set; }
        /// <summary>
        /// Flips Ignorar each time, so a second click on the same row includes it again. A null
        /// row, which the command may pass, is ignored.
        /// </summary>
        private void Ignorar(CalculoPrecoCustoVendaDTO calculo)
        {
            if (calculo is null)
                return;
            calculo.Ignorar = !calculo.Ignorar;
        }

        private ObservableCollection<CalculoPrecoCustoVendaDTO> calculos;
        public ObservableCollection<CalculoPrecoCustoVendaDTO> Calculos
        {
            get { return calculos; }
            set { calculos = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Set while Ok_Click is awaiting saves, so a repeated click during that time returns at
        /// once instead of saving items twice.
        /// </summary>
        private bool isActive = false;

        private async void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (isActive) return;
            isActive = true;
            try
            {
                // Only rows that are neither filler nor marked Ignorar are saved. A null Calculos
                // yields an empty loop.
                var result = Calculos
                    ?.Where(x => !x.Filler && !x.Ignorar)
                    ?.ToList();
                foreach (var calculoPrecoCusto in result ?? new())
                {
                    if (calculoPrecoCusto.ItemEstoque is not null)
                    {
                        // PrecoCusto and PrecoVenda overwrite the item's cost and unit value
                        // before each save. Rows with no ItemEstoque are skipped silently.
                        calculoPrecoCusto.ItemEstoque.PrecoCusto = calculoPrecoCusto.PrecoCusto;
                        calculoPrecoCusto.ItemEstoque.ValorUnitario = calculoPrecoCusto.PrecoVenda;
                        await ApiHandler.ItemEstoqueController()
                            .Save(calculoPrecoCusto.ItemEstoque, useToast: false);
                    }
                }
                this.Close();
            }
            catch (Exception)
            {
                // If a save throws, the window stays open and items already saved keep their new
                // prices. The finally block re-arms the button.
                return;
            }
            finally
            {
                isActive = false;
            }
        }

        /// <summary>
        /// Enter closes without saving anything; only Ok_Click writes prices.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.Close();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }


        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
