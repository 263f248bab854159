/*
 * A date input that keeps a free-text Date and a SelectedDate dependency property in step, with a
 * popup calendar. Setting Date parses the text and pushes the result, or null, into SelectedDate.
 * Changing SelectedDate runs a callback that writes the date back as dd/MM/yyyy text through
 * SetDate. SetDate skips parsing, so the two sides do not loop. Picking a day in the calendar
 * closes the popup.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Single.Controls
{
    /// <summary>
    /// Interaction logic for DateTextPicker.xaml
    /// </summary>
    public partial class DateTextPicker : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing text for Date; it can differ from SelectedDate's formatted form while the user's
        /// own text is kept.
        /// </summary>
        string date;

        public DateTextPicker()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(DateTextPicker), new PropertyMetadata(new PropertyChangedCallback(PropertyChangedProperty)));

        public string Date
        {
            get
            {
                return date;
            }
            set
            {
                DateTime dt;
                // TryParse follows the current culture; unparseable or empty text clears
                // SelectedDate but the text itself is still stored.
                if (DateTime.TryParse(value, out dt))
                    SelectedDate = dt;
                else
                    SelectedDate = null;
                // Assigned after SelectedDate, so the text as typed overrides the dd/MM/yyyy text
                // the change callback has just written.
                date = value;
                RaisePropertyChanged("Date");
            }
        }

        /// <summary>
        /// Stores the text without parsing it, which stops the SelectedDate callback from
        /// re-entering the Date setter.
        /// </summary>
        public void SetDate(string date)
        {
            this.date = date;
            RaisePropertyChanged("Date");
        }

        public DateTime? SelectedDate
        {
            get
            {
                return (DateTime?)GetValue(SelectedDateProperty);
            }
            set
            {
                SetValue(SelectedDateProperty, value);
            }
        }

        /// <summary>
        /// A null value, or any value that is not a DateTime, turns into empty text.
        /// </summary>
        private static void PropertyChangedProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateTextPicker self = d as DateTextPicker;
            if (self != null)
            {
                if (e.NewValue is DateTime date)
                    self.SetDate(date.ToString("dd/MM/yyyy"));
                else
                    self.SetDate(string.Empty);
            }
        }

        public void ClosePopup()
        {
            this.popupCalendar.IsOpen = false;
        }

        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// When a day button takes mouse capture, the capture is released and the popup is closed,
        /// so a single click on a day both picks it and dismisses the calendar.
        /// </summary>
        private void Calendar_GotMouseCapture(object sender, MouseEventArgs e)
        {
            var element = e.OriginalSource as UIElement;

            if (element is CalendarDayButton)
            {
                element.ReleaseMouseCapture();
                ClosePopup();
            }
        }
    }
}
