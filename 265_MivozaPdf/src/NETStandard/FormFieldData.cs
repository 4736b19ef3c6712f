/*
 * Holds one form field entry: a name, a single value or an array of values, and optional children
 * used while the nested tree is read before flattening. FormFieldDataCollection is a plain list of
 * such entries, and its constructor ignores its FormData argument.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.NETStandard
{
    internal class FormFieldData
    {
        string name;
        string value;
        /// <summary>
        /// Set instead of Value when more than one value element was read; single values leave it
        /// null.
        /// </summary>
        string[] values;
        FormFieldDataCollection children;

        internal FormFieldData(string name, string value, string[] values)
        {
            this.name = name;
            this.value = value;
            this.values = values;
        }

        internal string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        internal string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
            }
        }

        internal string[] Values
        {
            get
            {
                return values;
            }

            set
            {
                values = value;
            }
        }

        /// <summary>
        /// Non-null only for entries read from nested field elements; flattened entries are created
        /// without children.
        /// </summary>
        internal FormFieldDataCollection Children
        {
            get
            {
                return children;
            }

            set
            {
                children = value;
            }
        }
    }

    internal sealed class FormFieldDataCollection : List<FormFieldData>
    {
        internal FormFieldDataCollection(FormData formData)
        {

        }
    }
}
