// Stand-in for the WPF behaviours library (NuGet Microsoft.Xaml.Behaviors.Wpf, not served here), with only what
// the connector and desktop views use: Behavior<T> (attached to an element through Interaction.Behaviors), and
// Interaction.Triggers with EventTrigger (EventName) running InvokeCommandAction (Command, CommandParameter) when
// the named event of the element is raised. The XAML namespace is the library's own, so the views stay as written.
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>Something that is attached to one element.</summary>
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependency_object);

        void Detach();
    }

    /// <summary>A behaviour of elements of type T: OnAttached once it has its element, OnDetaching before it lets go.</summary>
    public abstract class Behavior<T> : System.Windows.Media.Animation.Animatable, IAttachedObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        DependencyObject IAttachedObject.AssociatedObject => AssociatedObject;

        public void Attach(DependencyObject dependency_object)
        {
            AssociatedObject = (T)dependency_object;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    /// <summary>Base of the actions a trigger runs.</summary>
    public abstract class TriggerAction : System.Windows.Media.Animation.Animatable
    {
        internal void CallInvoke(DependencyObject associated_object, object parameter) => Invoke(associated_object, parameter);

        protected abstract void Invoke(DependencyObject associated_object, object parameter);
    }

    /// <summary>Runs its command (when it can execute) with CommandParameter, or the event's arguments when none is set.</summary>
    public sealed class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void Invoke(DependencyObject associated_object, object parameter)
        {
            var command_parameter = CommandParameter ?? parameter;
            if (Command?.CanExecute(command_parameter) == true)
            {
                Command.Execute(command_parameter);
            }
        }

        protected override Freezable CreateInstanceCore() => new InvokeCommandAction();
    }

    /// <summary>Runs its actions whenever the element raises the event named EventName.</summary>
    [ContentProperty(nameof(Actions))]
    public sealed class EventTrigger : System.Windows.Media.Animation.Animatable, IAttachedObject
    {
        private Delegate _handler;
        private EventInfo _event;

        public string EventName { get; set; }

        public Collection<TriggerAction> Actions { get; } = new();

        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependency_object)
        {
            AssociatedObject = dependency_object;
            _event = dependency_object.GetType().GetEvent(EventName ?? "Loaded")
                     ?? throw new ArgumentException($"{dependency_object.GetType().Name} has no event {EventName}");
            var invoke = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance)!;
            _handler = Delegate.CreateDelegate(_event.EventHandlerType!, this, invoke);
            _event.AddEventHandler(dependency_object, _handler);
        }

        public void Detach()
        {
            _event?.RemoveEventHandler(AssociatedObject, _handler);
            AssociatedObject = null;
        }

        private void OnEvent(object sender, EventArgs args)
        {
            foreach (var action in Actions)
            {
                action.CallInvoke(AssociatedObject, args);
            }
        }

        protected override Freezable CreateInstanceCore() => new EventTrigger();
    }

    /// <summary>The triggers of one element; each is attached as it is added.</summary>
    public sealed class TriggerCollection : Collection<EventTrigger>
    {
        internal DependencyObject Owner { get; set; }

        protected override void InsertItem(int index, EventTrigger item)
        {
            base.InsertItem(index, item);
            if (Owner != null) item.Attach(Owner);
        }
    }

    /// <summary>The behaviours of one element; each is attached as it is added.</summary>
    public sealed class BehaviorCollection : Collection<IAttachedObject>
    {
        internal DependencyObject Owner { get; set; }

        protected override void InsertItem(int index, IAttachedObject item)
        {
            base.InsertItem(index, item);
            if (Owner != null) item.Attach(Owner);
        }
    }

    /// <summary>The attached properties Interaction.Triggers and Interaction.Behaviors.</summary>
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            if (obj.GetValue(TriggersProperty) is not TriggerCollection triggers)
            {
                triggers = new TriggerCollection { Owner = obj };
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
            {
                behaviors = new BehaviorCollection { Owner = obj };
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
