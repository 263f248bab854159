/*
 * A XAML behavior for a ComboBox that runs its bindable EnterCommand, with a null parameter, when
 * Enter is pressed. It listens to the tunnelling PreviewKeyDown event, so it sees the key before
 * the ComboBox does. It does not mark the key event as handled, so the ComboBox still receives it.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Single.Helper
{
    public class ComboBoxHelperBehavior : Behavior<ComboBox>
    {
        public static readonly DependencyProperty EnterCommandProperty =
            DependencyProperty.Register("EnterCommand", typeof(ICommand), typeof(ComboBoxHelperBehavior));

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
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                EnterCommand?.Execute(null);
            }
        }
    }
}
