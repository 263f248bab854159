// Stand-in for ChromeTabs, written from 006_Single's callers (View/Gerencial/Main.xaml.cs): a plain TabControl
// whose tab containers can be pinned, and which reports each prepared container with its model.
using System.Windows;
using System.Windows.Controls;

namespace ChromeTabs
{
    /// <summary>TabControl (ItemsSource, SelectedItem as usual) raising ContainerItemPreparedForOverride for each tab.</summary>
    public class ChromeTabControl : TabControl
    {
        public event EventHandler<ContainerOverrideEventArgs>? ContainerItemPreparedForOverride;

        protected override DependencyObject GetContainerForItemOverride() => new ChromeTabItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is ChromeTabItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ContainerItemPreparedForOverride?.Invoke(this, new ContainerOverrideEventArgs(element as ChromeTabItem, item));
        }
    }

    /// <summary>A tab that can be pinned.</summary>
    public class ChromeTabItem : TabItem
    {
        public static readonly DependencyProperty IsPinnedProperty =
            DependencyProperty.Register(nameof(IsPinned), typeof(bool), typeof(ChromeTabItem), new PropertyMetadata(false));

        public bool IsPinned
        {
            get => (bool)GetValue(IsPinnedProperty);
            set => SetValue(IsPinnedProperty, value);
        }
    }

    /// <summary>A tab container just prepared for its model (the item of ItemsSource).</summary>
    public class ContainerOverrideEventArgs : EventArgs
    {
        public ContainerOverrideEventArgs(ChromeTabItem? tabItem, object model)
        {
            TabItem = tabItem;
            Model = model;
        }

        /// <summary>Set by a handler that has prepared the container itself.</summary>
        public bool Handled { get; set; }

        public ChromeTabItem? TabItem { get; }

        public object Model { get; }
    }
}
