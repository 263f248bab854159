/*
 * Month and year calendar control. In month mode it shows a 42-cell grid of Day items, and in year
 * mode it shows twelve Month items, with one of two grids visible at a time. Values bound to
 * SelectedDate, SelectedDates and CheckedDates enter through dependency-property callbacks, which
 * move CurrentDate to the first of the relevant month and mark the matching Day items. Clicks
 * leave through SelectDayCommand, which writes those same properties back. CurrentDate and the
 * mode are the shared state: SetCurrentDate rebuilds the collection for the current mode and
 * refreshes Title, so every navigation path funnels through it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace Single.Controls;

public partial class SingleCalendar : INotifyPropertyChanged
{
    public RelayCommand<Day> SelectDayCommand { get; set; }
    public RelayCommand<Month> SelectMonthCommand { get; set; }

    /// <summary>
    /// When true, the next button is hidden on the current month or year and NextClick refuses to
    /// pass today's month. It is a plain property read at SetCurrentDate and NextClick time, so
    /// changing it later takes effect on the next navigation.
    /// </summary>
    public bool MaxDateToday { get; set; }

    public ObservableCollection<Day>? Days { get; set; }
    public ObservableCollection<Month>? Months { get; set; }

    /// <summary>
    /// Defaults to Month (0), so before Loaded runs, SetCurrentDate already builds the day grid.
    /// </summary>
    private CalendarMode _calendarMode;

    private string title;

    /// <summary>
    /// Loaded can fire again when the control re-enters the visual tree, so this flag limits the
    /// initial mode setup to one pass.
    /// </summary>
    private bool _firstLoad = true;

    public event PropertyChangedEventHandler? PropertyChanged;
    protected void RaisePropertyChanged([CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    public string Title
    {
        get { return title; }
        set
        {
            title = value;
            RaisePropertyChanged();
        }
    }

    public DateTime CurrentDate
    {
        get { return (DateTime)GetValue(CurrentDateProperty); }
        set { SetValue(CurrentDateProperty, value); }
    }

    public static readonly DependencyProperty CurrentDateProperty =
        DependencyProperty.Register("CurrentDate", typeof(DateTime), typeof(SingleCalendar));

    public DateTime? SelectedDate
    {
        get { return (DateTime?)GetValue(SelectedDateProperty); }
        set { SetValue(SelectedDateProperty, value); }
    }

    public static readonly DependencyProperty SelectedDateProperty =
        DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(SingleCalendar),
            new FrameworkPropertyMetadata(SelectedDateChanged));
    /// <summary>
    /// A null value changes nothing. A date moves the view to its month, which rebuilds Days with
    /// IsSelected already computed. In single mode it then clears every mark and re-marks the
    /// matching cell.
    /// </summary>
    private static void SelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var calendar = (SingleCalendar)d;
        
        var selectedDate = (DateTime?)e.NewValue;

        if (selectedDate != null)
        {
            calendar.SetCurrentDate(
                new DateTime(selectedDate.Value.Year, selectedDate.Value.Month, 1));
            if (!calendar.MultiSelection) calendar.UnselectAll();
            calendar.SelectDate();
        }
    }

    public bool MultiSelection
    {
        get { return (bool)GetValue(MultiSelectionProperty); }
        set { SetValue(MultiSelectionProperty, value); }
    }

    public static readonly DependencyProperty MultiSelectionProperty =
        DependencyProperty.Register("MultiSelection", typeof(bool), typeof(SingleCalendar),
            new FrameworkPropertyMetadata(MultiSelectionChanged));
    /// <summary>
    /// Only switching multi-selection off does anything. It reduces SelectedDates to just
    /// SelectedDate, in place when a list exists, and unmarks every other selected Day.
    /// </summary>
    private static void MultiSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (!(bool)e.NewValue)
        {
            var calendar = (SingleCalendar)d; 
            calendar.SelectedDates?.Clear();
            // Assigning a new list here raises SelectedDatesChanged with an empty list, which
            // unselects all days.
            calendar.SelectedDates ??= new List<DateTime>();
            if (calendar.SelectedDate != null) calendar.SelectedDates.Add(calendar.SelectedDate.Value);
            calendar.Days
                .Where(x => x.IsSelected && x.DayInMonth != calendar.SelectedDate)
                .ToList()
                .ForEach(x => x.IsSelected = false);
        }
    }

    public ICommand ChangeModeCommand
    {
        get { return (ICommand)GetValue(ChangeModeCommandProperty); }
        set { SetValue(ChangeModeCommandProperty, value); }
    }

    public static readonly DependencyProperty ChangeModeCommandProperty =
        DependencyProperty.Register("ChangeModeCommand", typeof(ICommand), typeof(SingleCalendar));



    public IList<DateTime>? SelectedDates
    {
        get { return (IList<DateTime>)GetValue(SelectedDatesProperty); }
        set { SetValue(SelectedDatesProperty, value); }
    }

    public static readonly DependencyProperty SelectedDatesProperty =
        DependencyProperty.Register("SelectedDates", typeof(IList<DateTime>), typeof(SingleCalendar),
            new FrameworkPropertyMetadata(SelectedDatesChanged));
    /// <summary>
    /// Fires only when a different list instance is assigned. The in-place Add, Remove and Clear
    /// calls made elsewhere in this class never reach it. A non-empty list moves the view to the
    /// month of its first entry before marking cells.
    /// </summary>
    private static void SelectedDatesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var calendar = (SingleCalendar)d;
        var selectedDates = (IList<DateTime>)e.NewValue;

        if (selectedDates is { Count: > 0 })
        {
            calendar.SetCurrentDate(
                new DateTime(selectedDates.FirstOrDefault().Year, selectedDates.FirstOrDefault().Month, 1));
            calendar.SelectDates();
        }
        else
        {
            calendar.UnselectAll();
        }
    }

    public IList<DateTime>? CheckedDates
    {
        get { return (IList<DateTime>)GetValue(CheckedDatesProperty); }
        set { SetValue(CheckedDatesProperty, value); }
    }

    public static readonly DependencyProperty CheckedDatesProperty =
        DependencyProperty.Register("CheckedDates", typeof(IList<DateTime>), typeof(SingleCalendar),
            new FrameworkPropertyMetadata(CheckedDatesChanged));
    /// <summary>
    /// Unlike SelectedDatesChanged, this does not move the view; it only re-marks the cells
    /// currently in Days.
    /// </summary>
    private static void CheckedDatesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var calendar = (SingleCalendar)d;
        var checkedDates = (IList<DateTime>)e.NewValue;

        if (checkedDates?.Count > 0)
        {
            calendar.CheckDates();
        }
        else
        {
            calendar.UncheckAll();
        }
    }

    /// <summary>
    /// Days and Months must exist before SelectedDate is assigned, because that assignment runs
    /// SelectedDateChanged, which builds and scans Days. DataContext is the control itself, so the
    /// XAML binds to these properties directly.
    /// </summary>
    public SingleCalendar()
    {
        InitializeComponent();
        
        SelectDayCommand = new RelayCommand<Day>(SelectDay);
        SelectMonthCommand = new RelayCommand<Month>(SelectMonth);
        Loaded += SingleCalendar_Loaded;
        Days = new ObservableCollection<Day>();
        Months = new ObservableCollection<Month>();
        DataContext = this;
        SelectedDate = DateTime.Today;
    }

    private void SingleCalendar_Loaded(object sender, RoutedEventArgs e)
    {
        if (_firstLoad)
        {
            _firstLoad = false;
            // If CurrentDate already holds this month, this call returns early. The forced rebuild
            // inside SetCalendarMode then still recreates the grid, picking up properties such as
            // MaxDateToday that were set after construction.
            SetCurrentDate(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1));
            SetCalendarMode(CalendarMode.Month);
        }
    }

    /// <summary>
    /// Shows the matching grid and then forces a rebuild with the override flag, because the date
    /// is unchanged but the other collection must be filled for the new mode.
    /// </summary>
    private void SetCalendarMode(CalendarMode calendarMode)
    {
        switch (calendarMode)
        {
            case CalendarMode.Month:
                MonthGrid.Visibility = Visibility.Visible;
                YearGrid.Visibility = Visibility.Hidden;
                
                break;
            case CalendarMode.Year:
                MonthGrid.Visibility = Visibility.Hidden;
                YearGrid.Visibility = Visibility.Visible;
                
                break;
        }
        _calendarMode = calendarMode;
        SetCurrentDate(CurrentDate,true);
        SetTitle();
    }

    private void SetTitle()
    {
        // Both patterns use the current culture: month mode gives full month name, comma and
        // four-digit year, while year mode gives the year alone.
        if (_calendarMode == CalendarMode.Month)
        {
            Title = $"{CurrentDate:MMMM, yyyy}";
        }
        if (_calendarMode == CalendarMode.Year)
        {
            Title = $"{CurrentDate:yyyy}";
        }
    }

    /// <summary>
    /// Callers pass the first day of a month, and SetMonth relies on that to count leading blank
    /// cells. An unchanged date is skipped unless overrideCurrentDate is set. The next button is
    /// touched only when MaxDateToday is true, so otherwise it keeps whatever visibility it had.
    /// </summary>
    private void SetCurrentDate(DateTime date,bool overrideCurrentDate = false)
    {
        if(date == CurrentDate && !overrideCurrentDate) return;

        CurrentDate = date;

        if (_calendarMode == CalendarMode.Month)
        {
            SetMonth();   
        }
        
        if (_calendarMode == CalendarMode.Year)
        {
            SetYear();
        }
        
        SetTitle();
        if (MaxDateToday)
            SetBtnNextVisibility();
    }

    private void SetBtnNextVisibility()
    {
        if ((_calendarMode == CalendarMode.Month && IsCurrentMonth(CurrentDate)) ||
            (_calendarMode == CalendarMode.Year && IsCurrentYear(CurrentDate)))
            btnNext.Visibility = Visibility.Hidden;
        else
            btnNext.Visibility = Visibility.Visible;
    }

    private bool IsCurrentMonth(DateTime date)
    {
        return date.Year == DateTime.Today.Year && date.Month == DateTime.Today.Month;
    }

    private bool IsCurrentYear(DateTime date)
    {
        return date.Year == DateTime.Today.Year;
    }

    /// <summary>
    /// Comparison is by calendar day, ignoring time. Single mode looks at SelectedDate and multi
    /// mode at SelectedDates, with a null list meaning nothing is selected.
    /// </summary>
    private bool IsSelected(DateTime date)
    {
        if (!MultiSelection)
        {
            return SelectedDate?.Date == date.Date;
        }
        
        return SelectedDates?.Any(x => x.Date == date.Date) ?? false;
    }

    private bool IsChecked(DateTime date)
    {
        return CheckedDates?.Any(x => x.Date == date.Date) ?? false;
    }

    /// <summary>
    /// Always produces 42 cells (six weeks of seven), starting on Sunday because DayOfWeek.Sunday
    /// is 0. For example, a 31-day month whose first falls on Wednesday has dayOfWeek 3. That gives
    /// 3 leading cells at offsets -3..-1 from the first, then 31 month days, then 42 - 34 = 8
    /// trailing cells.
    /// </summary>
    private void SetMonth()
    {
        var daysInMonth = DateTime.DaysInMonth(CurrentDate.Year, CurrentDate.Month);
        var dayOfWeek = (int)CurrentDate.DayOfWeek;
        
        Days.Clear();
        
        for (var i = 0; i < dayOfWeek; i++)
        {
            Days.Add(new Day { IsValid = false, DayInMonth = new DateTime(CurrentDate.Year, CurrentDate.Month, 1).AddDays(i - dayOfWeek) });
        }
        
        for (var i = 1; i <= daysInMonth; i++)
        {
            var date = new DateTime(CurrentDate.Year, CurrentDate.Month, i);
            // Days after today are marked invalid whether or not MaxDateToday is set. Only these
            // in-month cells get selection and check state.
            Days.Add(new Day { IsValid = date <= DateTime.Today, DayInMonth = date, IsSelected = IsSelected(date), IsChecked = IsChecked(date)});
        }
        
        var dayStart = 42 - Days.Count;
        // Trailing cells continue from the last added cell, which is the final day of the month.
        var lastDay = Days.Last().DayInMonth;
        for (var i = 1; i <= dayStart; i++)
        {
            Days.Add(new Day{IsValid = false , DayInMonth = lastDay.AddDays(i)});
        }
    }

    private void SetYear()
    {
        Months.Clear();

        for (var i = 1; i <= 12; i++)
        {
            var date = new DateTime(CurrentDate.Year, i, 1);
            // A month is valid when its first day is not after today, so the current month counts
            // as valid.
            Months.Add(new Month { IsValid = date <= DateTime.Today, MonthInYear = date });
        }
    }
    
    private void ChangeCalendarMode()
    {
        if (_calendarMode == CalendarMode.Month)
        {
            SetCalendarMode(CalendarMode.Year);
        }
        else
        {
            SetCalendarMode(CalendarMode.Month);
        }
    }

    /// <summary>
    /// In multi mode a click toggles the day and edits SelectedDates in place. SelectedDate then
    /// follows the latest addition, or the last remaining entry, or null once empty. In single mode
    /// clicking the selected day does nothing. Otherwise the old mark moves to the new day and the
    /// list is reduced to that one date. Setting SelectedDate runs SelectedDateChanged, which can
    /// move the view if the day belongs to another month.
    /// </summary>
    private void SelectDay(Day day)
    {
        if(day == null) return;
        
        SelectedDates ??= new List<DateTime>();
        
        if (MultiSelection)
        {
            day.IsSelected = !day.IsSelected;

            if (day.IsSelected)
            {
                SelectedDates.Add(day.DayInMonth);
                SelectedDate = day.DayInMonth;
            }
            else
            {
                // Removes the first entry equal to the exact DateTime value of this cell.
                SelectedDates.Remove(day.DayInMonth);
                
                if (SelectedDates.Count > 0)
                {
                    SelectedDate = SelectedDates.LastOrDefault(); 
                }
                else
                {
                    SelectedDate = null; 
                }
            }
        }
        else
        {
            if (day.IsSelected) return;
            
            SelectedDates?.Clear();
            
            var previousDay = Days.Where(x => x.IsSelected).FirstOrDefault();

            if (previousDay != null) previousDay.IsSelected = false;
            day.IsSelected = true;
            SelectedDates?.Add(day.DayInMonth);
            SelectedDate = day.DayInMonth;
        }
    }

    /// <summary>
    /// The mode switch comes first so that CurrentDate is rebuilt as a day grid rather than a month
    /// list. If the chosen month equals CurrentDate, the switch's forced rebuild is the only one.
    /// </summary>
    private void SelectMonth(Month month)
    {
        if(month == null) return;
        
        ChangeCalendarMode();

        SetCurrentDate(month.MonthInYear);
    }

    private void SelectDate()
    {
         // Matches by full DateTime equality rather than by calendar day.
         var day = Days.Where(x => x.DayInMonth == SelectedDate)
             .FirstOrDefault();

         if (day != null)
         {
             day.IsSelected = true;
         }
    }
    
    private void SelectDates()
    {
         UnselectAll();

         // Scans every cell, including the padding days of neighbouring months, using exact
         // DateTime equality.
         Days.Where(x => SelectedDates.Contains(x.DayInMonth)).ToList()
             .ForEach(x =>
             {
                 x.IsSelected = true;
             });

    }

    private void UnselectAll()
    {
        Days.ToList().ForEach(x => x.IsSelected = false);
    }


    private void CheckDates()
    {
        UncheckAll();

        // Same scan as SelectDates, including padding cells.
        Days.Where(x => CheckedDates.Contains(x.DayInMonth)).ToList()
            .ForEach(x =>
            {
                x.IsChecked = true;
            });

    }

    private void UncheckAll()
    {
        Days.ToList().ForEach(x => x.IsChecked = false);
    }

    /// <summary>
    /// One cell of the day grid. DayInMonth is fixed when SetMonth creates the cell and raises no
    /// change notification, while the three flags notify so the cell template updates in place.
    /// </summary>
    public class Day : INotifyPropertyChanged
    {
        private bool isSelected;
        private bool isValid;
        private bool isChecked;
        
        public DateTime DayInMonth { get; set; }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged();
            }
        }
        
        public bool IsValid
        {
            get { return isValid; }
            set
            {
                isValid = value;
                RaisePropertyChanged();
            }
        }
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged();
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
    
    /// <summary>
    /// One cell of the year grid. SetYear sets only IsValid and MonthInYear.
    /// </summary>
    public class Month : INotifyPropertyChanged
    {
        private bool isSelected;
        private bool isValid;
        private bool isChecked;
        
        public DateTime MonthInYear { get; set; }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged();
            }
        }
        
        public bool IsValid
        {
            get { return isValid; }
            set
            {
                isValid = value;
                RaisePropertyChanged();
            }
        }
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged();
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// Steps one month or one year back, depending on the mode, with no lower limit.
    /// </summary>
    private void PreviousClick(object sender, RoutedEventArgs e)
    {
        if (_calendarMode == CalendarMode.Month)
        {
            SetCurrentDate(CurrentDate.AddMonths(-1));
        }

        if (_calendarMode == CalendarMode.Year)
        {
            SetCurrentDate(CurrentDate.AddYears(-1));
        }
    }

    private void NextClick(object sender, RoutedEventArgs e)
    {
        // With MaxDateToday, stops when CurrentDate lies in today's year and month.
        if (MaxDateToday)
            if(CurrentDate.Year == DateTime.Today.Year && CurrentDate.Month == DateTime.Today.Month)
                return;
        
        if (_calendarMode == CalendarMode.Month)
        {
            SetCurrentDate(CurrentDate.AddMonths(1));
        }

        if (_calendarMode == CalendarMode.Year)
        {
            SetCurrentDate(CurrentDate.AddYears(1));
        }
    }

    private void ChangeModeClick(object sender, RoutedEventArgs e)
    {
        ChangeCalendarMode();
        // Runs after the switch, with a null parameter.
        ChangeModeCommand?.Execute(null);
    }

    private enum CalendarMode
    {
        Month = 0,
        Year = 1
    }
}
