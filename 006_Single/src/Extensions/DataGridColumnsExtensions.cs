/*
 * Builds XAML markup as plain strings for configurable data grid columns, working from the column
 * objects in Single.Controls. GenerateStandardColumn opens an element tag with the shared layout
 * attributes but leaves it unclosed. The type-specific Generate* methods then supply the attribute
 * fragments that go inside that open tag, such as bindings, commands, templates and masks.
 * GenerateDataGridButtonsColumn chains these calls for each button, and SetVisibility and
 * GenerateInfoControl add child content or wrap the finished markup. Doubled braces in the
 * interpolated strings produce literal XAML markup-extension braces.
 */
using Single.Controls;

namespace Single.Extensions
{
    public static class DataGridColumnsExtensions
    {
        /// <summary>
        /// Text is bound two-way; format and converter text goes inside the Binding braces. For
        /// example, Binding "Nome" with trigger PropertyChanged and no format gives Text="{Binding
        /// Nome, Mode=TwoWay, UpdateSourceTrigger=PropertyChanged}". The mask attribute is empty
        /// when Mask is None.
        /// </summary>
        public static string GenerateDataGridTextColumn(this DataGridTextBoxColumn dataGridTextBoxColumn)
        {
            return $"Text=\"{{Binding {dataGridTextBoxColumn.Binding}{StringFormatConverter(dataGridTextBoxColumn)}, Mode=TwoWay, UpdateSourceTrigger={dataGridTextBoxColumn.SourceTrigger}}}\" " +
                   $"{Mask(dataGridTextBoxColumn.Mask)} " +
                   $"HorizontalContentAlignment=\"{dataGridTextBoxColumn.HorizontalContentAlignment}\" ";
        }

        /// <summary>
        /// Only the Number attribute is produced, bound to the column's Binding path.
        /// </summary>
        public static string GenerateDataGridCurrencyColumn(this DataGridCurrencyColumn dataGridCurrencyColumn)
        {
            return $"Number=\"{{Binding {dataGridCurrencyColumn.Binding}}}\" ";
        }

        /// <summary>
        /// The items list comes from the DataContext of the ancestor of AncestorType, so it is a
        /// property on the enclosing view rather than on the row. SelectedItem binds to the row's
        /// own path.
        /// </summary>
        public static string GenerateDataGridComboBoxColumn(this DataGridComboBoxColumn dataGridComboBoxColumn)
        {
            return $"ItemsSource=\"{{Binding DataContext.{dataGridComboBoxColumn.ItemsSource}, RelativeSource={{RelativeSource AncestorType={dataGridComboBoxColumn.AncestorType}}}}}\" " +
                   $"SelectedItem=\"{{Binding {dataGridComboBoxColumn.Binding}}}\" ";
        }

        public static string GenerateDataGridCheckboxColumn(this DataGridCheckboxColumn dataGridCheckboxColumn)
        {
            return "IsChecked=\"{Binding IsChecked}\" ";
        }

        /// <summary>
        /// The selected date is bound two-way to the row property named by Binding.
        /// </summary>
        public static string GenerateDataGridDateColumn(this DataGridDateColumn dataGridDateColumn)
        {
            return $"SelectedDate=\"{{Binding {dataGridDateColumn.Binding}, Mode=TwoWay}}\" ";
        }

        /// <summary>
        /// The command is looked up on the DataContext of an ancestor resolved with x:Type.
        /// CommandParameter="{Binding}" passes the whole row item to the command.
        /// </summary>
        public static string GenerateDataGridButtonColumn(this DataGridButtonColumn dataGridButton)
        {
            return $"Command=\"{{Binding DataContext.{dataGridButton.Command}, RelativeSource={{RelativeSource Mode=FindAncestor, AncestorType={{x:Type {dataGridButton.AncestorType}}}}}}}\" " +
                   "CommandParameter=\"{Binding}\" ";
               
        }

        /// <summary>
        /// Template names a StaticResource key. Content is the raw Text value with no binding.
        /// </summary>
        public static string GenerateDataGridTemplateButtonColumn(this DataGridTemplateButtonColumn dataGridTemplateButtonColumn)
        {
            return $"Template=\"{{StaticResource {dataGridTemplateButtonColumn.Template}}}\" " +
                   $"Content=\"{dataGridTemplateButtonColumn.Text}\" " +
                   "Cursor=\"Hand\" ";
        }

        /// <summary>
        /// Closes the opening tag itself with "Cursor="Hand" &gt;". It then emits a Button.Template
        /// child whose ControlTemplate draws only the image, so the caller must not expect the tag
        /// to be still open.
        /// </summary>
        public static string GenerateDataGridImageButtonColumn(this DataGridImageButtonColumn dataGridImageButtonColumn)
        {
            return "Cursor=\"Hand\" >\r\n" + 
                   "                  <Button.Template>\r\n" +
                   "                    <ControlTemplate>\r\n" +
                  $"                        <Image Source=\"{dataGridImageButtonColumn.ImageSource}\" SnapsToDevicePixels=\"True\" RenderOptions.EdgeMode=\"Aliased\" RenderOptions.BitmapScalingMode=\"HighQuality\"/>\r\n" +
                   "                    </ControlTemplate>\r\n" +
                   "                  </Button.Template>" + Environment.NewLine;
        }

        /// <summary>
        /// Returns the start of an element, "&lt;Control" plus alignment, margin and optional size,
        /// with no closing "&gt;", so callers append more attributes before closing it.
        /// </summary>
        public static string GenerateStandardColumn(this DataGridColumn column)
        {
            string width = string.Empty;
            string height = string.Empty;

            // A null width or height leaves an empty string, so the attribute is omitted and only
            // a stray space remains.
            if (column.ControlWidth != null)
            {
                width = $"Width=\"{column.ControlWidth}\"";
            }

            if (column.ControlHeight != null)
            {
                height = $"Height=\"{column.ControlHeight}\"";
            }

            return $"<{column.Control} " +
                   $"VerticalAlignment=\"{column.VerticalAlignment}\" " +
                   $"HorizontalAlignment=\"{column.HorizontalAlignment}\" " +
                   $"Margin=\"{column.Margin}\" " +
                   $"{width} " +
                   $"{height} ";
        }

        /// <summary>
        /// Produces a read-only, wrapping text display; unlike the text box column it has no Mode
        /// or UpdateSourceTrigger.
        /// </summary>
        public static string GenerateDataGridColumn(this DataGridColumn column)
        {
            return $"Text=\"{{Binding {column.Binding}{StringFormatConverter(column)}}}\" " +
                   $"TextWrapping=\"Wrap\"";
        }

        /// <summary>
        /// Relies on a resource keyed ExpanderColumnTemplate and binds the toggle to the row's
        /// IsExpanded.
        /// </summary>
        public static string GenerateDataGridExpanderColumn(this DataGridExpanderColumn dataGridExpander)
        {
            return $"Template=\"{{StaticResource ExpanderColumnTemplate}}\" " +
                   $"IsChecked=\"{{Binding IsExpanded}}\" ";
        }

        public static string GenerateInfoControl(this DataGridColumn column, string columnText)
        {
            // With no Info path set, the markup is returned untouched and no wrapper is added.
            if (string.IsNullOrWhiteSpace(column.Info))
            {
                return columnText;
            }

            // Puts the column markup beside an info button in a WrapPanel. The command is taken
            // from Tag.OpenInfoCommand of the nearest ItemsControl, and the Info value is passed
            // as the parameter and shown as the tooltip. A DataTrigger collapses the icon when
            // that value is null.
            return $"    <WrapPanel VerticalAlignment=\"{column.VerticalAlignment}\" HorizontalAlignment=\"{column.HorizontalAlignment}\">                                \r\n" +
                   $"        {columnText}\r\n" +
                   $"        <Button Command=\"{{Binding Tag.OpenInfoCommand, RelativeSource={{RelativeSource Mode=FindAncestor, AncestorType=ItemsControl}}}}\" CommandParameter=\"{{Binding {column.Info}}}\" Cursor=\"Hand\">\r\n" +
                   $"            <Button.Template>\r\n" +
                   $"                <ControlTemplate>\r\n" +
                   $"                    <Image Source=\"/Resources/info.png\" RenderOptions.BitmapScalingMode=\"HighQuality\" RenderOptions.EdgeMode=\"Aliased\" SnapsToDevicePixels=\"True\" Margin=\"5,0\" Width=\"15\" ToolTip=\"{{Binding {column.Info}}}\">\r\n" +
                   $"                        <Image.Style>\r\n" +
                   $"                            <Style TargetType=\"Image\">\r\n" +
                   $"                                <Setter Property=\"Visibility\" Value=\"Visible\"/>\r\n" +
                   $"                                <Style.Triggers>\r\n" +
                   $"                                    <DataTrigger Binding=\"{{Binding {column.Info}}}\" Value=\"{{x:Null}}\">\r\n" +
                   $"                                        <Setter Property=\"Visibility\" Value=\"Collapsed\"/>\r\n" +
                   $"                                    </DataTrigger>\r\n" +
                   $"                                </Style.Triggers>\r\n" +
                   $"                            </Style>\r\n" +
                   $"                        </Image.Style>\r\n" +
                   $"                    </Image>\r\n" +
                   $"                </ControlTemplate>\r\n" +
                   $"            </Button.Template>\r\n" +
                   $"        </Button>\r\n" +
                   $"    </WrapPanel>";
        }

        /// <summary>
        /// For each button, writes a complete element: opening tag, type-specific attributes,
        /// optional visibility style, and closing tag. The leading "&gt;" closes a tag that the
        /// caller has already opened.
        /// </summary>
        public static string GenerateDataGridButtonsColumn(this DataGridButtonsColumn dataGridButtons)
        {
            string buttonsColumn = ">" + Environment.NewLine;

            foreach (DataGridButtonColumn dataGridButton in dataGridButtons.Buttons)
            {
                // DataGridImageButtonColumn is tested before DataGridTemplateButtonColumn. Each
                // subtype gets the generic command attributes plus its own fragment.
                if (dataGridButton is DataGridImageButtonColumn dataGridImageButton)
                {
                    buttonsColumn += $"{dataGridImageButton.GenerateStandardColumn()} {dataGridButton.GenerateDataGridButtonColumn()} {dataGridImageButton.GenerateDataGridImageButtonColumn()}>";
                }
                else
                {
                    // Buttons that are neither image nor template buttons get an opening tag with the
                    // standard attributes and command only.
                    if (dataGridButton is DataGridTemplateButtonColumn dataGridTemplateButton)
                    {
                        buttonsColumn += $"{dataGridTemplateButton.GenerateStandardColumn()}  {dataGridButton.GenerateDataGridButtonColumn()} {dataGridTemplateButton.GenerateDataGridTemplateButtonColumn()}>";
                    }
                    else
                    {
                        buttonsColumn += $"{dataGridButton.GenerateStandardColumn()} {dataGridButton.GenerateDataGridButtonColumn()}>";
                    }
                }

                // The style is added after the opening tag has been closed, so it becomes child
                // content of the button element.
                buttonsColumn += dataGridButton.SetVisibility();

                // The closing tag reuses Control, so it matches the name that
                // GenerateStandardColumn opened.
                buttonsColumn += $"</{dataGridButton.Control}>";
            }


            return buttonsColumn;
        }

        public static string SetVisibility(this DataGridColumn column)
        {
            // Both a condition path and a value are required; if either is missing the element
            // keeps its default visibility.
            if (string.IsNullOrWhiteSpace(column.VisibilityCondition) || string.IsNullOrWhiteSpace(column.VisibilityValue))
            {
                return string.Empty;
            }

            // The element is Collapsed by default and becomes Visible only when the bound
            // condition equals VisibilityValue. For example, condition "Status" with value
            // "Aberto" shows the element only for rows whose Status is Aberto.
            return $"{Environment.NewLine}\r\n" +
                   $"                  <{column.Control}.Style>\r\n" +
                   $"                    <Style TargetType=\"{column.Control}\">\r\n" +
                   $"                        <Setter Property=\"Visibility\" Value=\"Collapsed\"/>\r\n" +
                   $"                        <Style.Triggers>\r\n" +
                   $"                            <DataTrigger Binding=\"{{Binding {column.VisibilityCondition}}}\" Value=\"{column.VisibilityValue}\">\r\n" +
                   $"                                <Setter Property=\"Visibility\" Value=\"Visible\"/>\r\n" +
                   $"                            </DataTrigger>\r\n" +
                   $"                        </Style.Triggers>\r\n" +
                   $"                    </Style>\r\n" +
                   $"                  </{column.Control}.Style>";
        }


        /// <summary>
        /// Returns text meant to be appended inside a Binding. For example, StringFormat "N2" and
        /// Converter "MoedaConverter" give ", StringFormat=N2, Converter={StaticResource
        /// MoedaConverter}". When both are blank the result is an empty string.
        /// </summary>
        public static string StringFormatConverter(this DataGridColumn column)
        {
            return (!string.IsNullOrWhiteSpace(column.StringFormat) ? ", StringFormat=" + column.StringFormat : string.Empty) +
                   (!string.IsNullOrWhiteSpace(column.Converter) ? ", Converter={StaticResource " + column.Converter + "}" : string.Empty);
        }

        /// <summary>
        /// Any value other than None is written by its enum name into the helper mask attached
        /// property.
        /// </summary>
        private static string Mask(DataGridTextBoxColumn.MaskEnum mask)
        {
            return mask switch
            {
                DataGridTextBoxColumn.MaskEnum.None => string.Empty,
                _ => $"helper:TextBoxMaskBehavior.Mask=\"{mask}\"",
            };
        }
    }
}
