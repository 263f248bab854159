/*
 * Lets the user pick whole months for one displayed year at a time, with one toggle per month, and
 * keeps those picks in the bound Meses collection of dates. When the user checks a toggle, the
 * last day of that month in Year is added to Meses. When the user unchecks one, the entry with
 * that year and month is removed. Either way SelectedDatesChangedCommand then runs with a null
 * parameter. Loading, moving to another year and a Reset of the collection work the other way and
 * set the toggles from Meses. While that happens, _changingYear is true, so the Checked and
 * Unchecked handlers return at once instead of writing back into Meses.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;

namespace Single.Controls;

/// <summary>
/// Lógica interna para MonthCalendar.xaml
/// </summary>
public partial class MonthCalendar : UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// Bound collection of selected months; entries are matched only by Year and Month, and entries
    /// added by this control fall on the month's last day.
    /// </summary>
    public static readonly DependencyProperty MesesProperty = DependencyProperty.Register("Meses", typeof(ObservableCollection<DateTime?>),
        typeof(MonthCalendar), new PropertyMetadata(null));

    /// <summary>
    /// Executed with a null parameter after each user check or uncheck, once Meses has already been
    /// updated.
    /// </summary>
    public static readonly DependencyProperty SelectedDatesChangedCommandProperty = DependencyProperty.Register("SelectedDatesChangedCommand",
        typeof(ICommand), typeof(MonthCalendar), new PropertyMetadata(null));

    /// <summary>
    /// Set by the first Loaded that finds Meses non-null, so reloading the control does not
    /// subscribe Meses_CollectionChanged a second time.
    /// </summary>
    private bool _firstLoad;

    private int year;

    /// <summary>
    /// True while toggles are changed from code; Checked and Unchecked return early while it is
    /// set.
    /// </summary>
    private bool _changingYear;

    public MonthCalendar()
    {
        InitializeComponent();

        Loaded += MonthCalendar_Loaded;

        // Displayed year starts at today's year; the toggles are filled from Meses only when
        // Loaded fires.
        Year = DateTime.Today.Year;
    }

    private void Meses_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Only Reset is handled; adds and removes, including the ones the toggles make, leave the
        // toggles as they are. Unlike Loaded and ChangeYear, this block does not set
        // _changingYear, so the toggle changes below are not suppressed by it.
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            UncheckAll();
            Year = DateTime.Today.Year;
            // After a Reset in, say, March, only mar is checked and Year is back to today's year.
            if (DefaultToCurrentMonth)
            {
                CheckMonth(DateTime.Today.Month);
            }
        }
    }

    private void MonthCalendar_Loaded(object sender, RoutedEventArgs e)
    {
        if (Meses is not null)
        {
            if (!_firstLoad)
            {
                Meses.CollectionChanged += Meses_CollectionChanged;
            }
            _firstLoad = true;

            // Keeps the toggles being checked from here from adding their dates to Meses a second
            // time.
            _changingYear = true;
            // At load only dates in the displayed Year check their month.
            foreach (var d in Meses)
            {
                if (d.HasValue && d.Value.Year == Year)
                {
                    CheckMonth(d.Value.Month);
                }
            }
            _changingYear = false;
        }
    }

    /// <summary>
    /// Maps a month number from 1 to 12 onto its toggle; any other number checks nothing. It does
    /// not set _changingYear, so callers decide whether the Checked handler reacts.
    /// </summary>
    private void CheckMonth(int month)
    {
        switch (month)
        {
            case 1:
                jan.IsChecked = true;
                break;
            case 2:
                fev.IsChecked = true;
                break;
            case 3:
                mar.IsChecked = true;
                break;
            case 4:
                abr.IsChecked = true;
                break;
            case 5:
                mai.IsChecked = true;
                break;
            case 6:
                jun.IsChecked = true;
                break;
            case 7:
                jul.IsChecked = true;
                break;
            case 8:
                ago.IsChecked = true;
                break;
            case 9:
                set.IsChecked = true;
                break;
            case 10:
                @out.IsChecked = true;
                break;
            case 11:
                nov.IsChecked = true;
                break;
            case 12:
                dez.IsChecked = true;
                break;
        }
    }

    public int Year
    {
        get => year;
        set
        {
            year = value;
            RaisePropertyChanged();
        }
    }
    /// <summary>
    /// When true, a Reset of Meses leaves the current month checked.
    /// </summary>
    public bool DefaultToCurrentMonth { get; set; }

    public ObservableCollection<DateTime?> Meses
    {
        get { return (ObservableCollection<DateTime?>)GetValue(MesesProperty); }
        set { SetValue(MesesProperty, value); }
    }

    public ICommand SelectedDatesChangedCommand
    {
        get { return (ICommand)GetValue(SelectedDatesChangedCommandProperty); }
        set { SetValue(SelectedDatesChangedCommandProperty, value); }
    }

    public new event PropertyChangedEventHandler? PropertyChanged;
    protected void RaisePropertyChanged([CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    private void PreviousYearClick(object sender, RoutedEventArgs e)
    {
        // Year changes first so that ChangeYear and later Checked/Unchecked lookups use the new
        // year.
        Year--;
        ChangeYear(Year);
    }
    private void UncheckAll()
    {
        jan.IsChecked = false;
        fev.IsChecked = false;
        mar.IsChecked = false;
        abr.IsChecked = false;
        mai.IsChecked = false;
        jun.IsChecked = false;
        jul.IsChecked = false;
        ago.IsChecked = false;
        set.IsChecked = false;
        @out.IsChecked = false;
        nov.IsChecked = false;
        dez.IsChecked = false;
    }
    /// <summary>
    /// Clears every toggle, then checks one toggle per month that has a date in Meses in the given
    /// year. Dates from other years stay in Meses but are not shown. The whole run happens under
    /// _changingYear, so none of it edits Meses.
    /// </summary>
    private void ChangeYear(int year)
    {
        _changingYear = true;
        UncheckAll();
        // ToList takes the matches before any toggle changes.
        foreach (var selecteddate in Meses.Where(x => x.Value.Year == year).ToList())
        {
            if (selecteddate.HasValue)
            {
                if (selecteddate.Value.Month is 1)
                {
                    jan.IsChecked = true;
                }
                if (selecteddate.Value.Month is 2)
                {
                    fev.IsChecked = true;
                }
                if (selecteddate.Value.Month is 3)
                {
                    mar.IsChecked = true;
                }
                if (selecteddate.Value.Month is 4)
                {
                    abr.IsChecked = true;
                }
                if (selecteddate.Value.Month is 5)
                {
                    mai.IsChecked = true;
                }
                if (selecteddate.Value.Month is 6)
                {
                    jun.IsChecked = true;
                }
                if (selecteddate.Value.Month is 7)
                {
                    jul.IsChecked = true;
                }
                if (selecteddate.Value.Month is 8)
                {
                    ago.IsChecked = true;
                }
                if (selecteddate.Value.Month is 9)
                {
                    set.IsChecked = true;
                }
                if (selecteddate.Value.Month is 10)
                {
                    @out.IsChecked = true;
                }
                if (selecteddate.Value.Month is 11)
                {
                    nov.IsChecked = true;
                }
                if (selecteddate.Value.Month is 12)
                {
                    dez.IsChecked = true;
                }
            }
        }
        _changingYear = false;
    }

    private void NextYearClick(object sender, RoutedEventArgs e)
    {
        Year++;
        ChangeYear(Year);
    }

    /// <summary>
    /// Runs when the user unchecks a month toggle; the month is found by comparing the sender by
    /// reference against the twelve toggles.
    /// </summary>
    private void Unchecked(object sender, RoutedEventArgs e)
    {
        if (_changingYear) return;
        int month = 0;
        if (sender == jan)
        {
            month = 1;
        }
        if (sender == fev)
        {
            month = 2;
        }
        if (sender == mar)
        {
            month = 3;
        }
        if (sender == abr)
        {
            month = 4;
        }
        if (sender == mai)
        { 
            month = 5;
        }
        if (sender == jun)
        {
            month = 6;
        }
        if (sender == jul)
        {
            month = 7;
        }
        if (sender == ago)
        {
            month = 8;
        }
        if (sender == set)
        {
            month = 9;
        }
        if (sender == @out)
        {
            month = 10;
        }
        if (sender == nov)
        {
            month = 11;
        }
        if (sender == dez)
        {
            month = 12;
        }
        // The day is ignored, so a date on day 15 of March matches mar whenever its year equals
        // Year; SingleOrDefault gives null when nothing matches.
        var selecDate = Meses?.Where(x => x.Value.Year == Year && x.Value.Month == month).SingleOrDefault();
        if (selecDate is not null)
        {
            Meses?.Remove(selecDate);
        }
        SelectedDatesChangedCommand?.Execute(null);
    }
    /// <summary>
    /// Runs when the user checks a month toggle; the month is found the same way as in Unchecked.
    /// </summary>
    private void Checked(object sender, RoutedEventArgs e)
    {
        if (_changingYear) return;
        int month = 0;
        if (sender == jan)
        {
            month = 1;
        }
        if (sender == fev)
        {
            month = 2;
        }
        if (sender == mar)
        {
            month = 3;
        }
        if (sender == abr)
        {
            month = 4;
        }
        if (sender == mai)
        {
            month = 5;
        }
        if (sender == jun)
        {
            month = 6;
        }
        if (sender == jul)
        {
            month = 7;
        }
        if (sender == ago)
        {
            month = 8;
        }
        if (sender == set)
        {
            month = 9;
        }
        if (sender == @out)
        {
            month = 10;
        }
        if (sender == nov)
        {
            month = 11;
        }
        if (sender == dez)
        {
            month = 12;
        }
        // Stores the month as its last day: checking fev in a leap year adds day 29, in other
        // years day 28.
        Meses?.Add(new DateTime(Year, month, DateTime.DaysInMonth(Year, month)));
        SelectedDatesChangedCommand?.Execute(null);
    }
}
