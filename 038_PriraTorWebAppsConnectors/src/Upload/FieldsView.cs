/*
 * Provides a read-only, name-addressable list over any sequence, using a caller-supplied delegate
 * to read each item's name. Name matching ignores case under the current culture.
 */
using System.Collections;

namespace PriraTor.WebApps.Connectors.Upload;

internal class FieldsView<T> : IReadOnlyList<T>, PriraTor.WebApps.Connectors.Sdk.Actions.Upload.IFieldsView<T>
{
    public delegate string GetFieldNameDelegate(T field);

    private readonly IEnumerable<T> _fields;
    private readonly GetFieldNameDelegate _getFieldNameMethod;

    public FieldsView(IEnumerable<T> fields, GetFieldNameDelegate getFieldNameMethod)
    {
        _fields = fields;
        _getFieldNameMethod = getFieldNameMethod;
    }

    /// <summary>
    /// First throws if no field matches, so call Contains beforehand when absence is possible.
    /// </summary>
    public T this[string name] => _fields.First(field => string.Equals(_getFieldNameMethod(field), name, StringComparison.CurrentCultureIgnoreCase));

    public T this[int index] => _fields.ElementAt(index);

    /// <summary>
    /// Count enumerates the whole source each time it is read.
    /// </summary>
    public int Count => _fields.Count();

    public bool Contains(string name) => _fields.Any(field => string.Equals(_getFieldNameMethod(field), name, StringComparison.CurrentCultureIgnoreCase));

    public IEnumerator<T> GetEnumerator() => _fields.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
