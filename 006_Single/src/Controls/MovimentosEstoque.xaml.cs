/*
 * A dialog that shows the stock movements attached to a list of movement items and can recalculate
 * them through the API. Recalcular sends the item ids to FixMovimentosEstoque. On failure it posts
 * an error notification and closes with false. On success it stores the returned items in Itens
 * and closes with true, so callers should read Itens only after a true result.
 */
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Single.Extensions;
using Single.Messages;
using System.Windows;
using System.Windows.Input;
using static MahApps.Metro.Controls.Dialogs.DialogManager;

namespace Single.Controls;

/// <summary>
/// Lógica interna para MovimentosEstoque.xaml
/// </summary>
public partial class MovimentosEstoque : Window
{
    public MovimentosEstoque(List<ItemMovimentoDTO> itens)
    {
        this.InitializeComponent();
        _itens = itens;
        // Items without a MovimentoEstoque are skipped, and a null list gives an empty one.
        Movimentos = (itens?.Where(x => x.MovimentoEstoque != null)?.Select(x => x.MovimentoEstoque) ?? []).ToList();
        Movimentos.FillItems(4);
        this.DataContext = this;
    }
    public List<MovimentoEstoqueDTO> Movimentos { get; set; }
    public List<ItemMovimentoDTO> Itens { get; set; }
    /// <summary>
    /// The list passed in is kept so Recalcular can send its ids.
    /// </summary>
    private List<ItemMovimentoDTO> _itens;
    private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            DialogResult = false;
        }
    }

    private void Close_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }
    private async void Recalcular_Click(object sender, RoutedEventArgs e)
    {
        // A null item list sends an empty id list.
        var resp = await ApiClient.ApiHandler.MovimentoController().FixMovimentosEstoque(_itens?.Select(x => x.Id).ToList() ?? []);
        if (!resp.IsSuccess)
        {
            WeakReferenceMessenger.Default.Send(new NotificationMsg("Erro ao recalcular os movimentos de Estoque",NotificationMsg.NotificationType.Error,resp.Error.ToString()));
            DialogResult = false;
            return;
        }
        Itens = resp.Value;
        DialogResult = true;
    }
}
