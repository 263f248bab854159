/*
 * Loads the page's XAML and binds it to a BuscaNcmViewModel from the app's service provider.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros;

public partial class BuscaNcm : Page
{
    public BuscaNcm()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaNcmViewModel>();
    }
}
