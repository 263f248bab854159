/*
 * A modal dialog that collects a justification or correction-letter text whose length must stay
 * between a minimum and a maximum. The title and the opening text are built from the operation and
 * the fiscal document model. OK runs Validate, which clears or marks a validation error on the
 * text box's binding and sets DialogResult to true only when the length fits. A CloseDialogMsg on
 * the default weak messenger can also close it with a true result. That registration belongs to
 * this instance until UnregisterMessages is called.
 */
using CommunityToolkit.Mvvm.Messaging;
using Dominio.Enumerations;
using ICSharpCode.AvalonEdit.Document;
using Single.Messages;
using Single.Model;
using Single.Model.Enumerations;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Single.Controls;

/// <summary>
/// Lógica interna para JustificativaDialog.xaml
/// </summary>
public partial class JustificativaDialog : Window, INotifyPropertyChanged
{

    /// <summary>
    /// Inclusive lower bound for Text length; MaxLength is the inclusive upper bound.
    /// </summary>
    private int _minLength;
    public JustificativaDialog(OperacaoJustificativa operacaoJustificativa, int minLength = 15,int maxLength=255 ,ModeloDocumentoFiscal? modeloDocumento = null)
	{
        // The catch absorbs the exception WPF raises when DialogResult is set on a window that was
        // not opened with ShowDialog or is already closed.
        WeakReferenceMessenger.Default.Register<CloseDialogMsg>(this, (r, m) =>
        {
            try
            {
                DialogResult = true;
            }
            catch (Exception) { }
        });
        InitializeComponent();
        _minLength = minLength;
        MaxLength = maxLength;
        SetTextandTitle(operacaoJustificativa, modeloDocumento);
        this.DataContext = this;
        textbox.Focus();
        // The text box also caps typing at this length, alongside the range check in Validate.
        textbox.MaxLength = maxLength;
    }
    /// <summary>
    /// Cancelamento with NFe gives the title "Justificativa de Cancelamento" and the text
    /// "Cancelamento da NFe". OperacaoNaoRealizada returns before the model suffix is added.
    /// CartaCorrecao sets no base text, so only the suffix (if any) is appended to a null Text.
    /// </summary>
    private void SetTextandTitle(OperacaoJustificativa operacaoJustificativa, ModeloDocumentoFiscal? modeloDocumento)
    {
        if (operacaoJustificativa == OperacaoJustificativa.CartaCorrecao) Title = "Carta de Correção"; else Title = "Justificativa";
        if (operacaoJustificativa == OperacaoJustificativa.OperacaoNaoRealizada) { Text = $"Operação não realizada";return; }
        if (operacaoJustificativa == OperacaoJustificativa.Inutilizacao) { Title += " de Inutilização"; Text = "Inutilização da"; }
        if (operacaoJustificativa == OperacaoJustificativa.Cancelamento) { Title += " de Cancelamento"; Text = "Cancelamento da"; }
        if (modeloDocumento == ModeloDocumentoFiscal.NFCe) Text += " NFCe"; else if (modeloDocumento == ModeloDocumentoFiscal.NFe) Text += " NFe";
    }
    public string Text
    {
        get { return text; }
        set { text = value; RaisePropertyChanged("Text"); }
    }
    public int MaxLength
    {
        get { return maxLength; }
        set { maxLength = value; RaisePropertyChanged("MaxLength"); }
    }
    public void UnregisterMessages()
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }
    private bool Validate()
    {
        var bx = textbox.GetBindingExpression(TextBox.TextProperty);
        // A null Text yields null lengths, so both comparisons fail and it is treated as invalid.
        // With a minimum of 15 and a maximum of 255, a 10-character entry fails and shows "entre
        // 15 e 255".
        if (Text?.Length >= _minLength && Text?.Length <= MaxLength)
        {
            // Removes an error marked by an earlier failed attempt, so a corrected entry stops
            // showing it.
            Validation.ClearInvalid(bx);
            return true;
        }
        var error = new ValidationError(new DataErrorValidationRule(), bx) 
        { ErrorContent = $"O texto deve conter entre {_minLength} e {MaxLength} caracteres" };
        Validation.MarkInvalid(bx, error);
        return false;
    }
    private void Close_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }
    private void Ok_Click(object sender, RoutedEventArgs e)
    {
        
        // On failure the dialog stays open with the error showing.
        if (Validate()) DialogResult = true;
    }
    private string text;
    private int maxLength;
    public event PropertyChangedEventHandler PropertyChanged;
    protected void RaisePropertyChanged([CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
