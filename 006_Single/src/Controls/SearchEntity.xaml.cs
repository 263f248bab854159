/*
 * Search control that keeps the base search behaviour unchanged and only hides the inner search
 * control's button once search info is set.
 */
using Dominio.Info;
using System.Windows;
using System.Windows.Controls;

namespace Single.Controls;

/// <summary>
/// Interaction logic for SearchEntity.xaml
/// </summary>
public partial class SearchEntity : SearchInfoControl
{
    public SearchEntity()
    {
        InitializeComponent();
    }

    public override void SetSearchInfo(Dominio.Info.ISearchInfo searchInfo)
    {
        base.SetSearchInfo(searchInfo);
        searchControl.HideButton = true; 

    }
}
