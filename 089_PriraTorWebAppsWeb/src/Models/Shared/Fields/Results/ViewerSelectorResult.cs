/*
 * Viewer selector result: one string value plus a dictionary of attributes for the
 * attribute-result interface. Type is always ViewerSelector; Attributes has a public setter, while
 * Value can only be set inside the assembly.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class ViewerSelectorResult : BaseFieldResult<ViewerSelectorField>, IFieldAttributeResult
    {
        public ViewerSelectorResult(ViewerSelectorField field)
            : base(field)
        { }

        public FieldTypes? Type => FieldTypes.ViewerSelector;

        public string Value { get; internal set; }

        public Dictionary<string, string> Attributes { get; set; }
    }
}
