/*
 * A modal text prompt whose Response property tells the caller whether the user confirmed. The OK
 * button and the Enter key both go through Success. When input is forced, Success refuses an empty
 * or whitespace-only entry: it marks the text box's binding invalid and puts focus back on the box
 * instead of closing. Escape, the No button and the close button all set Response to false and
 * close the window. The window is its own DataContext, so Text raises change notifications for its
 * binding.
 */
using CommunityToolkit.Mvvm.Messaging;
using Helper;
using ICSharpCode.AvalonEdit.Search;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Single.Validations;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using static System.Net.Mime.MediaTypeNames;

namespace Single.Controls;

/// <summary>
/// Lógica interna para InputDialog.xaml
/// </summary>
public partial class InputDialog : Window, INotifyPropertyChanged
{
    /// <summary>
    /// When true, Success will not accept an entry that is blank or only whitespace.
    /// </summary>
    private bool _forceInput; 
	public InputDialog(string title, bool forceInput)
	{
		this.InitializeComponent();
        _forceInput = forceInput;
        this.DataContext = this;
        this.title.Text = title;
        // Focus is queued at Render priority so it happens once the window has been laid out, not
        // during construction.
        this.Dispatcher.BeginInvoke(() => this.txtBox.Focus(), System.Windows.Threading.DispatcherPriority.Render);
    }
    private void Success()
    {
        if (_forceInput && string.IsNullOrWhiteSpace(txtBox.Text)) {
            // An error can only be shown through a binding expression. If Text is not bound, no
            // message appears, but the dialog still stays open.
            var bx = txtBox.GetBindingExpression(TextBox.TextProperty);
            if (bx != null)
            {
                Validation.MarkInvalid(
                     bx,
                     new ValidationError(
                         new TextEmptyValidationRule(),
                         bx)
                     {
                         ErrorContent = "Campo deve ser preenchido"
                     });
            }
            this.txtBox.Focus();
            return;
        }        
        // Callers read Response after the window has closed.
        this.Response = true;
        this.Close();
    }
	private void OK_Click(object sender, RoutedEventArgs e)
	{
        Success();        
    }
	private void No_Click(object sender, RoutedEventArgs e)
	{
		this.Response = false;
		this.Close();
	}
	/// <summary>
	/// Stays false unless Success got past its check; every other way of closing sets it to false.
	/// </summary>
	public bool Response { get; set; }
	private void Close_Click(object sender, RoutedEventArgs e)
	{
		this.Response = false;
		this.Close();
	}
	private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
	{
		if (e.Key == Key.Escape)
		{
			this.Response = false;
			this.Close();
		}
	}
	public string Text
    {
        get { return text; }
        set { text = value; RaisePropertyChanged("Text"); }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    protected void RaisePropertyChanged([CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
    private string text;

    /// <summary>
    /// The key is marked handled so Enter goes no further than this confirmation path, which is the
    /// same one the OK button takes.
    /// </summary>
    private void Text_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if ((e.Key == Key.Return) || e.Key == Key.Enter)
        {
            e.Handled = true;
            Success();
        }
    }
}
