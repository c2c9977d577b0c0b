// Stand-in for System.Windows.Interactivity's event triggers (Interaction.Triggers, EventTrigger, InvokeCommandAction):
// what DorreVia's views need to call a view model's command when an element raises an event (Loaded …).
// Triggers and actions are Freezables held in Freezable collections, so their bindings see the element's DataContext.
using System.Reflection;
using System.Windows.Input;
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : Freezable
    {
        protected abstract void Invoke(object parameter);

        internal void CallInvoke(object parameter) => Invoke(parameter);
    }

    /// <summary>Runs its actions whenever the element it is attached to raises the event named EventName.</summary>
    [ContentProperty(nameof(Actions))]
    public class EventTrigger : Freezable
    {
        private static readonly DependencyProperty ActionsProperty = DependencyProperty.Register(
            "ActionsInternal", typeof(FreezableCollection<TriggerAction>), typeof(EventTrigger), new PropertyMetadata(null));

        public EventTrigger() => SetValue(ActionsProperty, new FreezableCollection<TriggerAction>());

        public string EventName { get; set; }

        public FreezableCollection<TriggerAction> Actions => (FreezableCollection<TriggerAction>)GetValue(ActionsProperty);

        protected override Freezable CreateInstanceCore() => new EventTrigger();

        internal void Attach(DependencyObject element)
        {
            var eventInfo = element.GetType().GetEvent(EventName, BindingFlags.Public | BindingFlags.Instance);
            if (eventInfo == null)
            {
                throw new ArgumentException(EventName);
            }
            var fire = GetType().GetMethod(nameof(Fire), BindingFlags.NonPublic | BindingFlags.Instance);
            eventInfo.AddEventHandler(element, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, fire));
        }

        private void Fire(object sender, EventArgs e)
        {
            foreach (var action in Actions)
            {
                action.CallInvoke(e);
            }
        }
    }

    public static class Triggers
    {
        private static readonly DependencyProperty TriggerCollectionProperty = DependencyProperty.RegisterAttached(
            "TriggerCollection", typeof(TriggerCollection), typeof(Triggers), new PropertyMetadata(null));

        internal static TriggerCollection Get(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggerCollectionProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggerCollectionProperty, triggers);
            }
            return triggers;
        }
    }

    /// <summary>The event triggers of one element: each starts listening when added.</summary>
    public sealed class TriggerCollection : FreezableCollection<EventTrigger>
    {
        private readonly DependencyObject _owner;

        internal TriggerCollection(DependencyObject owner)
        {
            _owner = owner;
            ((Collections.Specialized.INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (EventTrigger trigger in e.NewItems)
                    {
                        trigger.Attach(_owner);
                    }
                }
            };
        }

        protected override Freezable CreateInstanceCore() => new TriggerCollection(_owner);
    }

    /// <summary>Executes Command with CommandParameter (or the event's arguments when none is given).</summary>
    public sealed class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(InvokeCommandAction), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction), new PropertyMetadata(null));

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

        protected override Freezable CreateInstanceCore() => new InvokeCommandAction();

        protected override void Invoke(object parameter)
        {
            var p = CommandParameter ?? parameter;
            if (Command != null && Command.CanExecute(p))
            {
                Command.Execute(p);
            }
        }
    }
}
