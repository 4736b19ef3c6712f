/*
 * Regroups a flat field sequence into sections. When an enabled PageSeperator is present,
 * enumeration yields one new PageSeperator per section, holding the fields that follow it.
 * Otherwise the fields pass through unchanged. Regrouping is lazy and reruns on each enumeration.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    public class SectionDecorator : IEnumerable<Field>
    {
        private readonly IEnumerable<Field> _fields;

        public SectionDecorator(IEnumerable<Field> fields)
        {
            _fields = fields;
        }

        /// <inheritdoc cref="IEnumerable{T}.GetEnumerator"/>
        public IEnumerator<Field> GetEnumerator()
        {
            // Without an enabled separator there is nothing to group on, so callers get the
            // original sequence.
            return _fields.OfType<PageSeperator>().Any(f => !f.Disabled)
                ? getWrapped().GetEnumerator()
                : _fields.GetEnumerator();
        }

        private IEnumerable<Field> getWrapped()
        {
            PageSeperator? sectionSeperator = null;
            var fields = new List<Field>();

            foreach (var field in _fields)
            {
                // Disabled separators fail this test and stay as ordinary fields in the current
                // section.
                if (field is PageSeperator separator && !field.Disabled)
                {
                    if (sectionSeperator is not null)
                    {
                        // The previous section is closed before a new one starts, so it holds
                        // exactly the fields seen since its separator.
                        sectionSeperator.Fields = fields;
                        yield return sectionSeperator;

                        // Create a new field collection to assign to the section.
                        fields = new List<Field>();
                    }

                    // A copy is yielded, so assigning Fields leaves the input separators
                    // unchanged.
                    sectionSeperator = new PageSeperator
                    {
                        FieldName = separator.FieldName,
                        Icon = separator.Icon,
                        DisplayName = separator.DisplayName,
                        Disabled = separator.Disabled,
                        HelpText = separator.HelpText,
                        Hidden = separator.Hidden,
                        FieldVisibilitySettings = separator.FieldVisibilitySettings
                    };
                    
                    // Fields the separator already carries come first in its section.
                    fields.AddRange(separator.Fields ?? Enumerable.Empty<Field>());
                }
                else
                {
                    // Fields before the first enabled separator go into a synthetic Start section,
                    // so [A, S1, B] yields Start{A}, then S1{B}.
                    if(sectionSeperator is null)
                    {
                        // Create the first section.
                        sectionSeperator = new PageSeperator
                        {
                            FieldName = "start_section",
                            DisplayName = "Start",
                            Disabled = false,
                            HelpText = null,
                        };
                    };
                    
                    fields.Add(field);
                }
            }

            if (sectionSeperator is null)
            {
                yield break;
            }

            sectionSeperator.Fields = fields;
            yield return sectionSeperator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
