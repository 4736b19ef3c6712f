/*
 * Converts a lookup field's posted values into a LookupFieldResult, with the field's lookup type
 * choosing how they are read. MSSQL and InformationScanner values arrive as one JSON array and
 * fill Values. The multi-choice kinds fill Values with the posted strings as they are. The
 * single-value kinds set Value to one string. Any type not named in the switch is logged as a
 * warning and rejected with an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using PriraTor.WebApps.Util;
using Newtonsoft.Json.Linq;
using Serilog;

// ReSharper disable CheckNamespace

#nullable disable

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    internal class LookupFieldTranslator : MvcFieldValueTranslator<LookupField>
    {
        private readonly ILogger _logger;

        public LookupFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<LookupField> Translate(string[] values, LookupField field)
        {
            _logger.Verbose("Field is {FieldType}. Matching", field.FieldType);
            // A new LookupType must be added to one of these groups; otherwise it reaches the
            // default branch and translation fails.
            switch (field.FieldType)
            {
                case LookupField.LookupType.MSSQL:
                case LookupField.LookupType.InformationScanner:
                {
                    // SingleOrDefault treats no posted value as blank but throws if several were
                    // posted.
                    var jsonValue = values.SingleOrDefault();
                    List<string> value = new List<string>();

                    if (!jsonValue.IsNullOrWhitespace())
                    {
                        _logger.Verbose("Converting Json Object");
                        // Each array element becomes its ToString text. A JSON string gives its
                        // content without quotes, while a nested object or array gives its JSON
                        // text.
                        var parsedValue = JArray.Parse(jsonValue);
                        foreach (var item in parsedValue)
                        {
                            value.Add(item.ToString());
                        }
                    }
     
                    return new LookupFieldResult(field)
                    {
                        Values = value.ToArray()
                    };
                }
                case LookupField.LookupType.ODBC:
                case LookupField.LookupType.CheckBoxes:
                case LookupField.LookupType.MultiSelect:
                case LookupField.LookupType.QueryableMulti:
                    // ODBC and the several-value display kinds (016) take every posted value as
                    // is, with no parsing and no single-value check.
                    return new LookupFieldResult(field)
                    {
                        Values = values
                    };
                // These single-value kinds accept at most one posted value and keep it as raw
                // text, with null or empty becoming string.Empty. Unlike the MSSQL branch, no JSON
                // is parsed, even if the text looks like JSON.
                case LookupField.LookupType.D365:
                case LookupField.LookupType.ODBCV2:
                case LookupField.LookupType.File:
                case LookupField.LookupType.DataverseAPI:
                case LookupField.LookupType.CosmosDB:
                case LookupField.LookupType.Smartstream:
                case LookupField.LookupType.Excel:
                case LookupField.LookupType.TextBox:
                case LookupField.LookupType.TextArea:
                case LookupField.LookupType.DropDown:
                case LookupField.LookupType.RadioButtons:
                case LookupField.LookupType.QueryableDropdown:
                case LookupField.LookupType.SingleTextbox:
                case LookupField.LookupType.SingleNumeric:
                {
                    _logger.Verbose("Getting first value");
                    var jsonValue = values.SingleOrDefault();

                    string value = string.Empty;

                    if (!string.IsNullOrEmpty(jsonValue))
                    {
                        value = jsonValue;
                    }

                    return new LookupFieldResult(field)
                    {
                        Value = value 
                    };
                }
                default:
                    _logger.Warning("Field type {FieldType} is not supported", field.FieldType);
                    // Reached for any LookupType value outside the listed cases, such as an
                    // integer cast to the enum that matches no named member.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
