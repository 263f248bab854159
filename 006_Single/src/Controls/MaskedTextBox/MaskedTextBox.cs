using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Single.Controls.MaskedTextBox
{
    /// <summary>
    /// Text box that lays the typed digits into Mask: '0', '9' and '#' take a digit, ',' shows the
    /// culture's group separator, '.' its decimal separator, any other character is literal. For
    /// example "000,000,000-00" in pt-BR turns "12345678901" into "123.456.789-01". Without a mask
    /// the text is left as typed.
    /// </summary>
    public class MaskedTextBox : TextBox
    {
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register(nameof(Mask), typeof(string), typeof(MaskedTextBox),
                new PropertyMetadata(null, (d, e) => ((MaskedTextBox)d).ApplyMask()));

        private bool _masking;

        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            ApplyMask();
        }

        private void ApplyMask()
        {
            if (_masking || string.IsNullOrEmpty(Mask))
                return;

            var digits = new Queue<char>((Text ?? string.Empty).Where(char.IsDigit));
            var format = CultureInfo.CurrentCulture.NumberFormat;
            var result = new StringBuilder();

            foreach (var m in Mask)
            {
                if (digits.Count == 0)
                    break;

                if (m is '0' or '9' or '#')
                    result.Append(digits.Dequeue());
                else if (m == ',')
                    result.Append(format.NumberGroupSeparator);
                else if (m == '.')
                    result.Append(format.NumberDecimalSeparator);
                else
                    result.Append(m);
            }

            var masked = result.ToString();
            if (masked == Text)
                return;

            _masking = true;
            Text = masked;
            CaretIndex = masked.Length;
            _masking = false;
        }
    }
}
