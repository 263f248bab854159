/*
 * A window that lists log entries, sized to half the primary screen's height and 40% of its width.
 * Escape or the close button closes it.
 */
using Dominio.Log;
using System.Windows;
using System.Windows.Input;

namespace Single.Controls;

/// <summary>
/// Lógica interna para LogViewer.xaml
/// </summary>
public partial class LogViewer : Window
{
    public LogViewer(List<LogEntry> log, bool isSuperLog)
    {
        this.InitializeComponent();
        var h = SystemParameters.PrimaryScreenHeight;
        var w = SystemParameters.PrimaryScreenWidth;
        Height = h * 0.5;
        Width = w * 0.4;
        IsSuperLog = isSuperLog;
        // The entries are copied into a new list, so later changes to the caller's list do not
        // reach the bound view.
        Log = log.ToList();
        DataContext = this;
    }

    public List<LogEntry> Log { get; set; }
    public bool IsSuperLog { get; set; }

    private void window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            Close();
        }
    }

    private void Close_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
