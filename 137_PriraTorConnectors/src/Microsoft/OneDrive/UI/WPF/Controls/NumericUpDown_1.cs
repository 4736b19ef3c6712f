/*
 * A WPF up/down number control whose Value is always passed through a coerce step that clamps it
 * to Minimum..Maximum and rounds it to DecimalPlaces. Changing any of those three properties
 * re-runs that coercion on the current Value. Class-wide Increment and Decrement routed commands,
 * bound to the arrow keys, add or subtract Change and clip the result. Each effective change of
 * Value raises the bubbling ValueChanged routed event with the old and new values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.Controls;

public partial class NumericUpDown : UserControl
{
    private const int DefaultDecimalPlaces = 0;
    private const decimal DefaultMinimumValue = 0M;
    private const decimal DefaultMaximumValue = 2147483647M;
    private const decimal DefaultValue = 0M;
    private const decimal DefaultChange = 1M;
    /// <summary>
    /// Minimum, Maximum and DecimalPlaces share OnRangeChanged, so tightening any bound immediately
    /// pulls the existing Value back into range.
    /// </summary>
    private static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register("Minimum", typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(DefaultMinimumValue, OnRangeChanged));
    private static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register("Maximum", typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(DefaultMaximumValue, OnRangeChanged));
    private static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(NumericUpDown), new PropertyMetadata(DefaultDecimalPlaces, OnRangeChanged));
    /// <summary>
    /// Change has no callback because it is only read when the increment or decrement commands run.
    /// </summary>
    private static readonly DependencyProperty ChangeProperty = DependencyProperty.Register("Change", typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(DefaultChange));
    /// <summary>
    /// Two-way by default, so a bound source receives the coerced value; CoerceValue runs before
    /// OnValueChanged, which therefore only sees values already clipped and rounded.
    /// </summary>
    private static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal), typeof(NumericUpDown), new FrameworkPropertyMetadata(DefaultValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

    /// <summary>
    /// Re-coerces Value against the new bounds: with Value 10, lowering Maximum to 5 makes the
    /// effective Value 5 and raises ValueChanged.
    /// </summary>
    private static void OnRangeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => obj.CoerceValue(ValueProperty);

    public NumericUpDown()
    {
        InitializeComponent();
    }

    static NumericUpDown()
    {
        // These static commands and class bindings are created once for the type, and every
        // instance shares the same command objects.
        IncrementCommand = new RoutedCommand("IncrementCommand", typeof(NumericUpDown));
        DecrementCommand = new RoutedCommand("DecrementCommand", typeof(NumericUpDown));
        CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown), new CommandBinding(IncrementCommand, OnIncrementCommand));
        CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown), new CommandBinding(DecrementCommand, OnDecrementCommand));
        CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(IncrementCommand, new KeyGesture(Key.Up)));
        CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(IncrementCommand, new KeyGesture(Key.Right)));
        CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(DecrementCommand, new KeyGesture(Key.Down)));
        CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(DecrementCommand, new KeyGesture(Key.Left)));
    }

    public static RoutedCommand IncrementCommand { set; get; }

    public static RoutedCommand DecrementCommand { set; get; }

    public decimal Minimum
    {
        get => (decimal)GetValue(MinimumValueProperty);
        set => SetValue(MinimumValueProperty, value);
    }

    public decimal Maximum
    {
        get => (decimal)GetValue(MaximumValueProperty);
        set => SetValue(MaximumValueProperty, value);
    }

    public int DecimalPlaces
    {
        get => (int)GetValue(DecimalPlacesProperty);
        set => SetValue(DecimalPlacesProperty, value);
    }

    public decimal Change
    {
        get => (decimal)GetValue(ChangeProperty);
        set => SetValue(ChangeProperty, value);
    }

    public decimal Value
    {
        get => (decimal)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    private static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<decimal>), typeof(NumericUpDown));

    public event RoutedPropertyChangedEventHandler<decimal> ValueChanged
    {
        add => AddHandler(ValueChangedEvent, value);
        remove => RemoveHandler(ValueChangedEvent, value);
    }

    /// <summary>
    /// WPF calls this only when the effective value actually changes, so setting the same number
    /// again raises no event.
    /// </summary>
    private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
        if (obj is NumericUpDown numericUpDown)
        {
            var newValue = (decimal)args.NewValue;
            var e = new RoutedPropertyChangedEventArgs<decimal>((decimal)args.OldValue, newValue, ValueChangedEvent);
            numericUpDown.OnValueChanged(e);
        }
    }

    /// <summary>
    /// An override that skips the base call stops ValueChanged from being raised.
    /// </summary>
    protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<decimal> e)
    {
        RaiseEvent(e);
    }

    /// <summary>
    /// Clamps first, then rounds: with Minimum 0, Maximum 10 and DecimalPlaces 1, 12.34 becomes 10
    /// and 3.46 becomes 3.5. If Minimum exceeds Maximum, Minimum wins (Min 5, Max 3, value 4 gives
    /// 3, then 5). Decimal.Round accepts only 0 to 28 places and rounds midpoints to even, so 2.25
    /// becomes 2.2.
    /// </summary>
    private static decimal ClipValue(decimal newValue, NumericUpDown control)
    {
        newValue = Math.Max(control.Minimum, Math.Min(control.Maximum, newValue));
        newValue = Decimal.Round(newValue, control.DecimalPlaces);
        return newValue;
    }

    /// <summary>
    /// Changing Minimum, Maximum or DecimalPlaces later re-coerces the existing Value.
    /// </summary>
    private static object CoerceValue(DependencyObject obj, object value)
    {
        // The unboxing cast works because Value is registered as decimal, so WPF only passes
        // decimals here.
        var returnedValue = (decimal)value;
        if (obj is NumericUpDown control)
            returnedValue = ClipValue(returnedValue, control);
        return returnedValue;
    }

    protected static void OnIncrementCommand(object sender, ExecutedRoutedEventArgs e)
    {
        if (sender is NumericUpDown control)
            control.Increment();
    }

    /// <summary>
    /// Clips before assigning, and coercion clips again with the same result: Value 9.5, Change 1,
    /// Maximum 10 gives 10.
    /// </summary>
    protected void Increment() => Value = ClipValue(Value + Change, this);

    protected static void OnDecrementCommand(object sender, ExecutedRoutedEventArgs e)
    {
        if (sender is NumericUpDown control)
            control.Decrement();
    }

    /// <summary>
    /// Stops at Minimum the same way: Value 0.5, Change 1, Minimum 0 gives 0.
    /// </summary>
    protected void Decrement() => Value = ClipValue(Value - Change, this);
}
