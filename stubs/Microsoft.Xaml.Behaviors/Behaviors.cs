// Stand-in for Microsoft.Xaml.Behaviors (behaviors, event triggers and the command action), written from
// 006_Single's callers. Triggers, actions and behaviors are Freezables so that bindings in them (such as
// Command="{Binding ...}") see the DataContext of the element they are attached to.
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors.Core")]

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>Base of the behaviors that can be put in Interaction.Behaviors.</summary>
    public abstract class Behavior : Freezable
    {
        internal abstract void Attach(DependencyObject associatedObject);

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType())!;
    }

    /// <summary>A behavior attached to an element of type T: OnAttached runs once AssociatedObject is set.</summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; } = null!;

        internal override void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = (T)associatedObject;
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }
    }

    /// <summary>Base of the actions run by a trigger.</summary>
    public abstract class TriggerAction : Freezable
    {
        internal abstract void Invoke(object? parameter);

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType())!;
    }

    /// <summary>Runs its bound Command when the trigger fires.</summary>
    public class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

        public ICommand? Command
        {
            get => (ICommand?)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        internal override void Invoke(object? parameter)
        {
            // The source property may have been set after the binding was first read without a
            // change notification, so it is read again now.
            BindingOperations.GetBindingExpressionBase(this, CommandProperty)?.UpdateTarget();

            ICommand? command = Command;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }
    }

    /// <summary>Runs its Actions each time the element it is attached to raises the event named EventName.</summary>
    [ContentProperty(nameof(Actions))]
    public class EventTrigger : Freezable
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(Actions), typeof(FreezableCollection<TriggerAction>), typeof(EventTrigger), new PropertyMetadata(null));

        private DependencyObject? source;
        private string? eventName;

        public EventTrigger()
        {
            SetValue(ActionsPropertyKey, new FreezableCollection<TriggerAction>());
        }

        public FreezableCollection<TriggerAction> Actions => (FreezableCollection<TriggerAction>)GetValue(ActionsPropertyKey.DependencyProperty);

        public string? EventName
        {
            get => eventName;
            set
            {
                eventName = value;
                Subscribe();
            }
        }

        internal void Attach(DependencyObject associatedObject)
        {
            source = associatedObject;
            Subscribe();
        }

        private void Subscribe()
        {
            if (source == null || string.IsNullOrEmpty(eventName))
                return;

            EventInfo info = source.GetType().GetEvent(eventName)
                ?? throw new ArgumentException($"{source.GetType().Name} has no event named '{eventName}'.");
            MethodInfo handler = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance)!;
            info.AddEventHandler(source, Delegate.CreateDelegate(info.EventHandlerType!, this, handler));
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (TriggerAction action in Actions.ToList())
                action.Invoke(e);
        }

        protected override Freezable CreateInstanceCore() => new EventTrigger();
    }

    /// <summary>The triggers of one element.</summary>
    public sealed class TriggerCollection : FreezableCollection<EventTrigger>
    {
        internal void Attach(DependencyObject owner)
        {
            foreach (EventTrigger trigger in this)
                trigger.Attach(owner);
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                foreach (EventTrigger trigger in e.NewItems?.OfType<EventTrigger>() ?? [])
                    trigger.Attach(owner);
            };
        }

        protected override Freezable CreateInstanceCore() => new TriggerCollection();
    }

    /// <summary>The behaviors of one element.</summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        internal void Attach(DependencyObject owner)
        {
            foreach (Behavior behavior in this)
                behavior.Attach(owner);
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                foreach (Behavior behavior in e.NewItems?.OfType<Behavior>() ?? [])
                    behavior.Attach(owner);
            };
        }

        protected override Freezable CreateInstanceCore() => new BehaviorCollection();
    }

    /// <summary>Owner of the Triggers and Behaviors attached collections.</summary>
    public static class Interaction
    {
        // Registered under other names so that XAML fills the collections through GetTriggers and
        // GetBehaviors, which create them on first use.
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            if (obj.GetValue(TriggersProperty) is not TriggerCollection triggers)
            {
                triggers = new TriggerCollection();
                obj.SetValue(TriggersProperty, triggers);
                triggers.Attach(obj);
            }
            return triggers;
        }

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
                behaviors.Attach(obj);
            }
            return behaviors;
        }
    }
}

namespace Microsoft.Xaml.Behaviors.Core
{
    // Namespace only imported by 006_Single; no type of it is used.
    internal static class NamespaceMarker
    {
    }
}
