// Stand-in for AvalonEdit's TextEditor, written from 006_Single's callers: a multi-line TextBox.
// Syntax highlighting, line numbers and folding are display features and are not drawn.
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    /// <summary>Text editor: Text, TextChanged, Clear and IsReadOnly are the TextBox's own.</summary>
    public class TextEditor : TextBox
    {
        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Document = new TextDocument(this);
            TextArea = new TextArea();
        }

        public TextDocument Document { get; }

        public TextArea TextArea { get; }

        public HighlightingDefinition? SyntaxHighlighting { get; set; }

        public bool ShowLineNumbers { get; set; }

        public bool WordWrap
        {
            get => TextWrapping == TextWrapping.Wrap;
            set => TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap;
        }
    }
}

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>The editor's document: its text is the editor's text.</summary>
    public class TextDocument
    {
        private readonly TextBox editor;

        internal TextDocument(TextBox editor) => this.editor = editor;

        public string Text
        {
            get => editor.Text;
            set => editor.Text = value;
        }
    }
}

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>The editing area of a TextEditor (where folding is installed).</summary>
    public class TextArea
    {
        internal TextArea()
        {
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>A highlighting by name ("XML", "HTML"); XAML gives it as a string.</summary>
    [TypeConverter(typeof(HighlightingDefinitionTypeConverter))]
    public class HighlightingDefinition
    {
        public HighlightingDefinition(string name) => Name = name;

        public string Name { get; }
    }

    public class HighlightingDefinitionTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) =>
            value is string name ? new HighlightingDefinition(name) : base.ConvertFrom(context, culture, value);
    }
}

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>Folding of a TextArea; folds are not drawn here.</summary>
    public class FoldingManager
    {
        public static FoldingManager Install(TextArea textArea) => new FoldingManager();
    }

    /// <summary>Computes XML folds; as folds are not drawn here, updating them changes nothing visible.</summary>
    public class XmlFoldingStrategy
    {
        public void UpdateFoldings(FoldingManager manager, TextDocument document)
        {
        }
    }
}

namespace ICSharpCode.AvalonEdit.Search
{
    // Namespace only imported by 006_Single; no type of it is used.
    internal static class NamespaceMarker
    {
    }
}
