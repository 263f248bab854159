/*
 * A XAML behavior for a DateTextPicker that runs its bindable EnterCommand, with a null parameter,
 * on Enter. It hooks the tunnelling PreviewKeyDown event so the key is seen before the control
 * handles it. The key event is left unhandled, so the control still processes it.
 */
using Microsoft.Xaml.Behaviors;
using Single.Controls;
using System.Windows;
using System.Windows.Input;

namespace Single.Helper
{
    public class DatePickerHelperBehavior : Behavior<DateTextPicker>
    {
        public static readonly DependencyProperty EnterCommandProperty =
            DependencyProperty.Register("EnterCommand", typeof(ICommand), typeof(DatePickerHelperBehavior));

        public ICommand EnterCommand
        {
            get => (ICommand)GetValue(EnterCommandProperty);
            set => SetValue(EnterCommandProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
        }

        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                EnterCommand?.Execute(null);
            }
        }
    }
}
