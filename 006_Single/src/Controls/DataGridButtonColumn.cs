/*
 * Describes a button cell whose command is given by name as text.
 */
namespace Single.Controls
{
    public class DataGridButtonColumn : DataGridColumn
    {
        public override string Control { get { return "Button"; } }
        public string Command { get; set; }
    }
}
