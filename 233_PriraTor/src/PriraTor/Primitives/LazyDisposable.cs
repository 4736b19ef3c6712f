#nullable enable
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Primitives;

/// <summary>
/// Only a value made by the factory is owned and disposed here; a value passed in or assigned
/// through Value stays with its caller.
/// </summary>
public class LazyDisposable<T> : IDisposable
        where T : class, IDisposable
{
    private readonly Func<T>? _valueFactory;
    private T? _value;
    private bool _isDisposed;
    /// <summary>
    /// Set on the first factory call and never cleared, so assigning Value throws from then on,
    /// even after disposal.
    /// </summary>
    private bool _ownsValue;

    /// <summary>
    ///     lazily initialized instance.
    ///     when accessed if it equals the initial default value it will be initialized and return
    ///     the return value of the 'value_factory' function
    ///     a value created this way will be disposed when this instance is disposed.
    ///     once a value has been created this way, setting the value throws an exception.
    /// </summary>
    public LazyDisposable(Func<T> value_factory) =>
        _valueFactory = value_factory ?? throw new ArgumentNullException(nameof(value_factory));

    /// <summary>
    ///     The given instance is not disposed when this instance is disposed.
    /// </summary>
    [SuppressMessage("ReSharper", "ConstantConditionalAccessQualifier")]
    public LazyDisposable(T value) => _value = value ?? throw new ArgumentNullException(nameof(value));

    public T Value
    {
        get
        {
            if (_value is null)
            {
                _value = CreateValue();
            }

            return _value;
        }
        set
        {
            // Replacing an owned instance would leave it undisposed.
            if (_ownsValue)
            {
                throw new InvalidOperationException(
                    $"{nameof(LazyDisposable<T>)}<{typeof(T).FullName}>.{nameof(Value)} can not be externally set after creating an internal object");
            }

            _value = value;
        }
    }

    private T CreateValue()
    {
        _ownsValue = true;
        return _valueFactory!();
    }

    protected virtual void Dispose(bool disposing)
    {
        // Further calls do nothing once disposed.
        if (!_isDisposed)
        {
            if (disposing && _ownsValue)
            {
                (_value as IDisposable)?.Dispose();
                _value = default;
            }

            _isDisposed = true;
        }
    }

    public void Dispose() => Dispose(true);
}
