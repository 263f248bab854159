// Stand-in for ChromeTabs, written from 006_Single's callers (View/Gerencial/Main.xaml.cs): a plain TabControl
// whose tab containers can be pinned, and which reports each prepared container with its model.
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace ChromeTabs
{
    /// <summary>
    /// TabControl (ItemsSource, SelectedItem as usual) raising ContainerItemPreparedForOverride for each tab. Each tab
    /// keeps its own content (one ContentPresenter per item, only the selected one shown), so a tab's page survives
    /// switching to another tab.
    /// </summary>
    public class ChromeTabControl : TabControl
    {
        private const string TemplateXaml =
            "<ControlTemplate TargetType=\"TabControl\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" +
            "<DockPanel><TabPanel DockPanel.Dock=\"Top\" IsItemsHost=\"True\"/><Grid Name=\"PART_Contents\"/></DockPanel></ControlTemplate>";

        private readonly Dictionary<object, ContentPresenter> _contents = new();
        private Grid? _host;

        public event EventHandler<ContainerOverrideEventArgs>? ContainerItemPreparedForOverride;

        public ChromeTabControl()
        {
            Template = (ControlTemplate)XamlReader.Parse(TemplateXaml);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _host = GetTemplateChild("PART_Contents") as Grid;
            UpdateContents();
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            UpdateContents();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            UpdateContents();
        }

        /// <summary>Adds a presenter for each new item, drops those of removed items, and shows the selected one.</summary>
        private void UpdateContents()
        {
            if (_host == null) return;
            foreach (var gone in _contents.Keys.Where(k => !Items.Contains(k)).ToList())
            {
                _host.Children.Remove(_contents[gone]);
                _contents.Remove(gone);
            }
            foreach (var item in Items)
            {
                if (!_contents.TryGetValue(item, out var presenter))
                {
                    presenter = new ContentPresenter { Content = item, ContentTemplate = ContentTemplate };
                    _contents[item] = presenter;
                    _host.Children.Add(presenter);
                }
                presenter.Visibility = Equals(item, SelectedItem) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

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
