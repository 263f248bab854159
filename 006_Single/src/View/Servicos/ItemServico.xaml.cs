/*
 * Modal window that sizes itself from the primary screen and closes with a false result on cancel.
 * It closes with true on save only once the view model has a Produto; otherwise it shows an inline
 * notification that removes itself from the Content panel when closed.
 */
using MahApps.Metro.Controls;
using Single.Controls;
using Single.Messages;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Servicos
{
    /// <summary>
    /// Interação lógica para ItemServico.xaml
    /// </summary>
    public partial class ItemServico : Window
    {

        public ItemServico()
        {
            InitializeComponent();
            // Size scales with the primary screen, e.g. 1920×1080 gives 998.4 wide by 378 high.
            var heightmax = SystemParameters.PrimaryScreenHeight;
            var width = SystemParameters.PrimaryScreenWidth * 0.52;
            var height = heightmax * 0.35;
            Height = height;
            Width = width;


        }
       

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns
            // false.
            DialogResult = false;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            var ViewModel = (DataContext as ItemServicoViewModel);
            // Save is refused while Produto is null, leaving the window open.
            if (ViewModel.Produto == null)
            {
                ShowNotification(new NotificationMsg("Selecione um Produto", NotificationMsg.NotificationType.Error));
                return;
            }

            DialogResult = true;
        }
        #region NOTIFICAÇÃO
        private void ShowNotification(NotificationMsg msg)
        {
            var NotificationControl = new Notification(msg, CloseNotification, ViewNotification);
            NotificationControl.GridRow(1);
            NotificationControl.GridRowSpan(2);

            Content.Children.Add(NotificationControl);
            NotificationControl.Show();
        }
        private void ViewNotification(Notification notification)
        {
        }
        private void CloseNotification(Notification notification)
        {
            Content.Children.Remove(notification);
        }
        #endregion
    }
}
