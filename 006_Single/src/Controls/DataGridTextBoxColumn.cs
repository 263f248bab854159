/*
 * Describes an editable TextBox cell. It adds content alignment, an input mask choice and an
 * update trigger choice, with Mask defaulting to None and SourceTrigger to Default.
 */
using System.Windows;

namespace Single.Controls
{
    public class DataGridTextBoxColumn : DataGridColumn
    {
        /// <summary>
        /// Member names match those of WPF's UpdateSourceTrigger values.
        /// </summary>
        public enum SourceTriggerEnum
        {
            Default,
            Explicit,
            LostFocus,
            PropertyChanged
        }
        public enum MaskEnum
        {
            None,
            Decimal,
            Integer
        }

        public HorizontalAlignment HorizontalContentAlignment { get; set; }
        public MaskEnum Mask { get; set; } = MaskEnum.None;
        public SourceTriggerEnum SourceTrigger { get; set; } = SourceTriggerEnum.Default;
        public override string Control { get { return "TextBox"; } }
    }
}
