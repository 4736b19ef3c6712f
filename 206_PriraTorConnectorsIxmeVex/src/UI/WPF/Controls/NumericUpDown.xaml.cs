/*
 * A spin-box control that holds a decimal Value kept between Minimum and Maximum and rounded to
 * DecimalPlaces. Every write to Value passes through CoerceValue and ClipValue. Changing Minimum,
 * Maximum or DecimalPlaces re-runs that coercion on the current Value through OnRangeChanged.
 * Routed commands shared by the whole type, bound to the arrow keys in the static constructor,
 * step Value up or down by Change. When the coerced value actually differs, the property system
 * calls OnValueChanged, which raises the bubbling ValueChanged routed event with the old and new
 * values; Value binds two-way by default.
 */
using PriraTor.Connectors.IxmeVex.UI.WPF.Common.Command;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.Controls
{
    /// <summary>
    /// Interaction logic for NumericUpDown.xaml
    /// </summary>
    public partial class NumericUpDown : UserControl
    {
        private const int DefaultDecimalPlaces = 0;
        private const decimal DefaultMinimumValue = 0m;
        /// <summary>
        /// The default ceiling is int.MaxValue expressed as a decimal.
        /// </summary>
        private const decimal DefaultMaximumValue = 2147483647m;
        private const decimal DefaultValue = 0m;
        private const decimal DefaultChange = 1m;

        /// <summary>
        /// One command object per direction is shared by every instance. Reassigning these after
        /// the static constructor does not change the class bindings registered there, which keep
        /// the original objects.
        /// </summary>
        public static RoutedCommand IncrementCommand { get; set; }
        public static RoutedCommand DecrementCommand { get; set; }

        public NumericUpDown()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These static commands are created and the class bindings registered once for the type,
        /// so every instance shares the same command objects.
        /// </summary>
        static NumericUpDown()
        {
            IncrementCommand = new RoutedCommand("IncrementCommand", typeof(NumericUpDown));
            DecrementCommand = new RoutedCommand("DecrementCommand", typeof(NumericUpDown));
            // Class bindings send either command, when it is routed to any NumericUpDown, to the
            // static handlers, which receive that instance as sender.
            CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown), new CommandBinding(IncrementCommand, OnIncrementCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown), new CommandBinding(DecrementCommand, OnDecrementCommand));

            // Up and Right increment, and Down and Left decrement, whenever the key event routes
            // through a NumericUpDown, so no per-instance input bindings are needed.
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(IncrementCommand, new KeyGesture(Key.Up)));
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(IncrementCommand, new KeyGesture(Key.Right)));
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(DecrementCommand, new KeyGesture(Key.Down)));
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(DecrementCommand, new KeyGesture(Key.Left)));
        }

        /// <summary>
        /// Changing any of these three properties calls OnRangeChanged, so Value is re-coerced
        /// against the new limits or precision.
        /// </summary>
        private static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register("Minimum", typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(DefaultMinimumValue, OnRangeChanged));
        private static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register("Maximum", typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(DefaultMaximumValue, OnRangeChanged));
        private static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(NumericUpDown), new PropertyMetadata(DefaultDecimalPlaces, OnRangeChanged));

        private static void OnRangeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Re-runs CoerceValue on the stored base Value. With Value 50, setting Maximum to 20
            // shows 20; because WPF keeps the uncoerced 50, raising Maximum to 100 again shows 50.
            obj.CoerceValue(ValueProperty);
        }

        /// <summary>
        /// This property has no callback or coercion. Change may be zero, which makes the step
        /// commands leave Value as it is, or negative, which reverses their direction.
        /// </summary>
        private static readonly DependencyProperty ChangeProperty = DependencyProperty.Register("Change", typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(DefaultChange));
        /// <summary>
        /// CoerceValue clips each incoming value before it is stored, and OnValueChanged runs only
        /// when the coerced result differs from the old one.
        /// </summary>
        private static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal), typeof(NumericUpDown), new FrameworkPropertyMetadata(DefaultValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));
        /// <summary>
        /// The event bubbles, so a parent element can handle ValueChanged from any NumericUpDown it
        /// contains.
        /// </summary>
        private static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<decimal>), typeof(NumericUpDown));

        /// <summary>
        /// Get or set the minimum value
        /// </summary>
        public decimal Minimum
        {
            get { return (decimal)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }

        /// <summary>
        /// Get or set the maximum value
        /// </summary>
        public decimal Maximum
        {
            get { return (decimal)GetValue(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }

        /// <summary>
        /// Get or set the decimalplace
        /// </summary>
        public int DecimalPlaces
        {
            get { return (int)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        /// <summary>
        /// Get or set the change step amount
        /// </summary>
        public decimal Change
        {
            get { return (decimal)GetValue(ChangeProperty); }
            set { SetValue(ChangeProperty, value); }
        }

        /// <summary>
        /// Get or set the value
        /// </summary>
        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Event handler for when the value changed
        /// </summary>
        public event RoutedPropertyChangedEventHandler<decimal> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {

            // Property callbacks are static, so the instance is recovered from obj before the
            // instance method can run.
            if (obj is NumericUpDown control)
            {

                decimal newValue = (decimal)args.NewValue;
                // The old and new values here are already coerced, so listeners see clipped,
                // rounded numbers.
                RoutedPropertyChangedEventArgs<decimal> evnt = new RoutedPropertyChangedEventArgs<decimal>(
                    (decimal)args.OldValue,
                    newValue,
                    ValueChangedEvent);

                control.OnValueChanged(evnt);
            }
        }

        /// <summary>
        /// Subclasses can override this; an override that does not call the base method stops the
        /// routed event from being raised.
        /// </summary>
        protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<decimal> e)
        {
            RaiseEvent(e);
        }

        private static decimal ClipValue(decimal newValue, NumericUpDown control)
        {
            // Clamps first, then rounds. With Minimum 0, Maximum 10 and DecimalPlaces 1, an input
            // of 12.34 gives Min(10, 12.34) = 10, then Max(0, 10) = 10, then 10.0. If Minimum
            // exceeds Maximum, the result is Minimum.
            newValue = Math.Max(control.Minimum, Math.Min(control.Maximum, newValue));
            // Decimal.Round rounds halves to the nearest even digit, so 2.345 with two places
            // gives 2.34 and 2.355 gives 2.36. It throws if DecimalPlaces is below 0 or above 28.
            newValue = Decimal.Round(newValue, control.DecimalPlaces);
            return newValue;
        }

        /// <summary>
        /// Coerce callback for Value: it routes every write through ClipValue and returns the boxed
        /// result that WPF stores as the effective value.
        /// </summary>
        private static object CoerceValue(DependencyObject obj, object value)
        {
            var newValue = (decimal)value;

            if (obj is NumericUpDown control)
            {
                newValue = ClipValue(newValue, control);
            }

            return newValue;
        }

        protected static void OnIncrementCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The sender is the instance the class binding fired on, so the step applies to that
            // control only.
            if (sender is NumericUpDown control)
            {
                control.Increment();
            }
        }

        protected void Increment()
        {
            // With Value 9.5, Change 1 and Maximum 10, this gives ClipValue(10.5) = 10. Pressing
            // Up again yields 10 once more, so no ValueChanged is raised. The setter then coerces
            // the already clipped number again, with the same result.
            Value = ClipValue(Value + Change, this);
        }

        protected static void OnDecrementCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is NumericUpDown control)
            {
                control.Decrement();
            }
        }

        protected void Decrement()
        {
            // Mirrors Increment: at Minimum the result clips back to Minimum and Value stays put.
            Value = ClipValue(Value - Change, this);
        }
    }
}
