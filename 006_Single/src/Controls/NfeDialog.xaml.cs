/*
 * A progress window for sending NF-e. It implements INfeSenderViewer, so the sender reports each
 * stage to it. ShowViewer puts the main window into its modal state, resets this window and shows
 * it. The stage methods update Status, and Result adds one entry per document outcome. CloseViewer
 * either hides the window at once or enables manual closing. The window is hidden rather than
 * closed, so one instance is reused across sends and Clear resets it each time.
 */
using CommunityToolkit.Mvvm.Messaging;
using Single.Messages;
using Single.Model;
using Single.ModelView;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using static System.Net.Mime.MediaTypeNames;

namespace Single.Controls;

/// <summary>
/// Lógica interna para NfeDialog.xaml
/// </summary>
public partial class NfeDialog : Window , INfeSenderViewer,INotifyPropertyChanged
{
    public NfeDialog()
	{
		this.InitializeComponent();
        DataContext = this;
        Nfes = new ObservableCollection<Nfe>();
    }
    public void ShowViewer(bool multi)
    {
        // A call while the window is already visible neither resets it nor changes Multi.
        if (IsVisible) return;
        View.MainWindow.THIS?.SetModal(true, true);
        Clear();
        Multi = multi;
        Show();
    }    
    public void CloseViewer()
    {
        // In single mode Result drops entries with cStat 100, so Nfes holds only failures. If Nfes
        // is empty, Any returns false and the window hides itself. Otherwise CanClose lets the
        // user read the errors first. A null Nfes also falls through to CanClose.
        if (!Multi)
        {
            if (Nfes?.Any(x => x.cStat != 100) == false)
            {
                CloseThis();
                return;
            }
        }
        CanClose = true;
    }
    public void Gerando()
    {
        this.Status = "Gerando...";
    }
    public void Assinando()
    {
        this.Status = "Assinando...";
    }
    public void Assinado(string chave)
    {
        this.Status = "Assinado...";
        this.Chave = chave;
    }
    public void Validando()
    {
        this.Status = "Validando...";
    }
    public void Enviando()
    {
        this.Status = "Enviando...";
    }
    public void Clear()
    {
        CanClose = false;
        // A fresh collection is assigned rather than the old one cleared, and the setter notifies
        // the binding.
        Nfes = new ObservableCollection<Nfe>(); 
        Status = string.Empty; 
        Chave = string.Empty;
        Multi = false;
    }
    public void Result(Nfe nfe)
    {
        // In single mode a document accepted with cStat 100 is not listed; multi mode lists every
        // document.
        if (!Multi && nfe.cStat == 100) return;
        // Only the first entry added starts expanded.
        if (Nfes?.Count == 0) nfe.IsExpanded = true;
        
        // Any existing Properties are replaced with two display rows holding cStat and xMotivo.
        nfe.Properties = new List<Nfe.PropertiesNfe>
        {
            new Nfe.PropertiesNfe()
            {
                Property = "cStat: ",
                Value = $"{nfe.cStat}"
            },
            new Nfe.PropertiesNfe()
            {
                Property = "xMotivo: ",
                Value = $"{nfe.xMotivo}"
            }
        };
        Nfes?.Add(nfe);
    }
    public ObservableCollection<Nfe> Nfes
    {
        get { return nfes; }
        set { nfes = value; RaisePropertyChanged("Nfes"); }
    }
    public string Status
    {
        get { return status; }
        set { status = value; RaisePropertyChanged("Status"); }
    }
    public string Chave
    {
        get { return chave; }
        set { chave = value; RaisePropertyChanged("Chave"); }
    }
    public bool Multi
    {
        get { return multi; }
        set { multi = value; RaisePropertyChanged("Multi"); }
    }
    public bool CanClose
    {
        get { return canClose; }
        set { canClose = value; RaisePropertyChanged("CanClose"); }
    }
    private ObservableCollection<Nfe> nfes;
    private string status;
    private string chave;
    private bool multi;
    private bool canClose;    
    public event PropertyChangedEventHandler PropertyChanged;
    protected void RaisePropertyChanged([CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
    /// <summary>
    /// Reverses the SetModal call from ShowViewer, then hides the window so it can be shown again.
    /// </summary>
    private void CloseThis()
    {
        View.MainWindow.THIS?.SetModal(false, true);
        Hide();
    }

    private void Close_Click(object sender, RoutedEventArgs e)
    {
        CloseThis();
    }
}
