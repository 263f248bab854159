/*
 * Describes a cell rendered with the CurrencyTextBox control under the local prefix.
 */
using System;

namespace Single.Controls
{
    public class DataGridCurrencyColumn : DataGridColumn
    {
        public override string Control { get { return "local:CurrencyTextBox"; } }
    }
}
