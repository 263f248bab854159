/*
 * Describes a cell rendered with the DateTextPicker control under the local prefix.
 */
using System;

namespace Single.Controls
{
    public class DataGridDateColumn : DataGridColumn
    {
        public override string Control { get { return "local:DateTextPicker"; } }
    }
}
