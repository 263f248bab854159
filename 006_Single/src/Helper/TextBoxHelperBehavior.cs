using Microsoft.Xaml.Behaviors;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Single.Helper;
/// <summary>
/// Comportamento utilitário para caixas de texto: oferece restrição para aceitar
/// apenas dígitos numéricos e execução de um comando ao pressionar Enter.
/// </summary>
public class TextBoxHelperBehavior : Behavior<TextBox>
{
    /// <summary>
    /// Quando verdadeiro, impede a entrada de qualquer caractere que não seja número.
    /// </summary>
    public bool OnlyNumber { get; set; }

    /// <summary>
    /// Propriedade de dependência que armazena o comando executado quando a tecla Enter é pressionada.
    /// </summary>
    public static readonly DependencyProperty EnterCommandProperty =
            DependencyProperty.Register("EnterCommand", typeof(ICommand), typeof(TextBoxHelperBehavior), new PropertyMetadata(default(ICommand)));

    /// <summary>
    /// Comando associado a esta caixa de texto (executado ao pressionar Enter).
    /// </summary>
    public ICommand EnterCommand { get => (ICommand)GetValue(EnterCommandProperty); set => SetValue(EnterCommandProperty, value); }

    /// <summary>
    /// Ao ligar o comportamento à caixa de texto registra os tratamentos de entrada de texto,
    /// da tecla Enter e de colagem.
    /// </summary>
    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.PreviewTextInput += AssociatedObject_PreviewTextInput;
        // Key.Enter and Key.Return are the same WPF key value, so the check matches once. The
        // event is not marked handled, so Enter still reaches the text box after the command runs.
        AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
        // Pasted text does not raise PreviewTextInput, so it needs its own handler. This filter
        // runs only when OnlyNumber is true, and its digits are inserted at the caret.
        DataObject.AddPastingHandler(AssociatedObject, TextBoxPastingEventHandler);
    }

    /// <summary>
    /// Intercepta colar texto em uma caixa e insere apenas os dígitos presentes no conteúdo.
    /// </summary>
    /// <param name="sender">Objeto que disparou o evento.</param>
    /// <param name="e">Argumentos do evento de colagem contendo o texto a ser processado.</param>
    private void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
    {
        if (!OnlyNumber)
            return;

        // Tenta obter o texto que será colado a partir do DataObject do evento
        if (e.DataObject.GetData(typeof(string)) is string pasteText)
        {
            // Ignora texto vazio ou apenas com espaços
            if (string.IsNullOrWhiteSpace(pasteText))
                return;

            // Inicializa uma string para armazenar os dígitos extraídos
            string result = string.Empty;

            // Percorre cada caractere do texto colado
            foreach (var c in pasteText)
            {
                // Mantém apenas os caracteres que sejam números (0-9)
                if (c >= '0' && c <= '9')
                {
                    // Only ASCII 0-9 survive, the same rule as typed input; for example, "a1-b2 3"
                    // becomes "123".
                    result += c;
                }
            }

            // Insere somente os números extraídos na posição do cursor (substituindo a seleção)
            int start = AssociatedObject.SelectionStart;
            AssociatedObject.SelectedText = result;

            // Move o cursor para o final do trecho inserido
            AssociatedObject.CaretIndex = start + result.Length;

            // Cancela o comando de colagem padrão para evitar inserir o conteúdo bruto
            e.CancelCommand();

            // Marca o evento como tratado, interrompendo o processamento adicional
            e.Handled = true;
        }
    }

    /// <summary>
    /// Trata pressionamento de teclas: se o usuário pressionar Enter, executa o comando associado.
    /// </summary>
    /// <param name="sender">Objeto que disparou o evento.</param>
    /// <param name="e">Argumentos do evento de teclado.</param>
    private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Verifica se a tecla pressionada é Enter
        if (e.Key == Key.Enter || e.Key == Key.Return)
        {
            // Executa o comando associado à propriedade `EnterCommand`
            if (EnterCommand?.CanExecute(null) == true)
                EnterCommand.Execute(null);
        }
    }

    /// <summary>
    /// Impede que a caixa de texto receba caracteres que não sejam dígitos quando
    /// a propriedade <see cref="OnlyNumber"/> estiver habilitada.
    /// </summary>
    /// <param name="sender">Objeto que disparou o evento.</param>
    /// <param name="e">Argumentos do evento de entrada de texto.</param>
    private void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // Any non-digit in the composed text rejects the whole input, so "12a" adds nothing.
        // OnlyNumber is a plain property, not a dependency property, so XAML can only set it to a
        // fixed value and cannot bind it.
        if (OnlyNumber)
            e.Handled = new Regex("[^0-9]+").IsMatch(e.Text); //verifica se o texto é diferente de númerico
    }
}
