/*
 * Dialog window for editing a movement item. It sizes itself from the primary screen and refuses
 * to save until the bound ItemMovimentoViewModel has a Produto. Errors appear as notifications
 * added to its Content panel. Saving calls Confirm on the view model before setting DialogResult,
 * so the caller sees true only after confirmation.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.Controls;
using Single.Messages;
using Single.ViewModel;
using System;
using System.Windows;

namespace Single.View.Movimentos
{
    /// <summary>
    /// Interação lógica para ItemMovimento.xaml
    /// </summary>
    public partial class ItemMovimento : Window
    {
        public ItemMovimento()
        {
            InitializeComponent();
            
            var h = SystemParameters.PrimaryScreenHeight;
            var w = SystemParameters.PrimaryScreenWidth;

            // On a 1920x1080 screen this gives 1200 wide and 900 tall.
            var width = w / 1.6;
            var height = h / 1.2;

            Height = height;
            Width = width;

        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Returning early keeps the dialog open so the user can pick a product.
            if((DataContext as ItemMovimentoViewModel).Produto == null)
            {
                ShowNotification(new NotificationMsg("Selecione um Produto", NotificationMsg.NotificationType.Error));
                return;
            }

            (DataContext as ItemMovimentoViewModel).Confirm();
            DialogResult = true;
        }
        private void ShowNotification(NotificationMsg msg)
        {
            // The close callback later removes this notification from the same Content panel it is
            // added to here.
            var notification = new Notification(msg, CloseNotification, ViewNotification);
            notification.GridRow(1);
            notification.GridRowSpan(2);
            Content.Children.Add(notification);
            notification.Show();
        }

        private void ViewNotification(Notification? notification)
        {

        }

        private void CloseNotification(Notification? notification)
        {
            Content.Children.Remove(notification);
        }
    }
}
