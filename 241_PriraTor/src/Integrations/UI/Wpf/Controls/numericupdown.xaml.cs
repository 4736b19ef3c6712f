using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace PriraTor.Integrations.UI.Wpf.Controls;

/// <summary>
/// Interaction logic for wpf/Controls/NumericUpDown.xaml
/// </summary>
public partial class NumericUpDown: UserControl {
  /// <summary>
  /// Minimum value property
  /// </summary>
  private static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register("Minimum", typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(DefaultMinimumValue, OnRangeChanged));

  /// <summary>
  /// Maximum value property
  /// </summary>
  private static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register("Maximum", typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(DefaultMaximumValue, OnRangeChanged));

  /// <summary>
  /// DecimalPlaces property
  /// </summary>
  private static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(NumericUpDown), new PropertyMetadata(DefaultDecimalPlaces, OnRangeChanged));

  /// <summary>
  /// Change value property
  /// </summary>
  private static readonly DependencyProperty ChangeProperty = DependencyProperty.Register("Change", typeof(decimal), typeof(NumericUpDown), new PropertyMetadata(DefaultChange));

  /// <summary>
  /// Value property
  /// </summary>
  private static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal), typeof(NumericUpDown), new FrameworkPropertyMetadata(DefaultValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

  /// <summary>
  /// Value changed event
  /// </summary>
  private static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<decimal>), typeof(NumericUpDown));

  /// <summary>
  /// The minimum value
  /// </summary>
  public decimal Minimum {
    get {
      return (decimal) GetValue(MinimumValueProperty);
    }
    set {
      SetValue(MinimumValueProperty, value);
    }
  }

  /// <summary>
  /// The maximum value.
  /// </summary>
  public decimal Maximum {
    get {
      return (decimal) GetValue(MaximumValueProperty);
    }
    set {
      SetValue(MaximumValueProperty, value);
    }
  }

  /// <summary>
  /// Default decimal places
  /// </summary>
  private const int DefaultDecimalPlaces = 0;

  /// <summary>
  /// DecimalPlaces
  /// </summary>
  public int DecimalPlaces {
    get {
      return (int) GetValue(DecimalPlacesProperty);
    }
    set {
      SetValue(DecimalPlacesProperty, value);
    }
  }

  /// <summary>
  /// The increment/decrement value.
  /// </summary>
  public decimal Change {
    get {
      return (decimal) GetValue(ChangeProperty);
    }
    set {
      SetValue(ChangeProperty, value);
    }
  }

  /// <summary>
  /// The actual value.
  /// </summary>
  public decimal Value {
    get {
      return (decimal) GetValue(ValueProperty);
    }
    set {
      SetValue(ValueProperty, value);
    }
  }

  /// <summary>
  /// Value Changed event handler
  /// </summary>
  public event RoutedPropertyChangedEventHandler<decimal> ValueChanged {
    add {
      AddHandler(ValueChangedEvent, value);
    }
    remove {
      RemoveHandler(ValueChangedEvent, value);
    }
  }

  /// <summary>
  /// Relays the dependency property change as the bubbling ValueChanged routed event so parents can
  /// listen without binding.
  /// </summary>
  private static void OnValueChanged(DependencyObject obj,
                                     DependencyPropertyChangedEventArgs args) {
    if (obj is NumericUpDown control) {
      var newValue = (decimal) args.NewValue;
      var e = new RoutedPropertyChangedEventArgs<decimal>((decimal) args.OldValue, newValue, ValueChangedEvent);
      control.OnValueChanged(e);
    }
  }

  protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<decimal> e) {
    RaiseEvent(e);
  }

  /// <summary>
  /// Default minimum value for the control
  /// </summary>
  private const decimal DefaultMinimumValue = 0;

  /// <summary>
  /// Default maximum value for the control
  /// </summary>
  private const decimal DefaultMaximumValue = int.MaxValue;

  /// <summary>
  /// Default value for the control
  /// </summary>
  private const decimal DefaultValue = 0;

  /// <summary>
  /// Default increment/decrement for the control
  /// </summary>
  private const decimal DefaultChange = 1;

  /// <summary>
  /// Clips a value to fit the <see cref="Minimum"/> and <see cref="Maximum"/> range
  /// </summary>
  /// <param name="newValue">The value to be clipped</param>
  /// <param name="control">The <see cref="NumericUpDown"/> control to use for the range</param>
  /// <returns>
  /// The <paramref name="newValue"/> normalized to the range defined by the <see
  /// cref="Minimum"/> and <see cref="Maximum"/> values
  /// </returns>
  private static decimal ClipValue(decimal newValue, NumericUpDown control) {
    // Clamp first, then round; rounding after the clamp can still land a hair past a bound, e.g.
    // Maximum 9.995 with 2 places gives 10.00.
    newValue = Math.Max(control.Minimum, Math.Min(control.Maximum, newValue));

    // Round to specified decimal places (e.g. 2 places = 76.33) and ensure we don’t expose any more decimal places than wanted.
    newValue = decimal.Round(newValue, control.DecimalPlaces);

    return newValue;
  }

  /// <summary>
  /// Coerces the value
  /// </summary>
  /// <param name="obj">The object whose dependency property is being coerced</param>
  /// <param name="value">The dependency property being coerced</param>
  /// <returns>The changed value for the dependency property</returns>
  private static object CoerceValue(DependencyObject obj,
                                    object           value) {
    // Every assignment to Value passes through here, so values set from bindings or code are
    // clipped as well as those from the arrow commands.
    var newValue = (decimal) value;

    if (obj is NumericUpDown control) {
      newValue = ClipValue(newValue, control);
    }

    return newValue;
  }

  /// <summary>
  /// Command identifier for command to increment the control value.
  /// </summary>
  public static RoutedCommand IncrementCommand { get; set; }

  /// <summary>
  /// Command identifier for command to decrement the control value.
  /// </summary>
  public static RoutedCommand DecrementCommand { get; set; }

  /// <summary>
  /// Class constructor for initialing the static fields
  /// </summary>
  static NumericUpDown() {
    IncrementCommand = new RoutedCommand("IncrementCommand", typeof(NumericUpDown));
    DecrementCommand = new RoutedCommand("DecrementCommand", typeof(NumericUpDown));

    // Class bindings apply to every NumericUpDown, so the arrow keys step the value wherever focus
    // sits inside the control.
    CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown),
                                               new CommandBinding(IncrementCommand, OnIncrementCommand));

    CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown),
                                               new CommandBinding(DecrementCommand, OnDecrementCommand));

    CommandManager.RegisterClassInputBinding(typeof(NumericUpDown),
                                             new InputBinding(IncrementCommand, new KeyGesture(Key.Up)));

    CommandManager.RegisterClassInputBinding(typeof(NumericUpDown),
                                             new InputBinding(IncrementCommand, new KeyGesture(Key.Right)));

    CommandManager.RegisterClassInputBinding(typeof(NumericUpDown),
                                             new InputBinding(DecrementCommand, new KeyGesture(Key.Down)));

    CommandManager.RegisterClassInputBinding(typeof(NumericUpDown),
                                             new InputBinding(DecrementCommand, new KeyGesture(Key.Left)));
  }

  /// <summary>
  /// Class constructor for initialing a NumericUpDown
  /// </summary>
  public NumericUpDown() {
    InitializeComponent();
  }

  private static void OnRangeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
    obj.CoerceValue(ValueProperty);
  }


  protected static void OnIncrementCommand(object                           sender,
                                           ExecutedRoutedEventArgs e) {
    if (sender is NumericUpDown control) {
      control.Increment();
    }
  }

  protected void Increment() {
    // Stepping past a bound stops at the bound: at Maximum 10 with Change 3, a Value of 9 becomes
    // 10, not 12.
    Value = ClipValue(Value + Change, this);
  }

  protected static void OnDecrementCommand(object                           sender,
                                           ExecutedRoutedEventArgs e) {
    if (sender is NumericUpDown control) {
      control.Decrement();
    }
  }

  protected void Decrement() {
    Value = ClipValue(Value - Change, this);
  }
}

/// <summary>
/// A converted to format a decimal number according to the number of decimal places
/// </summary>
public class ValuePrecisionConverter: IMultiValueConverter {
  public object Convert(object[] values,
                        Type     targetType,
                        object   parameter,
                        CultureInfo    culture) {
    // values[1] must be an int decimal-digit count; the cast throws if the second binding yields
    // anything else.
    var nfi = new NumberFormatInfo {
        NumberDecimalDigits = (int) values[1]
    };

    switch (values[0]) {
      case decimal d:
        // The "f" format with NumberDecimalDigits 2 turns 76.3 into "76.30"; other formatting
        // comes from this fresh NumberFormatInfo, not from the culture argument.
        return d.ToString("f", nfi);
      case int i:
        return i.ToString("f", nfi);
      case float f:
        return f.ToString("f", nfi);
      case double d:
        return d.ToString("f", nfi);
    }

    // Unrecognised types are passed through unformatted.
    return values[0];
  }

  public object[] ConvertBack(object    value,
                              Type[]    targetTypes,
                              object    parameter,
                              CultureInfo culture) {
    switch (value) {
      case string s:
        // Types are tried from widest precision to narrowest, so any text decimal accepts comes
        // back as decimal; the later parsers only see text decimal rejects, such as exponent
        // forms. Decimal is read with the invariant culture, matching the "." that Convert writes.
        if (decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var d)) {
          return new object[] { d };
        }

        if (int.TryParse(s, out var i)) {
          return new object[] { i };
        }

        if (float.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float f)) {
          return new object[] { f };
        }

        if (double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var d1)) {
          return new object[] { d1 };
        }

        break;
    }

    // Unparseable text is returned unchanged as the single back value.
    return new[] { value };
  }
}
