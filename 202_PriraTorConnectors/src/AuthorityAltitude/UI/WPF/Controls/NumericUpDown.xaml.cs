/*
 * A WPF numeric spinner whose decimal Value is clamped to Minimum..Maximum and rounded to
 * DecimalPlaces by a coerce callback, and changing any of those three limits re-runs that coercion
 * on the current Value. Two routed commands step Value by Change; they are bound once for the type
 * to the Up/Right and Down/Left arrow keys. Each effective change of Value raises the bubbling
 * ValueChanged routed event carrying the old and new values. ValuePrecisionConverter is a
 * multi-value converter that formats a number with a given count of decimals and parses text back,
 * trying decimal, then int, float and double.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.Controls;

public partial class NumericUpDown : UserControl
{
  /// <summary>
  /// Created once for the type, with the class bindings; every control shares them.
  /// </summary>
  public static RoutedCommand IncrementCommand { get; set; }
  public static RoutedCommand DecrementCommand { get; set; }
  /// <summary>
  /// Registered under the public name Minimum with default 0; OnRangeChanged re-coerces Value
  /// whenever it changes, so raising Minimum above the current Value lifts Value to it.
  /// </summary>
  private static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register(nameof(Minimum), typeof(decimal), typeof(NumericUpDown),
    new PropertyMetadata(DefaultMinimumValue, OnRangeChanged));

  public decimal Minimum
  {
    get => (decimal)GetValue(MinimumValueProperty);
    set => SetValue(MinimumValueProperty, value);
  }

  /// <summary>
  /// Default is int.MaxValue converted to decimal, 2147483647; lowering it below the current Value
  /// pulls Value down through OnRangeChanged.
  /// </summary>
  private static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register(nameof(Maximum), typeof(decimal),
    typeof(NumericUpDown), new PropertyMetadata(DefaultMaximumValue, OnRangeChanged));

  public decimal Maximum
  {
    get => (decimal)GetValue(MaximumValueProperty);
    set => SetValue(MaximumValueProperty, value);
  }

  /// <summary>
  /// Defaults to 0, so Values are rounded to whole numbers unless this is set; changing it also
  /// re-coerces Value.
  /// </summary>
  private static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register(nameof(DecimalPlaces), typeof(int), typeof(NumericUpDown),
    new PropertyMetadata(DefaultDecimalPlaces, OnRangeChanged));

  public int DecimalPlaces
  {
    get => (int)GetValue(DecimalPlacesProperty);
    set => SetValue(DecimalPlacesProperty, value);
  }

  private const int DefaultDecimalPlaces = 0;

  /// <summary>
  /// The step used by Increment and Decrement, default 1; it has no change callback, so changing it
  /// leaves Value as it is.
  /// </summary>
  private static readonly DependencyProperty ChangeProperty = DependencyProperty.Register(nameof(Change), typeof(decimal), typeof(NumericUpDown),
    new PropertyMetadata(DefaultChange));

  public decimal Change
  {
    get => (decimal)GetValue(ChangeProperty);
    set => SetValue(ChangeProperty, value);
  }

  /// <summary>
  /// Two-way by default, so a plain binding writes user changes back to the source; CoerceValue
  /// runs on every set before OnValueChanged sees the result.
  /// </summary>
  private static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(decimal), typeof(NumericUpDown),
    new FrameworkPropertyMetadata(DefaultValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
      OnValueChanged, CoerceValue));

  public decimal Value
  {
    get => (decimal)GetValue(ValueProperty);
    set => SetValue(ValueProperty, value);
  }

  /// <summary>
  /// Bubbles, so a handler on any ancestor element receives changes from every NumericUpDown below
  /// it.
  /// </summary>
  private static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(nameof(ValueChanged), RoutingStrategy.Bubble,
    typeof(RoutedPropertyChangedEventHandler<decimal>), typeof(NumericUpDown));

  public event RoutedPropertyChangedEventHandler<decimal> ValueChanged
  {
    add => AddHandler(ValueChangedEvent, value);
    remove => RemoveHandler(ValueChangedEvent, value);
  }

  /// <summary>
  /// Static property-changed callback that bridges to the instance virtual, packing the boxed old
  /// and new decimals into routed event arguments.
  /// </summary>
  private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
  {
    if (obj is NumericUpDown control)
    {
      var old_value = (decimal)args.OldValue;
      var new_value = (decimal)args.NewValue;
      var e = new RoutedPropertyChangedEventArgs<decimal>(old_value, new_value, ValueChangedEvent);
      control.OnValueChanged(e);
    }
  }

  /// <summary>
  /// Override point for subclasses; the ValueChanged event is raised only by this base body, so an
  /// override that skips base raises nothing.
  /// </summary>
  protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<decimal> e)
  {
    RaiseEvent(e);
  }

  [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S2589:Boolean expressions should not be gratuitous", Justification = "<Pending>")]
  private static decimal ClipValue(decimal newValue, NumericUpDown control)
  {
    // Clamps first, then rounds; for Minimum 0, Maximum 10, DecimalPlaces 1, an input of 12.34
    // becomes 10 and 3.456 becomes 3.5, and decimal.Round uses banker's rounding, so 2.25 becomes
    // 2.2.
    newValue = Math.Max(control.Minimum, Math.Min(control.Maximum, newValue));
    newValue = decimal.Round(newValue, control.DecimalPlaces);
    return newValue;
  }

  /// <summary>
  /// Coerce callback for ValueProperty; the value is always a boxed decimal, and an owner that is
  /// not a NumericUpDown gets it back unchanged.
  /// </summary>
  private static object CoerceValue(DependencyObject obj, object value)
  {
    var new_value = (decimal)value;

    if (obj is NumericUpDown control)
    {
      new_value = ClipValue(new_value, control);
    }

    return new_value;
  }

  private const decimal DefaultMinimumValue = 0;
  private const decimal DefaultMaximumValue = int.MaxValue;
  private const decimal DefaultValue = 0;
  private const decimal DefaultChange = 1;

  /// <summary>
  /// Forces WPF to run CoerceValue again against the new range or precision; for example Value 50
  /// with Maximum set to 20 becomes 20 and ValueChanged reports 50 to 20.
  /// </summary>
  private static void OnRangeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => obj.CoerceValue(ValueProperty);

  public NumericUpDown()
  {
    InitializeComponent();
  }

  /// <summary>
  /// Runs once per type, so the commands and the key gestures are shared by every instance and need
  /// no per-control registration.
  /// </summary>
  static NumericUpDown()
  {
    IncrementCommand = new RoutedCommand(nameof(IncrementCommand), typeof(NumericUpDown));
    DecrementCommand = new RoutedCommand(nameof(DecrementCommand), typeof(NumericUpDown));

    CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown), new CommandBinding(IncrementCommand, OnIncrementCommand));
    CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown), new CommandBinding(DecrementCommand, OnDecrementCommand));

    CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(IncrementCommand, new KeyGesture(Key.Up)));
    CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(IncrementCommand, new KeyGesture(Key.Right)));
    CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(DecrementCommand, new KeyGesture(Key.Down)));
    CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(DecrementCommand, new KeyGesture(Key.Left)));
  }

  /// <summary>
  /// Class command handler; sender is the NumericUpDown on which the command was executed, and
  /// anything else is ignored.
  /// </summary>
  protected static void OnIncrementCommand(object sender, ExecutedRoutedEventArgs e)
  {
    if (sender is NumericUpDown control)
    {
      control.Increment();
    }
  }

  protected void Increment()
  {
    // Clipping here gives the same result as the coercion that follows; with Value 9.5, Change 1
    // and Maximum 10, Value becomes 10, not 10.5.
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
    // Mirrors Increment at the lower bound: with Value 0.5, Change 1 and Minimum 0, Value becomes
    // 0.
    Value = ClipValue(Value - Change, this);
  }
}

/// <summary>
/// Expects values[0] to be the number and values[1] a boxed int giving the number of decimals.
/// </summary>
public class ValuePrecisionConverter : IMultiValueConverter
{
  public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
  {
    // A new NumberFormatInfo has invariant-style symbols, so the output always uses "." as decimal
    // separator, whatever the culture argument; the "f" format takes its digit count from
    // NumberDecimalDigits, so 3.14159m with 2 gives "3.14".
    var num_format = new NumberFormatInfo
    {
      NumberDecimalDigits = (int)values[1]
    };
    object v0 = values[0];
    if (v0 is decimal d)
    {
      return d.ToString("f", num_format);
    }
    if (v0 is int i)
    {
      return i.ToString("f", num_format);
    }
    if (v0 is float s)
    {
      return s.ToString("f", num_format);
    }
    if (v0 is double f)
    {
      return f.ToString("f", num_format);
    }

    // Any other type, including null or a string, passes through unchanged.
    return values[0];
  }

  public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
  {
    if (value is string text)
    {
      // Decimal is tried first and parses with the invariant culture used by Convert; int, float
      // and double are reached only when it fails.
      if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal decimal_value))
      {
        return [
          decimal_value
        ];
      }

      // Uses the current culture and default integer styles, unlike the invariant-culture parses
      // around it.
      if (int.TryParse(text, out int int_value))
      {
        return [
          int_value
        ];
      }

      // Accepts exponents, which decimal parsing with NumberStyles.Number rejects; "1e5" reaches
      // this branch and yields 100000f.
      if (float.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float float_value))
      {
        return [
          float_value
        ];
      }

      if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double double_value))
      {
        return [
          double_value
        ];
      }
    }

    // Non-string input, or text that no parser accepts, comes back unchanged as the single
    // element.
    return [
      value
    ];
  }
}
