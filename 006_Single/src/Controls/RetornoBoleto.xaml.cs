/*
 * A dialog that turns boleto return details into a title write-off and sends it to the API. The
 * constructor copies the given details into an observable collection that the window binds to
 * through itself. Processar leaves out rows marked Filler, builds a BaixaTituloDTO with
 * GerarBaixaTitulo and the financial configuration, clears the details and sets Baixando so the
 * write-off items are shown. Save rebuilds the item list from the non-filler rows that remain,
 * posts it, and closes the dialog with the API's success flag. A missing configuration, write-off
 * or item list closes the dialog with false.
 */
#region

using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Single.Extensions;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

#endregion

namespace Single.Controls;

/// <summary>
/// Lógica interna para RetornoBoleto.xaml
/// </summary>
public partial class RetornoBoleto : System.ComponentModel.INotifyPropertyChanged
{
    private ConfiguracaoFinanceiroDTO _configuracaoFinanceiro;
    private bool _saving;
    private BaixaTituloDTO baixaTitulo;
    private bool baixando;
    private ObservableCollection<DetalheRetornoBoletoDTO> detalhes;
    private ObservableCollection<ItemBaixaTituloDTO> baixaTituloItens;

    /// <summary>
    /// The window takes 40% of the primary screen's height and half its width; on a 1920x1080
    /// screen that is 960 wide by 432 high. FillItems runs only when at least one detail was passed
    /// in.
    /// </summary>
    public RetornoBoleto(List<DetalheRetornoBoletoDTO> detalhes, ConfiguracaoFinanceiroDTO configuracaoFinanceiro)
    {
        InitializeComponent();
        DataContext = this;
        _configuracaoFinanceiro = configuracaoFinanceiro;
        SaveCommand = new RelayCommand(Save);
        ProcessarCommand = new RelayCommand(Processar);
        RemoveItemBaixaCommand = new RelayCommand<ItemBaixaTituloDTO>(RemoveItemBaixa);
        var screenHeight = SystemParameters.PrimaryScreenHeight;
        var screenWidth = SystemParameters.PrimaryScreenWidth;
        var height = screenHeight * 0.4;
        var width = screenWidth * 0.5;
        Height = height;
        Width = width;
        var dets = new ObservableCollection<DetalheRetornoBoletoDTO>();
        foreach (var det in detalhes)
            dets.Add(det);
        Detalhes = dets;
        if (Detalhes.Count > 0)
            Detalhes.FillItems();
    }

    public RelayCommand SaveCommand { get; set; }

    public RelayCommand ProcessarCommand { get; set; }

    public RelayCommand<ItemBaixaTituloDTO> RemoveItemBaixaCommand { get; set; }

    private void Processar()
    {
        if (_configuracaoFinanceiro == null)
        {
            SetResult(false);
            return;
        }

        // If Detalhes is null, the whole chain short-circuits to null. That closes the dialog with
        // false, the same as a null result from GerarBaixaTitulo.
        var baixa = Detalhes?.Where(x => !x.Filler).ToList()
            .GerarBaixaTitulo(_configuracaoFinanceiro);
        if (baixa == null)
        {
            SetResult(false);
            return;
        }

        Baixando = true;
        Detalhes?.Clear();

        BaixaTitulo = baixa;
        var baItens = new ObservableCollection<ItemBaixaTituloDTO>();
        // A null Itens list is treated as empty.
        foreach (var item in BaixaTitulo.Itens ?? [])
            baItens.Add(item);

        BaixaTituloItens = baItens;
        BaixaTituloItens.FillItems();
    }

    /// <summary>
    /// A null item is ignored, but FillItems still runs again on the remaining collection.
    /// </summary>
    private void RemoveItemBaixa(ItemBaixaTituloDTO itemBaixa)
    {
        if (itemBaixa != null) BaixaTituloItens?.Remove(itemBaixa);
        BaixaTituloItens?.FillItems();
    }

    private async void Save()
    {
        if (BaixaTitulo == null || BaixaTituloItens == null)
        {
            SetResult(false);
            return;
        }

        // This stops a second click from starting another request while the first await is still
        // pending. The flag is cleared once the call returns.
        if (_saving) return;

        _saving = true;

        // Filler rows are dropped, and rows the user removed are already absent, so only the
        // remaining real items are sent.
        BaixaTitulo.Itens = BaixaTituloItens.Where(x => !x.Filler).ToList();

        var result = await ApiHandler.BaixaTituloController().Save(BaixaTitulo);
        _saving = false;
        SetResult(result.IsSuccess);
    }

    /// <summary>
    /// In WPF, setting DialogResult throws when the window was not opened with ShowDialog. The
    /// catch clears _saving so another save can be tried.
    /// </summary>
    private void SetResult(bool result)
    {
        try
        {
            DialogResult = result;
        }
        catch (Exception)
        {
            _saving = false;
        }
    }

    #region Properties

    public BaixaTituloDTO BaixaTitulo
    {
        get => baixaTitulo;
        set
        {
            baixaTitulo = value;
            RaisePropertyChanged();
        }
    }
    
    
    public bool Baixando
    {
        get => baixando;
        set
        {
            baixando = value;
            RaisePropertyChanged();
        }
    }

    public ObservableCollection<DetalheRetornoBoletoDTO> Detalhes
    {
        get => detalhes;
        set
        {
            detalhes = value;
            RaisePropertyChanged();
        }
    }


    public ObservableCollection<ItemBaixaTituloDTO> BaixaTituloItens
    {
        get => baixaTituloItens;
        set
        {
            baixaTituloItens = value;
            RaisePropertyChanged();
        }
    }

    #endregion

    #region INotifyPropertyChanged

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name, which lets the setters call this with
    /// no argument.
    /// </summary>
    protected void RaisePropertyChanged(
        [System.Runtime.CompilerServices.CallerMemberName]
        string name = "")
    {
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
    }

    #endregion
    
    /// <summary>
    /// Escape closes the dialog with false, the same as the close button.
    /// </summary>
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
}
