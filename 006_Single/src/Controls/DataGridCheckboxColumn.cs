/*
 * Describes a cell rendered as a CheckBox, with a HideHeader flag.
 */
using System;

namespace Single.Controls
{
    public class DataGridCheckboxColumn : DataGridColumn
    {
        public bool HideHeader { get; set; }
        public override string Control { get { return "CheckBox"; } }
    }
}
