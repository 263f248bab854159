/*
 * Combines a TextBox, a popup list and a delete button into an autocomplete box whose items must
 * be EntityDTO objects. Up and Down move an IsChecked marker through the list, tracked by _index,
 * and Enter passes the checked item to the bound async Command. With KeepSelected, the chosen item
 * stays shown read-only until the delete button clears it; without it, the box empties for the
 * next entry. The row template is parsed at run time from a resource string and rebuilt whenever
 * DetailsName changes.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Single.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Single.Properties;
using System.IO;
using System.Xml;
using System.Windows.Threading;

namespace Single.Controls
{
    /// <summary>
    /// Interação lógica para AutoCompleteTextBox.xaml
    /// </summary>
    public partial class AutoCompleteTextBox : UserControl
    {
        public static readonly DependencyProperty TextProperty =
                                 DependencyProperty.Register("Text", typeof(string),
                                 typeof(AutoCompleteTextBox), new FrameworkPropertyMetadata(Property_Changed));

        public static readonly DependencyProperty ItemsSourceProperty =
                                 DependencyProperty.Register("ItemsSource",
                                 typeof(IEnumerable), typeof(AutoCompleteTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandProperty =
                                 DependencyProperty.Register("Command",
                                 typeof(IAsyncRelayCommand), typeof(AutoCompleteTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty WatermarkProperty =
                                 DependencyProperty.Register("Watermark",
                                 typeof(string), typeof(AutoCompleteTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedProperty =
                                 DependencyProperty.Register("Selected",
                                 typeof(bool), typeof(AutoCompleteTextBox), new PropertyMetadata(SelectedProperty_Changed));

        /// <summary>
        /// True opens the popup on focus and locks the text after a choice; false opens it on
        /// typing and clears the text after each choice.
        /// </summary>
        public bool KeepSelected { get; set; } = true;

        /// <summary>
        /// Position of the checked row; reset to 0 after a choice, on losing focus and when
        /// Selected becomes true.
        /// </summary>
        int _index;

        string detailsName;

        public AutoCompleteTextBox()
        {
            InitializeComponent();

            SelectItemCommand = new((entityDTO) => SelectItem(entityDTO));
            
            text.PreviewKeyDown += Text_PreviewKeyDown;
            text.GotFocus += Text_GotFocus;
            text.LostFocus += Text_LostFocus;
            text.PreviewTextInput += Text_PreviewTextInput;

            // Queued on the dispatcher, so focusing runs after construction rather than inside it.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                text.Focus();
            }, DispatcherPriority.Render);

            // Also builds the first item template.
            DetailsName = "Details";
        }

        private void Text_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.Text) && !KeepSelected) pop.IsOpen = true;
        }

        private void SetDataTemplate()
        {
            // Each "{Details}" token in the resource XAML becomes DetailsName, for example
            // "DetailsEmail". If the parsed root is not a DataTemplate, null is assigned.
            var te = Properties.Resources.AutoCompleteItemTemplate.Replace("{Details}", DetailsName);

            var dataTemplate = XamlReader.Load(XmlReader.Create(new StringReader(te))) as DataTemplate;

            items.ItemTemplate = dataTemplate;
        }

        private async void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            // Waits 100 ms so a click into the list can take focus first; if the list then has
            // keyboard focus, the popup stays open.
            await Task.Delay(100);
            if (items.IsKeyboardFocusWithin) return;

            pop.IsOpen = false;
            _index = 0;
        }

        private void Text_GotFocus(object sender, RoutedEventArgs e)
        {
            if (KeepSelected) pop.IsOpen = true;
        }

        #region Properties

        public TextBox TextBox => text;

        public RelayCommand<EntityDTO> SelectItemCommand { get; set; }

        public int Index 
        { 
            get => _index; 
            set => _index = value; 
        }

        public Button DeleteButton => deleteBtn;

        public string DetailsName
        {
            get => detailsName;
            set
            {
                detailsName = value;
                SetDataTemplate();
            }
        } 
        #endregion

        #region Methods
        private void Text_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Down stops at the last row and Up at row 0. With 3 rows and _index 2, Down does
            // nothing, so CheckItem only gets existing indexes.
            if (e.Key == Key.Down && items.Items.Count > 0 && _index < items.Items.Count - 1)
            {
                _index++;
                CheckItem(_index);
            }
            if (e.Key == Key.Up && items.Items.Count > 0 && _index > 0)
            {
                _index--;
                CheckItem(_index);
            }
            if (e.Key == Key.Enter || e.Key == Key.Enter)
            {
                // Null when nothing is checked or the source is empty, and SelectItem then returns
                // at once.
                var entity = items.ItemsSource?.Cast<EntityDTO>()?.Where(x => x.IsChecked)?.FirstOrDefault();

                SelectItem(entity);
            }
            // Marked handled only while the popup is open, so otherwise Escape still reaches
            // parent elements.
            if (e.Key == Key.Escape && pop.IsOpen)
            {
                pop.IsOpen = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Unchecks the first checked item, then checks the row whose container holds a Button. If
        /// no Button is found, nothing is left checked.
        /// </summary>
        private void CheckItem(int index)
        {
            var button = items.ItemContainerGenerator.ContainerFromIndex(index).FindVisualChild<Button>();
            var itemChecked = items.ItemsSource.Cast<EntityDTO>().Where(x => x.IsChecked).FirstOrDefault();
            if (itemChecked != null) itemChecked.IsChecked = false;

            if (button == null) return;

            if (button.DataContext is EntityDTO entity) entity.IsChecked = true;
            button.BringIntoView();
        }

        /// <summary>
        /// Awaits the bound Command before touching the UI, so Command must be set.
        /// </summary>
        private async void SelectItem(EntityDTO entityDTO)
        {
            if (entityDTO == null) return;

            await Command.ExecuteAsync(entityDTO);

            _index = 0;

            if (KeepSelected)
            {
                text.Text = entityDTO.ToString();
                text.IsReadOnly = true;
                deleteBtn.Visibility = Visibility.Visible;
                pop.IsOpen = false;
            }
            else
            {
                Clean();
            }
        }

        /// <summary>
        /// Read-only state and the delete button are left as they are.
        /// </summary>
        public void Clean()
        {
            text.Text = string.Empty;
            text.Focus();
            pop.IsOpen = false;
        }

        #region INTERNAL EVENTS
        /// <summary>
        /// Focusing the text can raise GotFocus, which reopens the popup in KeepSelected mode.
        /// </summary>
        private void deleteBtn_Click(object sender, RoutedEventArgs e)
        {
            text.Text = string.Empty;
            text.IsReadOnly = false;
            deleteBtn.Visibility = Visibility.Collapsed;
            text.Focus();
        }
        #endregion
        #endregion

        #region Extends
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// Writes the new value back to Text; WPF raises no change for an equal value, so this does
        /// not recurse.
        /// </summary>
        private static void Property_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var autoTextBox = (AutoCompleteTextBox)d;
            autoTextBox.Text = (string)e.NewValue;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public IAsyncRelayCommand Command
        {
            get { return (IAsyncRelayCommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public bool Selected
        {
            get { return (bool)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        /// <summary>
        /// True locks the current text, shows the delete button and resets the row index. False
        /// clears and unlocks the text the same way the delete button does.
        /// </summary>
        private static void SelectedProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue as bool? == true)
            {
                var autoTextBox = (AutoCompleteTextBox)d;
                autoTextBox.TextBox.IsReadOnly = true;
                autoTextBox.DeleteButton.Visibility = Visibility.Visible;
                autoTextBox.Index = 0;
            }
            if (e.NewValue as bool? == false)
            {
                var autoTextBox = (AutoCompleteTextBox)d;
                autoTextBox.text.Text = string.Empty;
                autoTextBox.text.IsReadOnly = false;
                autoTextBox.deleteBtn.Visibility = Visibility.Collapsed;
                autoTextBox.text.Focus();
            }
        }
        #endregion
    }
}
