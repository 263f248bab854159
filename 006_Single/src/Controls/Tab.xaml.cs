/*
 * Hosts a navigation frame for one TabItem. When a TabItem is bound to a frame with no content,
 * the frame navigates to the page named by the description of TabItem.Page and records itself in
 * TabItem.Frame. A TabItem without a Page sends the frame to the dashboard view instead. After
 * each load, any pending LinkPage or LinkEntity on the TabItem is applied once and then cleared.
 */
using System;
using System.Windows;
using Single.Extensions;
using Single.ModelView;

namespace Single.Controls;

public partial class Tab
{
    public static readonly DependencyProperty TabItemProperty =
        DependencyProperty.Register("TabItem", typeof(TabItem), typeof(Tab),
            new PropertyMetadata(null, TabItemChanged));
    public TabItem TabItem
    {
        get => (TabItem)GetValue(TabItemProperty);
        set => SetValue(TabItemProperty, value);
    }

    public Tab()
    {
        InitializeComponent();
        frame.NavigationService.LoadCompleted += NavigationService_LoadCompleted;
    }

    private void NavigationService_LoadCompleted(object? sender, System.Windows.Navigation.NavigationEventArgs e)
    {
        // Navigation finishes later, so when the linked page's own LoadCompleted fires, LinkPage
        // is already null and any pending LinkEntity is applied to that page.
        if (TabItem.LinkPage != null)
            frame.NavigationService.Navigate(new Uri(TabItem.LinkPage, UriKind.RelativeOrAbsolute));

        if (TabItem.LinkPage == null && TabItem.LinkEntity != null)
        {
            try
            {
                var page = frame.NavigationService.Content as System.Windows.Controls.Page;
                // Assigns LinkEntity through reflection to a property named Entity on the page's
                // DataContext. Any failure, such as a missing page, DataContext or property, is
                // caught and ignored.
                page.DataContext.GetType().GetProperty("Entity")
                    .SetValue(page.DataContext, TabItem.LinkEntity);
            }
            catch (Exception)
            {
                
            }
            TabItem.LinkEntity = null;
        }
        
        TabItem.LinkPage = null;
    }

    private static void TabItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var tab = (Tab)d;
        var tabItem = (TabItem)e.NewValue;

        //Navigate to home page when open a new tab
        if (tab.frame.NavigationService.Content == null && tabItem != null)
        {
            if (tabItem.Page != null)
            {
                tab.frame.NavigationService.Navigate(new Uri(tabItem.Page.Value.GetDescriptionFromEnum(), UriKind.RelativeOrAbsolute));
                tabItem.Frame = tab.frame;
                return;
            }
        }
        
        //Navigate to last page when switching tabs
        if (tabItem != null)
        {
            // If Page is set and the frame already shows content, the frame keeps its current
            // page.
            if (tabItem.Page == null)
            {
                tab.frame.NavigationService.Navigate(new Uri("View/Gerencial/Dashboard.xaml", UriKind.RelativeOrAbsolute));
            }
        }
    }
}
