/*
 * Describes a ComboBox cell whose ItemsSource is given as a string.
 */
using System;

namespace Single.Controls
{
    public class DataGridComboBoxColumn : DataGridColumn
    {
        public string ItemsSource { get; set; }
        public override string Control { get { return "ComboBox"; } }
    }
}
