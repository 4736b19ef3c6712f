/*
 * Implements a spin-box control whose decimal Value is kept between Minimum and Maximum and
 * rounded to DecimalPlaces by a coercion callback, so every write to Value passes through
 * ClipValue, whether it comes from a binding, from code or from the step commands. Changing
 * Minimum, Maximum or DecimalPlaces calls CoerceValue on Value, so a Value that is already stored
 * follows the new limits. IncrementCommand and DecrementCommand are bound at class level to the
 * arrow keys and add or subtract Change. Each effective change of Value becomes a bubbling
 * ValueChanged routed event, raised through the overridable OnValueChanged.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.Controls
{
    /// <summary>
    /// Interaction logic for NumericUpDown.xaml
    /// </summary>
    public partial class NumericUpDown : UserControl
    {
        #region Commands

        /// <summary>
        /// These are static and are created by the first constructor, which registers them once for
        /// the class.
        /// </summary>
        public static RoutedCommand IncrementCommand { get; set; }

        public static RoutedCommand DecrementCommand { get; set; }

        /// <summary>
        /// Static, so it is shared by every instance and stays true for the lifetime of the process
        /// once set.
        /// </summary>
        private static bool _commandsRegistered;

        #endregion

        #region Constructor

        public NumericUpDown()
        {
            // InitializeComponent runs before the early return, so each instance still loads its
            // XAML even when the static setup is skipped.
            InitializeComponent();

            // Class-level bindings apply to every instance of the type. Repeating them per
            // instance would add another binding on each construction and would swap the static
            // commands for new objects that the earlier bindings do not refer to.
            if (_commandsRegistered)
            {
                return;
            }
            _commandsRegistered = true;

            IncrementCommand = new RoutedCommand("IncrementCommand", typeof(NumericUpDown));
            DecrementCommand = new RoutedCommand("DecrementCommand", typeof(NumericUpDown));

            // Class bindings are registered once, on the first construction.
            CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown), new CommandBinding(IncrementCommand, OnIncrementCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown), new CommandBinding(DecrementCommand, OnDecrementCommand));

            // Up and Right increment, while Down and Left decrement. As class input bindings they
            // act on key presses routed through any NumericUpDown, and Executed then reaches the
            // class command bindings above with that control as sender.
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(IncrementCommand, new KeyGesture(Key.Up)));
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(IncrementCommand, new KeyGesture(Key.Right)));
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(DecrementCommand, new KeyGesture(Key.Down)));
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(DecrementCommand, new KeyGesture(Key.Left)));
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Zero places means whole numbers by default. For example, a Value of 2.6 is coerced to 3,
        /// and 2.5 to 2.
        /// </summary>
        private const int DefaultDecimalPlaces = 0;

        /// <summary>
        /// The default of 0 clamps any negative Value to 0 unless Minimum is lowered. A change to
        /// Minimum re-coerces Value through OnLimitChanged.
        /// </summary>
        private static readonly DependencyProperty MinimumValueProperty =
            DependencyProperty.Register("Minimum", typeof(decimal), typeof(NumericUpDown),
                new PropertyMetadata(0m, OnLimitChanged));

        /// <summary>
        /// This is the shared change callback for Minimum, Maximum and DecimalPlaces. CoerceValue
        /// reruns the coercion on Value, and if the coerced result differs from the current one,
        /// OnValueChanged runs and ValueChanged is raised.
        /// </summary>
        private static void OnLimitChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            obj.CoerceValue(ValueProperty);
        }

        public decimal Minimum
        {
            get { return (decimal)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }

        /// <summary>
        /// The default is int.MaxValue as a decimal, 2147483647, which is the upper bound when
        /// Maximum is never set.
        /// </summary>
        private static readonly DependencyProperty MaximumValueProperty =
            DependencyProperty.Register("Maximum", typeof(decimal), typeof(NumericUpDown),
                new PropertyMetadata(int.MaxValue * 1m, OnLimitChanged));

        public decimal Maximum
        {
            get { return (decimal)GetValue(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }

        /// <summary>
        /// The value is handed to Math.Round, which accepts 0 to 28 places and throws
        /// ArgumentOutOfRangeException outside that range. Coercion therefore throws for any
        /// DecimalPlaces outside 0..28.
        /// </summary>
        private static readonly DependencyProperty DecimalPlacesProperty =
            DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(NumericUpDown),
                new PropertyMetadata(DefaultDecimalPlaces, OnLimitChanged));

        public int DecimalPlaces
        {
            get { return (int)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        /// <summary>
        /// Change has no change callback, so a new Change affects only later Increment and
        /// Decrement calls. A negative Change reverses the direction of both commands.
        /// </summary>
        private static readonly DependencyProperty ChangeProperty =
            DependencyProperty.Register("Change", typeof(decimal), typeof(NumericUpDown),
                new PropertyMetadata(1m));

        public decimal Change
        {
            get { return (decimal)GetValue(ChangeProperty); }
            set { SetValue(ChangeProperty, value); }
        }

        /// <summary>
        /// BindsTwoWayByDefault makes a binding on Value write back to its source without
        /// Mode=TwoWay being set. The default of 0 lies within the default limits.
        /// </summary>
        private static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(decimal), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(0m,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnValueChanged, CoerceValue));

        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Handlers are kept in the element's routed-event store rather than in a delegate field.
        /// Because the event bubbles, ancestors can also handle it.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<decimal> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged",
                    RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<decimal>), typeof(NumericUpDown));

        /// <summary>
        /// This callback runs only when the effective Value changes. For example, with Maximum 10,
        /// Value 10 and Change 1, ClipValue(11) returns 10, so Value is unchanged and no event is
        /// raised.
        /// </summary>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is NumericUpDown control)
            {
                var newValue = (decimal)args.NewValue;
                var e = new RoutedPropertyChangedEventArgs<decimal>(
                    (decimal)args.OldValue, newValue, ValueChangedEvent);
                control.OnValueChanged(e);
            }
        }

        /// <summary>
        /// Overrides must call the base method, or ValueChanged is not raised.
        /// </summary>
        protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<decimal> e)
        {
            RaiseEvent(e);
        }

        /// <summary>
        /// The value is clamped first and then rounded with Math.Round's default round-half-to-even
        /// rule. For example, with limits 0 and 100 and one place, 123.45 becomes 100, 2.25 becomes
        /// 2.2 and 2.35 becomes 2.4. If Minimum exceeds Maximum, the outer Math.Max returns
        /// Minimum.
        /// </summary>
        private static decimal ClipValue(decimal newValue, NumericUpDown control)
        {
            newValue = Math.Max(control.Minimum, Math.Min(control.Maximum, newValue));
            newValue = Math.Round(newValue, control.DecimalPlaces);
            return newValue;
        }

        /// <summary>
        /// Coercion runs against the current limits. Changing a limit or DecimalPlaces later
        /// re-coerces a Value that is already stored.
        /// </summary>
        private static object CoerceValue(DependencyObject obj, object value)
        {
            var newValue = (decimal)value;
            // For any object that is not a NumericUpDown, the value is returned unchanged.
            if (obj is NumericUpDown control)
            {
                newValue = ClipValue(newValue, control);
            }
            return newValue;
        }

        #endregion

        #region PropertyDefaultValues

        /// <summary>
        /// These repeat the literals in the property metadata above (0, 2147483647, 0 and 1). The
        /// registered defaults come from the metadata, so editing these alone does not change them.
        /// </summary>
        private static readonly decimal DefaultMinimumValue = 0m;
        private static readonly decimal DefaultMaximumValue = int.MaxValue * 1m;
        private static readonly decimal DefaultValue = 0m;
        private static readonly decimal DefaultChange = 1m;

        #endregion

        #region Command Handlers

        /// <summary>
        /// Sender is the control whose class binding handled the command, so the type test picks
        /// out the instance to step.
        /// </summary>
        protected static void OnIncrementCommand(object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is NumericUpDown control)
            {
                control.Increment();
            }
        }

        /// <summary>
        /// Clips Value plus Change and assigns it. The setter then coerces again, which leaves an
        /// already clipped value unchanged. For example, with Value 9.5, Change 1, Maximum 10 and
        /// one place, 10.5 is clipped to 10.
        /// </summary>
        protected void Increment()
        {
            Value = ClipValue(Value + Change, this);
        }

        protected static void OnDecrementCommand(object sender, ExecutedRoutedEventArgs args)
        {
            if (sender is NumericUpDown control)
            {
                control.Decrement();
            }
        }

        /// <summary>
        /// Mirrors Increment. For example, with Minimum 0, Value 0.5, Change 1 and one place, the
        /// result of -0.5 is clipped to 0.
        /// </summary>
        protected void Decrement()
        {
            Value = ClipValue(Value - Change, this);
        }

        #endregion
    }
}
