/*
 * A numeric spinner control whose decimal Value is kept between Minimum and Maximum and rounded to
 * DecimalPlaces by a coerce callback, so writes from a binding, from code or from the commands all
 * pass through ClipValue. Changing Minimum, Maximum or DecimalPlaces re-runs that coercion on the
 * current Value. Increment and Decrement step by Change and are reached through the static routed
 * commands, which the static constructor binds to the class together with the arrow keys. Each
 * change to the effective Value raises the bubbling ValueChanged routed event with the old and new
 * numbers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PriraTor.Connectors.NetDocuments.UI.WPF.Controls
{
    /// <summary>
    /// Interaction logic for NumericUpDown.xaml
    /// </summary>
    public partial class NumericUpDown : UserControl
    {
        private const int DefaultDecimalPlaces = 0;
        private static readonly decimal DefaultMinimumValue = decimal.Zero;
        private static readonly decimal DefaultMaximumValue = int.MaxValue;
        private static readonly decimal DefaultValue = decimal.Zero;
        private static readonly decimal DefaultChange = decimal.One;

        /// <summary>
        /// Minimum, Maximum and DecimalPlaces share OnRangeChanged, so narrowing the range or the
        /// precision re-clamps Value at once. For example, lowering Maximum from 10 to 5 while
        /// Value is 8 makes Value 5.
        /// </summary>
        private static readonly DependencyProperty MinimumValueProperty =
            DependencyProperty.Register(nameof(Minimum), typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(DefaultMinimumValue, OnRangeChanged));

        private static readonly DependencyProperty MaximumValueProperty =
            DependencyProperty.Register(nameof(Maximum), typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(DefaultMaximumValue, OnRangeChanged));

        private static readonly DependencyProperty DecimalPlacesProperty =
            DependencyProperty.Register(nameof(DecimalPlaces), typeof(int), typeof(NumericUpDown), new PropertyMetadata(DefaultDecimalPlaces, OnRangeChanged));

        /// <summary>
        /// Change has no callback and takes effect only on the next increment or decrement.
        /// </summary>
        private static readonly DependencyProperty ChangeProperty =
            DependencyProperty.Register(nameof(Change), typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(DefaultChange));

        /// <summary>
        /// CoerceValue runs before OnValueChanged, so handlers and two-way bindings only ever see
        /// the clamped, rounded number.
        /// </summary>
        private static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(decimal), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(DefaultValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        /// <summary>
        /// Bubble routing lets a containing element handle ValueChanged from any NumericUpDown
        /// inside it.
        /// </summary>
        private static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<decimal>), typeof(NumericUpDown));

        /// <summary>
        /// Coercion starts again from Value's uncoerced base value. If Maximum drops from 10 to 5
        /// with a base value of 8, Value shows 5, and raising Maximum back to 10 restores 8.
        /// </summary>
        private static void OnRangeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            obj.CoerceValue(ValueProperty);
        }

        public NumericUpDown()
        {
            InitializeComponent();
        }

        static NumericUpDown()
        {
            // Class-level bindings are registered once for the type and shared by all instances.

            // Commands
            IncrementCommand = new RoutedCommand(nameof(IncrementCommand), typeof(NumericUpDown));
            // The static commands are created once, so all bindings point at the same command
            // object.
            DecrementCommand = new RoutedCommand(nameof(DecrementCommand), typeof(NumericUpDown));

            // Command Bindings
            CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown), new CommandBinding(IncrementCommand, OnIncrementCommand));
            CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown), new CommandBinding(DecrementCommand, OnDecrementCommand));

            // Key Gestures
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(IncrementCommand, new KeyGesture(Key.Up)));
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(IncrementCommand, new KeyGesture(Key.Right)));
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(DecrementCommand, new KeyGesture(Key.Down)));
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(DecrementCommand, new KeyGesture(Key.Left)));
        }

        /// <summary>
        /// The class bindings above hold the command objects created in the static constructor. A
        /// command assigned here later is not bound to Increment or Decrement.
        /// </summary>
        public static RoutedCommand IncrementCommand { get; set; }

        public static RoutedCommand DecrementCommand { get; set; }

        public decimal Minimum
        {
            get => (decimal)this.GetValue(MinimumValueProperty);
            set => this.SetValue(MinimumValueProperty, value);
        }

        public decimal Maximum
        {
            get => (decimal)this.GetValue(MaximumValueProperty);
            set => this.SetValue(MaximumValueProperty, value);
        }

        public int DecimalPlaces
        {
            get => (int)this.GetValue(DecimalPlacesProperty);
            set => this.SetValue(DecimalPlacesProperty, value);
        }

        public decimal Change
        {
            get => (decimal)this.GetValue(ChangeProperty);
            set => this.SetValue(ChangeProperty, value);
        }

        public decimal Value
        {
            get => (decimal)this.GetValue(ValueProperty);
            set => this.SetValue(ValueProperty, value);
        }

        public event RoutedPropertyChangedEventHandler<decimal> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        /// <summary>
        /// Converts the untyped property-change arguments into typed RoutedPropertyChangedEventArgs
        /// for the instance method; objects that are not a NumericUpDown are ignored.
        /// </summary>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            NumericUpDown numericUpDown = obj as NumericUpDown;
            if (numericUpDown != null)
            {
                decimal value = (decimal)args.NewValue;
                RoutedPropertyChangedEventArgs<decimal> routedPropertyChangedEventArgs =
                    new RoutedPropertyChangedEventArgs<decimal>((decimal)args.OldValue, value, ValueChangedEvent);
                numericUpDown.OnValueChanged(routedPropertyChangedEventArgs);
            }
        }

        /// <summary>
        /// Overrides must call this base method, or ValueChanged is no longer raised.
        /// </summary>
        protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<decimal> e)
        {
            RaiseEvent(e);
        }

        /// <summary>
        /// Clamps first and then rounds with decimal.Round, which rounds midpoints to even. With
        /// Minimum 0, Maximum 10 and one place, 10.05 becomes 10 and 2.25 becomes 2.2. If Minimum
        /// exceeds Maximum, the result is Minimum. A DecimalPlaces value outside 0 to 28 makes
        /// decimal.Round throw.
        /// </summary>
        private static decimal ClipValue(decimal newValue, NumericUpDown control)
        {
            newValue = System.Math.Max(control.Minimum, System.Math.Min(control.Maximum, newValue));
            newValue = decimal.Round(newValue, control.DecimalPlaces);
            return newValue;
        }

        /// <summary>
        /// The object returned here becomes the effective Value; objects that are not a
        /// NumericUpDown get the value back unchanged.
        /// </summary>
        private static object CoerceValue(DependencyObject obj, object value)
        {
            decimal retVal = (decimal)value;
            NumericUpDown numericUpDown = obj as NumericUpDown;
            if (numericUpDown != null)
            {
                retVal = ClipValue(retVal, numericUpDown);
            }

            return retVal;
        }

        /// <summary>
        /// The sender is the NumericUpDown whose class command binding caught the command.
        /// </summary>
        protected static void OnIncrementCommand(object sender, ExecutedRoutedEventArgs e)
        {
            NumericUpDown numericUpDown = sender as NumericUpDown;
            if (numericUpDown != null)
            {
                numericUpDown.Increment();
            }
        }

        /// <summary>
        /// The sum is clipped here, and the coerce callback clips it again on assignment, which
        /// leaves it unchanged. Near the bound the step is cut short: Value 9.5 with Change 1 and
        /// Maximum 10 becomes 10.
        /// </summary>
        protected void Increment()
        {
            this.Value = ClipValue((this.Value + this.Change), this);
        }

        protected static void OnDecrementCommand(object sender, ExecutedRoutedEventArgs e)
        {
            NumericUpDown numericUpDown = sender as NumericUpDown;
            if (numericUpDown != null)
            {
                numericUpDown.Decrement();
            }
        }

        /// <summary>
        /// Mirrors Increment but stops at Minimum: Value 0.5 with Change 1 and Minimum 0 becomes 0.
        /// </summary>
        protected void Decrement()
        {
            this.Value = ClipValue((this.Value - this.Change), this);
        }
    }
}
