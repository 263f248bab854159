/*
 * Draws a row of numbered page buttons inside a scroll viewer and marks the current page through
 * each page's IsSelected flag. Setting PageCount rebuilds Pages from 1 to PageCount and selects
 * page 1; setting CurrentPage selects the page with that number. The first, last, previous, next
 * and number buttons scroll the row and move the selection through SelectNumber. These handlers
 * change only the IsSelected flags: they do not set CurrentPage or execute any of the command
 * properties, which are exposed for binding.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Single.Model;
using System.ComponentModel;
using System.Windows.Input;

namespace Single.Controls;

/// <summary>
/// Interação lógica para Pagination.xaml
/// </summary>
public partial class Pagination : UserControl, INotifyPropertyChanged
{
    #region "Properties"
    /// <summary>
    /// Rebuilds Pages when the value changes; setting it to its current value raises no callback,
    /// so the pages stay as they are.
    /// </summary>
    public static readonly DependencyProperty PageCountProperty = DependencyProperty.Register("PageCount", typeof(int), typeof(Pagination),
        new PropertyMetadata(new PropertyChangedCallback(PageCountChanged)));

    /// <summary>
    /// Selects the page with the new number; a number with no matching page leaves no page
    /// selected.
    /// </summary>
    public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register("CurrentPage", typeof(int), typeof(Pagination),
        new PropertyMetadata(new PropertyChangedCallback(CurrentPageChanged)));

    public static readonly DependencyProperty FirstPageCommandProperty = DependencyProperty.Register("FirstPageCommand", typeof(ICommand),
        typeof(Pagination),new PropertyMetadata(null));

    public static readonly DependencyProperty LastPageCommandProperty = DependencyProperty.Register("LastPageCommand", typeof(ICommand),
        typeof(Pagination), new PropertyMetadata(null));

    public static readonly DependencyProperty NextPageCommandProperty = DependencyProperty.Register("NextPageCommand", typeof(ICommand), 
        typeof(Pagination), new PropertyMetadata(null));

    public static readonly DependencyProperty PreviousPageCommandProperty = DependencyProperty.Register("PreviousPageCommand", typeof(ICommand),
        typeof(Pagination), new PropertyMetadata(null));

    public static readonly DependencyProperty NavigateCommandProperty = DependencyProperty.Register("NavigateCommand", typeof(ICommand),
        typeof(Pagination), new PropertyMetadata(null));

    /// <summary>
    /// Width of 295 is used until a binding or setter replaces it.
    /// </summary>
    public static readonly DependencyProperty WidthPagesProperty = DependencyProperty.Register("WidthPages", typeof(int), typeof(Pagination),
        new PropertyMetadata(295));


    /// <summary>
    /// Null until PageCount first changes, which is why SelectNumber checks for null.
    /// </summary>
    private ObservableCollection<SearchPage> pages;

    #endregion
    #region "Construtor"
    public Pagination()
    {
        InitializeComponent();   
    }
    #endregion

    #region "Methods"
    /// <summary>
    /// Builds a fresh collection, for example pages 1, 2, 3 and 4 for a PageCount of 4, and selects
    /// page 1 even if CurrentPage holds another value. A PageCount of zero or less gives an empty
    /// collection.
    /// </summary>
    private void GeneratePages()
    {
        // Assigning through the property raises PropertyChanged, so bindings switch to the new
        // collection.
        Pages = new ObservableCollection<SearchPage>();
        for (int i = 1; i <= PageCount; i++)
        {
            Pages.Add(new SearchPage
            {
                Numero = i,
            });
        }
        SelectNumber(1);
    }
    #endregion
    #region "Public Properties"
    public ObservableCollection<SearchPage> Pages
    {
        get => pages;
        set
        {
            pages = value;
            RaisePropertyChanged();
        }
    }
    public int PageCount {
        get { return (int)GetValue(PageCountProperty); }
        set { SetValue(PageCountProperty, value); }
    }

    public int CurrentPage
    {
        get { return (int)GetValue(CurrentPageProperty); }
        set { SetValue(CurrentPageProperty, value); }
    }

    public ICommand FirstPageCommand
    {
        get { return (ICommand)GetValue(FirstPageCommandProperty); }
        set { SetValue(FirstPageCommandProperty, value); }
    }

    public ICommand LastPageCommand
    {
        get { return (ICommand)GetValue(LastPageCommandProperty); }
        set { SetValue(LastPageCommandProperty, value); }
    }
    public ICommand NextPageCommand
    {
        get { return (ICommand)GetValue(NextPageCommandProperty); }
        set { SetValue(NextPageCommandProperty, value); }
    }

    public ICommand PreviousPageCommand
    {
        get { return (ICommand)GetValue(PreviousPageCommandProperty); }
        set { SetValue(PreviousPageCommandProperty, value); }
    }

    public ICommand NavigateCommand
    {
        get { return (ICommand)GetValue(NavigateCommandProperty); }
        set { SetValue(NavigateCommandProperty, value); }
    }

    public int WidthPages
    {
        get { return (int)GetValue(WidthPagesProperty); }
        set { SetValue(WidthPagesProperty, value); }
    }
    #endregion
    #region "Dependency Props"
    private static void PageCountChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        ((Pagination)sender).GeneratePages();
    }

    private static void CurrentPageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        ((Pagination)sender).SelectNumber((int)e.NewValue);
    }
    #endregion

    #region "Events"    
    private void First_Click(object sender, RoutedEventArgs e)
    {
        scroll.ScrollToLeftEnd();
        SelectNumber(1);
    }

    private void Last_Click(object sender, RoutedEventArgs e)
    {
        scroll.ScrollToRightEnd();
        // Pages.Count equals the last page number because pages are numbered from 1 with no gaps.
        SelectNumber(Pages.Count);
    }

    private void Previous_Click(object sender, RoutedEventArgs e)
    {
        scroll.LineLeft();
        // The selection moves from the selected page, not from CurrentPage; if nothing is
        // selected, the click only scrolls.
        var page = Pages.Where(x => x.IsSelected).FirstOrDefault();
        if (page is not null)
        {
            SelectNumber(page.Numero - 1);
        }
    }

    private void Next_Click(object sender, RoutedEventArgs e)
    {
        scroll.LineRight();
        var page = Pages.Where(x => x.IsSelected).FirstOrDefault();
        if (page is not null)
        {
            SelectNumber(page.Numero + 1);
        }
    }

    private void Number_Click(object sender, RoutedEventArgs e)
    {
        var selectedpage = Pages.Where(x => x.IsSelected).FirstOrDefault();
        if (selectedpage is not null)
        {
            selectedpage.IsSelected = false;
        }
        // Each number button's DataContext is the SearchPage it was generated for.
        var numberpage = (SearchPage)(sender as Button).DataContext;
        SelectNumber(numberpage.Numero);
    }
    #endregion
    /// <summary>
    /// Clears the first selected page, then selects the page whose Numero equals number; if no page
    /// has that number, none is left selected. Returns at once while Pages is still null.
    /// </summary>
    private void SelectNumber(int number)
    {
        if (Pages == null) return;
        var selected = Pages.Where(x => x.IsSelected).FirstOrDefault();
        if(selected is not null)
        {
            selected.IsSelected = false;
        }
        var page = Pages.Where(x => x.Numero == number).FirstOrDefault();
        if (page is not null)
        {
            page.IsSelected = true;
        }
    }

    /// <summary>
    /// Raised for Pages only; the dependency properties notify through the property system.
    /// </summary>
    public new event PropertyChangedEventHandler? PropertyChanged;
    protected void RaisePropertyChanged([CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
