using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Microsoft.Extensions.Primitives;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    /// <summary>
    /// The posted form values of a set of fields as field results: each field whose name was posted is
    /// translated by the translator its type resolves to. Fields with no posted key give no result.
    /// </summary>
    public class MvcFormFieldCollectionProxy : IEnumerable<IFieldResult>
    {
        /// <summary>
        /// Built by the container (RegisterGeneratedFactory) with the form values and the fields to read.
        /// </summary>
        public delegate MvcFormFieldCollectionProxy Factory(IEnumerable<KeyValuePair<string, StringValues>> form, IEnumerable<Field> fields);

        private readonly IEnumerable<KeyValuePair<string, StringValues>> _form;
        private readonly IEnumerable<Field> _fields;
        private readonly MvcFieldValueTranslator.Locate _translator;

        public MvcFormFieldCollectionProxy(IEnumerable<KeyValuePair<string, StringValues>> form, IEnumerable<Field> fields, MvcFieldValueTranslator.Locate translator)
        {
            _form = form;
            _fields = fields;
            _translator = translator;
        }

        public IEnumerator<IFieldResult> GetEnumerator()
        {
            var posted = _form
                .GroupBy(pair => pair.Key)
                .ToDictionary(group => group.Key, group => group.SelectMany(pair => pair.Value.ToArray()).ToArray());

            foreach (var field in _fields)
            {
                if (!posted.TryGetValue(field.FieldName, out var values))
                {
                    continue;
                }

                yield return _translator(field).Translate(values, field);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
