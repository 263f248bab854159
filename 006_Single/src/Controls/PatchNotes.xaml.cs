/*
 * Shows a version string and a list of notes inside a host grid, and closes by removing itself
 * from that grid and collapsing it, via the close button or Escape.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Single.Controls;

public partial class PatchNotes : UserControl
{
    public List<string> Notes { get; set; }
    public string Versao { get; set; }
    private Grid _father;

    public PatchNotes(Grid father, string versao, List<string> notes)
    {
        InitializeComponent();
        _father = father;
        Versao = versao;
        Notes = notes;

        // Binding paths resolve against this control's own properties.
        DataContext = this;
    }

    private void Close()
    {
        _father.Children.Remove(this);
        // The grid is collapsed after the removal.
        _father.Visibility = Visibility.Collapsed;
    }

    private void Close_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// The tunnelling preview event sees Escape before focused child controls can handle it.
    /// </summary>
    private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            Close();
        }
    }
}
