/*
 * Loads the page's XAML, then binds it to a BuscaTemplateEmailViewModel taken from the
 * application's service provider.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros;

public partial class BuscaTemplateEmail : Page
{
    public BuscaTemplateEmail()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaTemplateEmailViewModel>();
    }
}
