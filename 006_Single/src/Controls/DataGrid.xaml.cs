/*
 * A WPF user control that shows ItemsSource as a grid whose row template is built at runtime. On
 * the first Loaded event it adds header cells to the Header grid from Columns, then fills the
 * DataGridItemTemplate resource string with column definitions and per-column markup and parses
 * the result into the ItemsControl's ItemTemplate. Columns must therefore be filled before the
 * control loads; later edits to the list are not picked up. Cells of plain DataGridColumn type get
 * a context menu whose commands reach back to this control through the Border's Tag and copy cell
 * text, row text or the entity Id to the clipboard. Header checkboxes set IsChecked on every
 * non-filler EntityDTO in ItemsSource.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using Single.Extensions;
using Single.Helper;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;

namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for DataGrid.xaml
    /// </summary>
    public partial class DataGrid : UserControl
    {
        /// <summary>
        /// Separator placed between generated XAML fragments; it is whitespace between elements, so
        /// it only affects how the markup string reads, not how it parses.
        /// </summary>
        private new static readonly string BREAKLINE = System.Environment.NewLine ?? "";

        /// <summary>
        /// SetIsChecked enumerates this collection, so it should be set whenever a checkbox column
        /// shows a header checkbox.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(DataGrid), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectCommandProperty =
            DependencyProperty.Register(nameof(SelectCommand), typeof(ICommand), typeof(DataGrid), new PropertyMetadata(null));

        public static readonly DependencyProperty DoubleClickCommandProperty =
            DependencyProperty.Register(nameof(DoubleClickCommand), typeof(ICommand), typeof(DataGrid), new PropertyMetadata(null));

        public static readonly DependencyProperty DoubleClickExpanderCommandProperty =
            DependencyProperty.Register(nameof(DoubleClickExpanderCommand), typeof(ICommand), typeof(DataGrid), new PropertyMetadata(null));

        /// <summary>
        /// Plain CLR properties rather than dependency properties, so XAML can set them to literal
        /// values but cannot bind them.
        /// </summary>
        public bool HideHeader { get; set; }
        public bool HideScrollBar { get; set; }
        /// <summary>
        /// Read only once, during the first Loaded event, by InitializeHeaders and then
        /// SetDataTemplate.
        /// </summary>
        public List<DataGridColumn> Columns { get; set; }
        /// <summary>
        /// These commands are reached from the generated context menus through PlacementTarget.Tag,
        /// which each cell Border binds to the element named dataGrid.
        /// </summary>
        public RelayCommand<object> CopyToClipboardCommand { get; set; }
        public RelayCommand<object> CopyRowCommand { get; set; }
        public RelayCommand<object> CopyIdCommand { get; set; }
        public RelayCommand<string> OpenInfoCommand { get; set; }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ICommand SelectCommand
        {
            get { return (ICommand)GetValue(SelectCommandProperty); }
            set { SetValue(SelectCommandProperty, value); }
        }

        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        public ICommand DoubleClickExpanderCommand
        {
            get { return (ICommand)GetValue(DoubleClickExpanderCommandProperty); }
            set { SetValue(DoubleClickExpanderCommandProperty, value); }
        }

        /// <summary>
        /// Loaded can fire more than once, for example when the control is re-added to the visual
        /// tree; this flag stops the header children and the item template from being built a
        /// second time.
        /// </summary>
        private bool _loaded;

        public DataGrid()
        {
            Columns = new List<DataGridColumn>();
            CopyToClipboardCommand = new RelayCommand<object>(x => CopyToClipboard(x));
            CopyRowCommand = new RelayCommand<object>(x => CopyRow(x));
            CopyIdCommand = new RelayCommand<object>(x => CopyId(x));
            OpenInfoCommand = new RelayCommand<string>(x => OpenInfo(x));

            InitializeComponent();

            // ItemsControl is a named XAML element, so it exists only after InitializeComponent
            // has run.
            ItemsControl.GotFocus += ItemsControl_GotFocus;
        }

        /// <summary>
        /// Moves focus from the items host to the first Border inside the first row's container.
        /// The null-conditional calls make this a no-op when there are no items or that container
        /// has not been generated yet.
        /// </summary>
        private void ItemsControl_GotFocus(object sender, RoutedEventArgs e) =>
            ItemsControl
            .ItemContainerGenerator
            .ContainerFromIndex(0)?
            .FindVisualChild<Border>()?
            .Focus();

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_loaded)
            {
                // InitializeHeaders must run first, because it writes a default width of 0 into
                // any column whose Width is null, and SetDataTemplate then reads those widths.
                InitializeHeaders();
                SetDataTemplate();
            }
            _loaded = true;
        }

        /// <summary>
        /// Fills the template placeholders, then parses the result. Only the first expander column
        /// is used. Its margin is its width minus one, so an expander 40 wide gives "39,0,0,0".
        /// </summary>
        private void SetDataTemplate()
        {
            var dataTemplate = Properties.Resources.DataGridItemTemplate
                .Replace("{ColumDefinitions}", ColumnDefinitions(Columns))
                .Replace("{Columns}", GenerateColumns(Columns));

            var expander = Columns?.FirstOrDefault(x => x is DataGridExpanderColumn) as DataGridExpanderColumn;

            var dataTemplate2 = dataTemplate
                .Replace("{ExpanderColumDefinitions}", ColumnDefinitions(expander?.Columns))
                .Replace("{ExpanderColumns}", GenerateColumns(expander?.Columns, true))
                .Replace("{ExpanderMargin}", expander == null ? "0" : $"{expander.Width?.Value - 1},0,0,0")
                .Replace("{ExpanderBinding}", expander == null ? string.Empty : $"ItemsSource=\"{{Binding {expander.Binding}}}\"");

            // A malformed template makes XamlReader throw here, and a root element that is not a
            // DataTemplate leaves the ItemTemplate null.
            var template = XamlReader.Load(XmlReader.Create(new StringReader(dataTemplate2))) as DataTemplate;
            ItemsControl.ItemTemplate = template;
        }

        /// <summary>
        /// A null list gives one zero-width column, so the expander grid still has a valid
        /// definition when there is no expander; an empty list gives an empty string. Widths are
        /// written through GridLength's string form, such as "Auto", "*" or "100".
        /// </summary>
        private string ColumnDefinitions(List<DataGridColumn> columns)
        {
            if (columns == null)
            {
                return $"<ColumnDefinition Width=\"0\"/>{BREAKLINE}";
            }

            string result = string.Empty;
            foreach (var column in columns ?? [])
            {
                result += $"<ColumnDefinition Width=\"{column.Width}\"/>{BREAKLINE}";
            }
            return result;
        }

        /// <summary>
        /// The running index becomes each cell's Grid.Column, so it matches the ColumnDefinition
        /// order. The separator check compares instances, which only changes whitespace.
        /// </summary>
        private string GenerateColumns(List<DataGridColumn> columns, bool expander = false)
        {
            if (columns == null)
                return string.Empty;

            string result = string.Empty;
            int index = 0;
            foreach (var column in columns)
            {
                result += GenerateColumn(column, index++, expander);
                if (!ReferenceEquals(column, columns.Last()))
                    result += BREAKLINE;
            }
            return result;
        }

        /// <summary>
        /// Wraps one cell element in a Border. Cells inside the expander get no right border line.
        /// The Border's Tag binds to dataGrid so that context-menu bindings can reach this
        /// control's commands.
        /// </summary>
        private string GenerateColumn(DataGridColumn column, int index, bool expander = false)
        {
            if (column == null)
                return string.Empty;

            var borderThickness = "0 0 1 0";
            var borderBrush = "{DynamicResource DataGridInnerBorder}";
            if (expander)
            {
                borderThickness = "0";
                borderBrush = "Transparent";
            }

            var border = $"<Border BorderThickness=\"{borderThickness}\" Background=\"Transparent\" BorderBrush=\"{borderBrush}\" Grid.Row=\"0\" Grid.Column=\"{index}\" Tag=\"{{Binding ElementName=dataGrid}}\">{BREAKLINE}";

            // The attributes below are appended to this text, and the tag is closed further down,
            // so the helper's output must leave the opening tag open.
            var text = DataGridColumnsExtensions.GenerateStandardColumn(column);

            // WrapPanel is a Panel, not a Control, and has no FontSize or FontWeight, so adding
            // them would make the template fail to parse.
            if (column.Control != "WrapPanel")
                text += "FontSize=\"12\" FontWeight=\"Bold\" ";

            // The cell's visibility comes from one of two sources. Without both a condition and a
            // value, the cell is hidden for filler rows through the inverse converter on Filler.
            // With both set, SetVisibility adds the visibility further down instead.
            if (string.IsNullOrWhiteSpace(column.VisibilityCondition) || string.IsNullOrWhiteSpace(column.VisibilityValue))
                text += "Visibility=\"{Binding Filler, Converter={StaticResource InverseBooleanToVisibilityConverter}}\" ";

            if (!string.IsNullOrWhiteSpace(column.Foreground))
                text += "Foreground=\"" + column.Foreground + "\" ";

            // An explicit Foreground takes precedence. Otherwise, except for button, buttons and
            // checkbox columns, the whole item is passed through the StaticResource named by
            // ForegroundConverter, which must exist in scope.
            if (string.IsNullOrWhiteSpace(column.Foreground) && column is not DataGridButtonColumn && column is not DataGridButtonsColumn && column is not DataGridCheckboxColumn)
                text += "Foreground=\"{Binding Path=., Converter={StaticResource " + column.ForegroundConverter + "}}\" ";

            // Appended in addition to whatever the type chain below adds for the same column.
            if (column is DataGridButtonColumn buttonColumn)
                text += DataGridColumnsExtensions.GenerateDataGridButtonColumn(buttonColumn);

            // The first matching type wins, so a subclass would have to be listed before its base
            // type to get its own generator.
            if (column is DataGridTextBoxColumn textBoxColumn)
                text += DataGridColumnsExtensions.GenerateDataGridTextColumn(textBoxColumn);
            else if (column is DataGridCurrencyColumn currencyColumn)
                text += DataGridColumnsExtensions.GenerateDataGridCurrencyColumn(currencyColumn);
            else if (column is DataGridComboBoxColumn comboBoxColumn)
                text += DataGridColumnsExtensions.GenerateDataGridComboBoxColumn(comboBoxColumn);
            else if (column is DataGridCheckboxColumn checkboxColumn)
                text += DataGridColumnsExtensions.GenerateDataGridCheckboxColumn(checkboxColumn);
            else if (column is DataGridDateColumn dateColumn)
                text += DataGridColumnsExtensions.GenerateDataGridDateColumn(dateColumn);
            else if (column is DataGridTemplateButtonColumn templateButtonColumn)
                text += DataGridColumnsExtensions.GenerateDataGridTemplateButtonColumn(templateButtonColumn);
            else if (column is DataGridImageButtonColumn imageButtonColumn)
                text += DataGridColumnsExtensions.GenerateDataGridImageButtonColumn(imageButtonColumn);
            else if (column is DataGridButtonsColumn buttonsColumn)
                text += DataGridColumnsExtensions.GenerateDataGridButtonsColumn(buttonsColumn);
            else if (column is DataGridExpanderColumn expanderColumn)
                text += DataGridColumnsExtensions.GenerateDataGridExpanderColumn(expanderColumn);
            else
                text += DataGridColumnsExtensions.GenerateDataGridColumn(column);

            // The '>' is not added for these two column types, so their generated text has to
            // close the opening tag itself.
            if (column is not DataGridImageButtonColumn && column is not DataGridButtonsColumn)
                text += ">" + BREAKLINE;

            if (!string.IsNullOrWhiteSpace(column.VisibilityCondition) && !string.IsNullOrWhiteSpace(column.VisibilityValue))
                text += DataGridColumnsExtensions.SetVisibility(column);

            // The closing tag reuses Control, so Control must name the element the opening tag
            // started.
            text += "</" + column.Control + ">" + BREAKLINE;
            // The finished element markup is handed to GenerateInfoControl, and its return value
            // replaces it.
            text = DataGridColumnsExtensions.GenerateInfoControl(column, text);

            // An exact type match, so subclasses get no context menu. The menu's Tag binds to the
            // column's string form followed by the StringFormatConverter output.
            if (column.GetType() == typeof(DataGridColumn))
                border = AddContextMenu(border, $"{column}{DataGridColumnsExtensions.StringFormatConverter(column)}");

            return border + text + "</Border>" + BREAKLINE;
        }

        /// <summary>
        /// "Copiar" passes the cell Border, while "Copiar Linha" and "Copiar Id" pass the Border's
        /// parent row Grid. "Copiar Id" is offered only outside design mode, and only when the
        /// session has the support flag or the user's role is super-user. Doubled braces in the
        /// interpolated string produce literal XAML braces.
        /// </summary>
        private static string AddContextMenu(string textColumn, string tag)
        {
            var text = string.Empty;

            if (!App.InDesignMode() && ((SessionHelper.GetSession()?.IsSuporte ?? false) || Dominio.Enumerations.Roles.IsSuperUser(SessionHelper.GetSession()?.Usuario?.Role)))
            {
                text = @"<MenuItem Header=""Copiar Id"" Command=""{Binding PlacementTarget.Tag.CopyIdCommand, RelativeSource={RelativeSource Mode=FindAncestor, AncestorType=ContextMenu}}"" CommandParameter=""{Binding PlacementTarget.Parent, RelativeSource={RelativeSource Mode=FindAncestor, AncestorType=ContextMenu}}""/>";
            }

            textColumn += $@"<Border.ContextMenu>
                            <ContextMenu Tag=""{{Binding {tag}}}"">
                                <MenuItem Header=""Copiar"" Command=""{{Binding PlacementTarget.Tag.CopyToClipboardCommand, RelativeSource={{RelativeSource Mode=FindAncestor, AncestorType=ContextMenu}}}}"" CommandParameter=""{{Binding PlacementTarget, RelativeSource={{RelativeSource Mode=FindAncestor, AncestorType=ContextMenu}}}}""/>
                                <MenuItem Header=""Copiar Linha"" Command=""{{Binding PlacementTarget.Tag.CopyRowCommand, RelativeSource={{RelativeSource Mode=FindAncestor, AncestorType=ContextMenu}}}}"" CommandParameter=""{{Binding PlacementTarget.Parent, RelativeSource={{RelativeSource Mode=FindAncestor, AncestorType=ContextMenu}}}}""/>
                                {text}
                            </ContextMenu>
                         </Border.ContextMenu>{BREAKLINE}";

            return textColumn;
        }

        /// <summary>
        /// Joins non-blank cell texts with " | ". For cells "A", "" and "B" this builds "A | B | ",
        /// and the trims remove the space, the pipe and the space before it, leaving "A | B".
        /// </summary>
        private void CopyRow(object obj)
        {
            if (obj == null)
                return;

            var txt = string.Empty;

            var grid = obj as Grid;
            if (grid != null)
            {
                foreach (var item in grid.Children)
                {
                    // The cast assumes every child of the row Grid is a Border, as GenerateColumn
                    // emits.
                    var text = GetText((Border)item);
                    if (!string.IsNullOrWhiteSpace(text))
                        txt += $"{text} | ";
                }
            }

            txt = txt.Trim(' ').Trim('|').Trim(' ');

            if (!string.IsNullOrWhiteSpace(txt))
            {
                // Clipboard access throws when another process holds the clipboard. Failures are
                // ignored, so the menu action simply does nothing.
                try
                {
                    Clipboard.SetDataObject(txt);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Goes from the row Grid to its templated parent Button, whose DataContext holds the row's
        /// entity. Nothing is copied unless that DataContext is an EntityDTO.
        /// </summary>
        private void CopyId(object obj)
        {
            var grid = obj as Grid;
            var template = grid?.TemplatedParent as Button;
            if (template?.DataContext is not Dominio.DTO.EntityDTO entity)
                return;

            try
            {
                Clipboard.SetDataObject(entity.Id.ToString());
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Cases are tested in order, so the custom editors are matched before the general TextBox
        /// case. For a WrapPanel the first TextBlock child supplies the text. Any other child
        /// yields an empty string.
        /// </summary>
        private string GetText(Border border)
        {
            switch (border.Child)
            {
                case TextBlock xText:
                    return xText.Text;
                case DateTextPicker datePicker:
                    return datePicker.text.Text;
                case CurrencyTextBox currency:
                    return currency.Text;
                case TextBox xText:
                    return xText.Text;
                case ComboBox xText:
                    return xText.Text;
                case WrapPanel wp:
                    foreach (var item in wp.Children)
                    {
                        var tb = item as TextBlock;
                        if (tb != null)
                            return tb.Text;
                    }
                    break;
                default:
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Receives the cell Border passed by the "Copiar" menu item.
        /// </summary>
        private void CopyToClipboard(object obj)
        {
            if (obj == null)
                return;

            var txt = GetText((Border)obj);

            if (!string.IsNullOrWhiteSpace(txt))
            {
                try
                {
                    Clipboard.SetDataObject(txt);
                }
                catch (Exception)
                {

                }
            }
        }

        private void OpenInfo(string info)
        {
            DialogHelper.MessageBox(info);
        }

        /// <summary>
        /// Gives the Header grid one ColumnDefinition per column, with the same widths the item
        /// template uses, so that headers line up with the cells. Each header element goes into
        /// column i.
        /// </summary>
        private void InitializeHeaders()
        {
            if (Columns == null)
                return;

            for (var i = 0; i < Columns.Count; i++)
            {
                ColumnDefinition columnDefinition = new();

                var column = Columns[i];
                if (column == null)
                    continue;

                // A null width is replaced with 0 on the column itself, so the item template built
                // afterwards uses the same width.
                column.Width ??= new GridLength(0);
                columnDefinition.Width = (GridLength)column.Width;
                Header.ColumnDefinitions.Add(columnDefinition);

                // Unless the column sets HideHeader, the header gets a checkbox that checks or
                // unchecks all rows.
                if (column is DataGridCheckboxColumn)
                {
                    var checkboxColumn = column as DataGridCheckboxColumn;
                    if (checkboxColumn == null || !checkboxColumn.HideHeader)
                    {
                        var checkBox = new CheckBox
                        {
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        };
                        checkBox.Checked += CheckBox_Checked;
                        checkBox.Unchecked += CheckBox_Unchecked;
                        Header.Children.Add(checkBox);
                        Grid.SetColumn(checkBox, i);
                    }
                    continue;
                }

                if (column is DataGridExpanderColumn)
                    continue;

                if (column is DataGridTemplateButtonColumn && string.IsNullOrWhiteSpace(column.Header))
                    continue;

                // Visibility.Hidden keeps the Separator in the layout but does not draw it.
                if (column is DataGridImageButtonColumn && string.IsNullOrWhiteSpace(column.Header))
                {
                    var separator = new Separator
                    {
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Visibility = Visibility.Hidden
                    };
                    Header.Children.Add(separator);
                    Grid.SetColumn(separator, i);
                    continue;
                }

                var textBlock = new TextBlock
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Foreground = (SolidColorBrush)Application.Current.Resources["DataGridHeaderForeground"],
                    FontWeight = FontWeights.SemiBold,
                    FontSize = 14,
                    Text = column.Header
                };
                Header.Children.Add(textBlock);
                Grid.SetColumn(textBlock, i);
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            SetIsChecked(false);
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            SetIsChecked(true);
        }

        /// <summary>
        /// Filler rows and items that are not EntityDTO are left unchanged.
        /// </summary>
        private void SetIsChecked(bool isChecked)
        {
            foreach (var item in ItemsSource)
            {
                var entity = item as Dominio.DTO.EntityDTO;
                if (entity != null && !entity.Filler)
                    entity.IsChecked = isChecked;
            }
        }
    }
}
