/*
 * Reads a grid selection field's single posted value as a boolean flag, with false for anything
 * unreadable.
 */
using System;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Serilog;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{

    public class GridSelectionFieldTranslator : MvcFieldValueTranslator<GridSelectionField>
    {
        private readonly ILogger _logger;

        public GridSelectionFieldTranslator(ILogger logger)
        {
            _logger = logger;
            
        }

        protected override IFieldResult<GridSelectionField> Translate(string[] values, GridSelectionField field)
        {
            _logger.Verbose("Field is {FieldType}. Matching", field.FieldType);
            // Single throws unless exactly one value was posted.
            var stringValue = values.Single();
            
            // bool.TryParse accepts true or false in any letter case, e.g. TRUE gives true. Any
            // other text, including empty or null, falls through to false below rather than
            // failing.
            if (bool.TryParse(stringValue, out var value))
            {
                return new GridSelectionResult(field)
                {
                    Value = value
                };
            }
            
            return new GridSelectionResult(field)
            {
                Value = false
            };
        }
    }
}
