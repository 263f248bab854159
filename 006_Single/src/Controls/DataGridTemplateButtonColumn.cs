/*
 * A button column variant that adds button text and a template resource name, which defaults to
 * GreyButtonTemplate.
 */
using System;

namespace Single.Controls
{
    public class DataGridTemplateButtonColumn: DataGridButtonColumn
    {
        public string Text { get; set; }
        public string Template { get; set; } = "GreyButtonTemplate";
        public override string Control { get { return "Button"; } }
    }
}
