/*
 * Describes a cell that lays out several button columns in a WrapPanel, starting with an empty
 * Buttons list.
 */
using System.Collections.Generic;

namespace Single.Controls
{
    public class DataGridButtonsColumn : DataGridColumn
    {
        public DataGridButtonsColumn()
        {
            Buttons = new List<DataGridButtonColumn>();
        }

        public List<DataGridButtonColumn> Buttons { get; set; }

        public override string Control { get { return "WrapPanel"; } }
    }
}
