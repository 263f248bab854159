/*
 * Edit form built on the generic CadastroBase page; a flag picks standalone or dialog layout
 * before the base sets up the data context.
 */
using MahApps.Metro.Controls;
using Single.Controls;
using Single.ViewModel;
using System.Windows;

namespace Single.View.Configuracoes;

/// <summary>
/// Interaction logic for CadastroConfiguracaoBoleto.xaml
/// </summary>
public partial class CadastroConfiguracaoBoleto : CadastroBase<Dominio.DTO.ConfiguracaoBoletoDTO>
{
    public CadastroConfiguracaoBoleto() : this(false)
    {
    }

    public CadastroConfiguracaoBoleto(bool dialog = false)
    {
        InitializeComponent();
        _dialog = dialog;

        if (_dialog)
        {
            // Hidden, unlike Collapsed, keeps the button's layout space.
            this.btnVoltar.Visibility = Visibility.Hidden;
            this.btnAbrir.Visibility = Visibility.Visible;
        }

        SetDataContext();
    }
}
