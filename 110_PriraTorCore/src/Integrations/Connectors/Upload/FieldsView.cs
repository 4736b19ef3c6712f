// Joined from 222_PriraTorConnectorHost/src/Client/Upload (the connector host's copy of this field model), in the namespace 110's callers name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Integrations.Connectors.Upload
{
    /// <summary>
    /// A live view over a sequence: each lookup, Count or Contains enumerates the sequence again,
    /// so it reflects the current contents and costs O(n) per call.
    /// </summary>
    internal sealed class FieldsView<T>
        : PriraTor.Connectors.Sdk.Client.Actions.Upload.IFieldsView<T>
    {
        private readonly IEnumerable<T> _fields;
        private readonly GetFieldNameDelegate _getFieldNameMethod;

        public FieldsView(IEnumerable<T> fields,
                          GetFieldNameDelegate get_field_name_method)
        {
            _fields = fields;
            _getFieldNameMethod = get_field_name_method;
        }

        public T this[string name]
        {
            get
            {
                try
                {
                    // First returns the earliest match by case-insensitive name, so when several
                    // fields share a name it picks the first. The InvalidOperationException from
                    // an empty match is rethrown with the name for context.
                    return _fields.First(field => string.Equals(_getFieldNameMethod(field),
                                                                name,
                                                                StringComparison.CurrentCultureIgnoreCase));
                }
                catch (InvalidOperationException ex)
                {
                    throw new InvalidOperationException($"Could not get field with name '{name}'. Field does not exist.", ex);
                }
            }
        }

        public T this[int index]
        {
            get
            {
                try
                {
                    // ElementAt throws ArgumentOutOfRangeException for a negative index or one
                    // past the end.
                    return _fields.ElementAt(index);
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    // This constructor overload takes (message, innerException), so the message
                    // text lands in Message and not in ParamName.
                    throw new ArgumentOutOfRangeException($"Could not get field at index {index}. Index was out of range.", ex);
                }
            }
        }

        public int Count => _fields.Count();

        public bool Contains(string name)
        {
            return _fields.Any(field => string.Equals(_getFieldNameMethod(field),
                                                      name,
                                                      StringComparison.CurrentCultureIgnoreCase));
        }

        public IEnumerator<T> GetEnumerator() => _fields.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public delegate string GetFieldNameDelegate(T field);
    }
}
