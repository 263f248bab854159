/*
 * A button column variant that adds an image source and a source converter name, both held as
 * strings.
 */
using System;

namespace Single.Controls
{
    public class DataGridImageButtonColumn : DataGridButtonColumn
    {
        public string ImageSource { get; set; }
        public string SourceConverter { get; set; }
        public override string Control { get { return "Button"; } }
    }
}
