namespace PriraTor.IO.Windows;

/// <summary>
/// A source paired with the target it goes to, e.g. a file path and the path it is moved to.
/// </summary>
public class Mapping<TSource, TTarget>
{
    public Mapping(TSource source, TTarget target)
    {
        Source = source;
        Target = target;
    }

    public TSource Source { get; }

    public TTarget Target { get; set; }
}
