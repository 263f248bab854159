/*
 * A search box user control: its text and command are dependency properties for binding, and
 * pressing Enter in the text box runs the button's command, so typing and clicking start the same
 * search.
 */
using CommunityToolkit.Mvvm.Input;
using System.Windows;
using System.Windows.Controls;

namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for Search.xaml
    /// </summary>
    public partial class Search : UserControl
    {
        public bool HideButton
        {
            get => hideButton; set
            {
                hideButton = value;

                // Setting true widens the text box across three grid columns and collapses the
                // button so the box takes its space.
                if (value is true)
                {
                    Grid.SetColumnSpan(TextBox, 3);
                    Button.Visibility = Visibility.Collapsed;
                }
            }
        }
        private bool hideButton;

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(RelayCommand), typeof(Search));
        public RelayCommand Command
        {
            get => (RelayCommand)base.GetValue(CommandProperty);
            set => base.SetValue(CommandProperty, value);
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(Search));
        public string Text
        {
            get => (string)base.GetValue(TextProperty);
            set => base.SetValue(TextProperty, value);
        }

        public Search() => InitializeComponent();

        private void TextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Marking the key handled stops Enter from being processed further by the text box
            // once the search command has run.
            if (e.Key is System.Windows.Input.Key.Enter)
            {
                Button.Command.Execute(null);
                e.Handled = true;
            }
        }
    }
}
