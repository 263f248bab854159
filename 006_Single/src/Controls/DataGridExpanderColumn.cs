/*
 * Describes a ToggleButton cell that carries its own nested column list. Columns starts empty,
 * Items is held as a string, and Expanded is a plain flag.
 */
using System;
using System.Collections.Generic;

namespace Single.Controls
{
    public class DataGridExpanderColumn: DataGridColumn
    {
        public DataGridExpanderColumn()
        {
            Columns = new List<DataGridColumn>();
        }

        public override string Control { get { return "ToggleButton"; } }
        public bool Expanded { get; set; }
        public string Items { get; set; }
        public List<DataGridColumn> Columns { get; set; }
    }
}
