/*
 * Page bound to a ChatViewModel from App services; DataContext stays null when no provider or
 * registration exists.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Gerencial {
public partial class Chat : Page {
    public Chat() {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<ChatViewModel>();
    }
}
}
