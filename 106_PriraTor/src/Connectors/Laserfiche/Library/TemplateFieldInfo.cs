using System.Collections.Generic;

namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>A template's field as the upload screens and actions show it.</summary>
    internal class TemplateFieldInfo
    {
        public string Name { get; set; }

        public TemplateFieldTypes Type { get; set; }

        /// <summary>The field's length (0: none).</summary>
        public int Size { get; set; }

        public bool Required { get; set; }

        /// <summary>The pattern a value must match (empty: any), and the message shown when it does not.</summary>
        public string Regex { get; set; }

        public string RegexError { get; set; }

        public string DefaultValue { get; set; }

        public bool MultiValued { get; set; }

        /// <summary>A list field's values.</summary>
        public List<string> ValidValues { get; set; }
    }
}
