/*
 * Keeps a decimal dependency property and the box's text in step. Typing reparses the text into
 * Number, outside changes to Number rewrite the text, and leaving the box reformats it.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Single.Controls
{
    /// <summary>
    /// Text box for money values. Number is the value (bound two-way by default); the text is
    /// parsed in the current culture as the user types and shown with two decimals.
    /// </summary>
    public class CurrencyTextBox : TextBox
    {
        public static readonly DependencyProperty NumberProperty =
            DependencyProperty.Register(nameof(Number), typeof(decimal), typeof(CurrencyTextBox),
                new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnNumberChanged));

        /// <summary>
        /// True only while OnTextChanged writes Number, so OnNumberChanged does not overwrite the
        /// text the user is typing.
        /// </summary>
        private bool _typing;

        public CurrencyTextBox()
        {
            HorizontalContentAlignment = HorizontalAlignment.Right;
            Text = 0m.ToString("N2", CultureInfo.CurrentCulture);
        }

        public decimal Number
        {
            get => (decimal)GetValue(NumberProperty);
            set => SetValue(NumberProperty, value);
        }

        private static void OnNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (CurrencyTextBox)d;
            if (!box._typing)
                box.Text = ((decimal)e.NewValue).ToString("N2", CultureInfo.CurrentCulture);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // The currency symbol is stripped first. In pt-BR, "R$ 1.234,5" becomes "1.234,5" and
            // parses to 1234.5. Text that cannot be parsed sets Number to 0 but stays on screen.
            var text = (Text ?? string.Empty).Replace(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol, string.Empty).Trim();
            _typing = true;
            Number = decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var value) ? value : 0m;
            _typing = false;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // Reformats from Number, so 1234.5 shows as "1.234,50" in pt-BR and rejected text
            // becomes "0,00".
            Text = Number.ToString("N2", CultureInfo.CurrentCulture);
        }
    }
}
