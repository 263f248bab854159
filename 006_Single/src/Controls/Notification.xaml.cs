/*
 * A toast-style notification that shows a short text, colors itself by message type and closes
 * after a timed progress bar fills. The owner supplies two callbacks. The close callback runs when
 * the bar fills or the close button is clicked. The show callback runs from OpenCommand when there
 * is a longer Message to display. The countdown starts only when Show is called.
 */
using CommunityToolkit.Mvvm.Input;
using MahApps.Metro.Controls;
using Single.Messages;
using System;
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Single.Controls;

/// <summary>
/// Interação lógica para Notification.xaml
/// </summary>
public partial class Notification : UserControl
{
    #region "Delegates & Events"
    public delegate void ShowNotification(Notification notification);
    public delegate void CloseNotification(Notification notification);
    #endregion
    #region "Public Properties"
    /// <summary>
    /// Longer text passed on through the show callback; if it is empty or whitespace, OpenCommand
    /// does nothing.
    /// </summary>
    public string Message { get; set; }
    #endregion

    #region "Constructor"
    public Notification(NotificationMsg notificationMsg, CloseNotification closeNotification, ShowNotification showNotification)
    {
        InitializeComponent();

        _closeNotification = closeNotification;
        _showNotification = showNotification;

        text.Text = notificationMsg.Notification;
        Message = notificationMsg.Message;
        SetBackground(notificationMsg.Type);
        // Lets bindings in the view resolve OpenCommand and Message against this control.
        DataContext = this;

        OpenCommand = new RelayCommand(Open);
    }
    #endregion
    #region "Public Commands"
    public RelayCommand OpenCommand { get; set; }
    #endregion
    #region "Public Methods"
    public void GridRow(int row)
    {
        Grid.SetRow(this, row);
    }
    public void GridRowSpan(int row)
    {
        Grid.SetRowSpan(this, row);
    }
    /// <summary>
    /// System.Timers.Timer raises Elapsed off the UI thread, which is why the handler goes through
    /// Dispatcher.Invoke.
    /// </summary>
    public void Show()
    {
        _timer = new System.Timers.Timer();
        _timer.Interval = 100;
        _timer.Elapsed += Timer_Elapsed;
        _timer.Start();
    }
    #endregion
    #region "Private Methods"
    private void Open()
    {
        if (!string.IsNullOrWhiteSpace(Message))
        {
            _showNotification?.Invoke(this);
        }
    }
    /// <summary>
    /// Only Warning and Error change the colors; any other type keeps the colors the view sets.
    /// </summary>
    private void SetBackground(NotificationMsg.NotificationType type)
    {
        switch (type)
        {
            case NotificationMsg.NotificationType.Warning:
                border.Background = new BrushConverter().ConvertFromString("#c9d918") as SolidColorBrush;
                mask.Background = new BrushConverter().ConvertFromString("#c9d918") as SolidColorBrush;
                progressbar.Foreground = Brushes.Yellow;
                break;
            case NotificationMsg.NotificationType.Error:
                border.Background = Brushes.Red;
                mask.Background = Brushes.Red;
                progressbar.Foreground = Brushes.Red;
                break;
        }
    }
    #endregion
    #region "Timer"
    private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        try
        {
            Dispatcher.Invoke(new Action(() =>
            {
                // Adds 0.1 every 100 ms, so a bar starting at zero reaches 3 after about 30 ticks,
                // roughly three seconds.
                progressbar.Value += 0.1;
                if (progressbar.Value >= 3)
                {
                    _timer?.Stop();
                    _closeNotification?.Invoke(this);
                }
            }));
        }
        catch (Exception)
        {
            // Any exception while marshaling or updating stops the timer so the ticks end.
            _timer?.Stop();
        }
    }
    #endregion

    #region "Private Variables"
    private System.Timers.Timer _timer;
    private CloseNotification _closeNotification;
    private ShowNotification _showNotification;
    #endregion

    private void Close_Click(object sender, RoutedEventArgs e)
    {
        _closeNotification?.Invoke(this);
    }
}
