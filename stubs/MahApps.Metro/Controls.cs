// Stand-in for MahApps.Metro's controls: plain WPF controls with the members 006_Single's XAML and code use.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>A plain Window (base of the PDV product window).</summary>
    public class MetroWindow : Window
    {
    }

    /// <summary>A focusable button shown as a tile.</summary>
    public class Tile : Button
    {
    }

    /// <summary>A plain ProgressBar.</summary>
    public class MetroProgressBar : ProgressBar
    {
    }

    /// <summary>A busy indicator, visible only while IsActive is true.</summary>
    public class ProgressRing : ProgressBar
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(ProgressRing),
                new PropertyMetadata(true, (d, e) => ((ProgressRing)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public ProgressRing()
        {
            IsIndeterminate = true;
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }
    }

    /// <summary>Owner of the Watermark attached property set on text boxes (the hint text; not drawn here).</summary>
    public static class TextBoxHelper
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.RegisterAttached("Watermark", typeof(string), typeof(TextBoxHelper),
                new PropertyMetadata(null));

        public static string GetWatermark(DependencyObject obj) => (string)obj.GetValue(WatermarkProperty);

        public static void SetWatermark(DependencyObject obj, string value) => obj.SetValue(WatermarkProperty, value);
    }
}

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>Only imported by 006_Single (`using static`); none of its members is called.</summary>
    public static class DialogManager
    {
    }
}

namespace MahApps.Metro.IconPacks
{
    // Namespace only imported by 006_Single; no type of it is used.
    internal static class NamespaceMarker
    {
    }
}
