/*
 * A base description of a grid column as plain data, not a WPF column. Most settings are strings
 * that name a control, binding, converter or resource, for whatever builds the real column to use.
 * Control gives the element name to create, and each subclass overrides it with its own.
 */
using System.Windows;

namespace Single.Controls
{
    public class DataGridColumn
    {
        public DataGridColumn()
        {
            // Defaults: a one-star width share, stretch in both directions, a 5-unit margin on
            // every side, a binding to the row item itself through "Path=.", and a named
            // foreground converter.
            Width = new GridLength(1, GridUnitType.Star);
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            Margin = new Thickness(5);
            Binding = "Path=.";
            ForegroundConverter = "DataGridForegroundConverter";
        }

        /// <summary>
        /// The private setter means only a subclass override changes this name; the base always
        /// reports "TextBlock".
        /// </summary>
        public virtual string Control { get; private set; } = "TextBlock";
        public GridLength? Width { get; set; }
        public GridLength? ControlWidth { get; set; }
        public GridLength? ControlHeight { get; set; }
        public Thickness? Margin { get; set; }
        public string Header { get; set; }
        public string Binding { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public string StringFormat { get; set; }
        public string Converter { get; set; }
        public string Info { get; set; }
        public string Foreground { get; set; }
        public string ForegroundConverter { get; set; }
        public string VisibilityCondition { get; set; }
        public string VisibilityValue { get; set; }
        /// <summary>
        /// Defaults to "Page" unless a column sets it.
        /// </summary>
        public string AncestorType { get; set; } = "Page";
    }
}
