/*
 * Builds a column description from a SharePoint field definition in XML and translates between
 * stored value strings and parallel arrays of selected names and ids. The constructor reads the
 * field's attributes, optional Customization properties, choice list and default value once, and
 * all properties have private setters. Every flag and mapping property is worked out from the
 * stored type string on each call. UnpackValue and PackValue convert in opposite directions around
 * the ";#" separator, while PackDisplayValue builds comma-joined text for showing to users.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePointOnline.Client
{
    public class SpColumn
    {
        /// <summary>
        /// These values are compared case-sensitively with the field's Type attribute in the flag
        /// properties, PluginType, UnpackValue and PackValue.
        /// </summary>
        public const String SpTextType = "Text";
        public const String SpMultilineType = "Note";
        public const String SpUserType = "User";
        public const String SpMultiuserType = "UserMulti";
        public const String SpNumberType = "Number";
        public const String SpCurrencyType = "Currency";
        public const String SpDatetimeType = "DateTime";
        public const String SpChoiceType = "Choice";
        public const String SpMultichoiceType = "MultiChoice";
        public const String SpLookupType = "Lookup";
        public const String SpMultilookupType = "LookupMulti";
        public const String SpBooleanType = "Boolean";
        /// <summary>
        /// Compared with the Format attribute. A DateTime column shows as date-only only when
        /// Format equals this value exactly.
        /// </summary>
        public const String SpDateformatDateonly = "DateOnly";
        public const String SpDateformatDatetime = "DateTime";
        public const String SpBusinessData = "BusinessData";
        public const String SpTaxonomyType = "TaxonomyFieldType";
        public const String SpTaxonomymultiType = "TaxonomyFieldTypeMulti";
        public const String SpComputedType = "Computed";
        public const String SpCalculatedType = "Calculated";
        public const String SpWorkflowstatusType = "WorkflowStatus";

        /// <summary>
        /// Separates id from name inside a lookup value, and separates consecutive entries in
        /// multi-value values, as in "1;#A;#2;#B".
        /// </summary>
        public const String ValueSeparator = ";#";

        /// <summary>
        /// Raw Type attribute. It is null when the element has no Type, which makes every type
        /// check false and makes PluginType fall back to Text.
        /// </summary>
        private String _type;
        /// <summary>
        /// Kept separate so DisplayName can fall back to Name when this is null or empty.
        /// </summary>
        private String _displayName;
        /// <summary>
        /// One of two sources for IsHidden; the Group value is the other.
        /// </summary>
        private bool _hidden;

        /// <summary>
        /// Attributes are matched by local name alone, so a namespace on them does not matter.
        /// Absent attributes leave their defaults: null strings, Guid.Empty, false or zero. An ID
        /// or MaxLength that does not parse throws FormatException, and no column is built.
        /// </summary>
        public SpColumn(XElement column, ILogger logger)
        {
            // Child elements below are looked up in the column's default namespace, so they are
            // found only if they share it.
            string metaNamespace = column.GetDefaultNamespace().NamespaceName;
            XName myName = null;
            // The whole element is serialized here without formatting, even when debug logging is
            // off.
            string temp = column.ToString(SaveOptions.DisableFormatting);
            logger.LogDebug("XElement={0}", temp);
            foreach (XAttribute attr in column.Attributes())
            {
                switch (attr.Name.LocalName)
                {
                    case "Type":
                        _type = attr.Value;
                        break;
                    case "Name":
                        RawName = attr.Value;
                        break;
                    case "StaticName":
                        StaticName = attr.Value;
                        break;
                    case "ID":
                        Id = Guid.Parse(attr.Value);
                        break;
                    case "Description":
                        Description = attr.Value;
                        break;
                    case "DisplayName":
                        _displayName = attr.Value;
                        break;
                    case "Group":
                        Group = attr.Value;
                        break;
                    case "Hidden":
                        // Upper-casing makes "true", "True" and "TRUE" all count. Any other text,
                        // "1" included, counts as false.
                        _hidden = attr.Value.ToUpper() == "TRUE";
                        break;
                    case "Format":
                        DateFormat = attr.Value;
                        break;
                    case "Required":
                        Required = attr.Value.ToUpper() == "TRUE";
                        break;
                    case "MaxLength":
                        MaxLength = int.Parse(attr.Value);
                        break;
                    case "List":
                        LookupListId = attr.Value;
                        break;
                    case "ShowField":
                        LookupFieldName = attr.Value;
                        break;
                }
            }

            // Customization holds name/value property pairs. Only SspId, TermSetId and TextField
            // are taken, matched case-insensitively and each parsed as a Guid. Pairs lacking
            // either a Name or a Value element are skipped.
            myName = XName.Get("Customization", metaNamespace);
            XElement customElements = column.Element(myName);
            if (customElements != null)
            {
                myName = XName.Get("ArrayOfProperty", metaNamespace);
                XElement customInfo = customElements.Element(myName);
                IEnumerable<XElement> customItems = customInfo.Elements();
                foreach (XElement customItem in customItems)
                {
                    myName = XName.Get("Name", metaNamespace);
                    XElement keyObj = customItem.Element(myName);
                    myName = XName.Get("Value", metaNamespace);
                    XElement valueObj = customItem.Element(myName);
                    if (keyObj != null && valueObj != null)
                    {
                        switch (keyObj.Value.ToUpper())
                        {
                            case "SSPID":
                                SspId = Guid.Parse(valueObj.Value);
                                break;
                            case "TERMSETID":
                                TermSetId = Guid.Parse(valueObj.Value);
                                break;
                            case "TEXTFIELD":
                                TextField = Guid.Parse(valueObj.Value);
                                break;
                        }
                    }
                }
            }

            // get choice lists
            Choices = new List<String>();
            // Choices is never null. It stays empty when there is no CHOICES element; otherwise it
            // holds each child's text in document order.
            myName = XName.Get("CHOICES", metaNamespace);
            XElement choicesInfo = column.Element(myName);
            if (choicesInfo != null)
            {
                foreach (XElement choiceInfo in choicesInfo.Elements())
                {
                    Choices.Add(choiceInfo.Value);
                }
            }

            // A missing Default element gives an empty string rather than null, so HasDefaultValue
            // is false both when the element is missing and when its text is empty.
            myName = XName.Get("Default", metaNamespace);
            XElement defaultValueInfo = column.Element(myName);
            if (defaultValueInfo != null)
            {
                DefaultValue = defaultValueInfo.Value;
            }
            else { DefaultValue = ""; }
        }

        /// <summary>
        /// Null when the Name attribute is missing or empty; otherwise it is the raw name passed
        /// through SpHelper.DecodeColumnName.
        /// </summary>
        public String Name
        {
            get
            {
                if (!String.IsNullOrEmpty(RawName))
                {
                    return SpHelper.DecodeColumnName(RawName);
                }
                return null;
            }
        }

        public String RawName { get; private set; }

        /// <summary>
        /// Falls back to Name, which may itself be null.
        /// </summary>
        public String DisplayName
        {
            get
            {
                if (String.IsNullOrEmpty(_displayName))
                    return Name;
                else
                    return _displayName;
            }
        }

        public Guid SspId { get; private set; }

        public Guid TermSetId { get; private set; }

        public Guid TextField { get; private set; }

        public String StaticName { get; private set; }

        public String Description { get; private set; }

        public String Group { get; private set; }

        /// <summary>
        /// True when the column is in the "_Hidden" group or its Hidden attribute is true; either
        /// one alone is enough.
        /// </summary>
        public Boolean IsHidden
        {
            get
            {
                return (Group == "_Hidden") || _hidden;
            }
        }

        public Guid Id { get; private set; }

        public String DateFormat { get; private set; }

        public String SharePointType
        {
            get { return _type; }
        }

        /// <summary>
        /// Computed, Calculated and WorkflowStatus columns count as unsupported. Any other type,
        /// including a null type, does not.
        /// </summary>
        public Boolean IsUnsupportedType
        {
            get
            {
                Boolean unsupported = false;

                switch (_type)
                {
                    case SpComputedType:
                    case SpCalculatedType:
                    case SpWorkflowstatusType:
                        unsupported = true;
                        break;
                }
                return unsupported;
            }
        }

        /// <summary>
        /// True for types whose values are picked from a set: choices, users, lookups, business
        /// data and taxonomy terms. Text, number, date and yes/no types fall outside it.
        /// </summary>
        public Boolean IsSelectionType
        {
            get
            {
                Boolean selection = false;

                switch (_type)
                {
                    case SpChoiceType:
                    case SpUserType:
                    case SpMultiuserType:
                    case SpMultichoiceType:
                    case SpLookupType:
                    case SpMultilookupType:
                    case SpBusinessData:
                    case SpTaxonomyType:
                    case SpTaxonomymultiType:
                        selection = true;
                        break;
                }
                return selection;
            }
        }

        /// <summary>
        /// Covers only MultiChoice, LookupMulti and UserMulti. The taxonomy multi type is not
        /// counted, so PackDisplayValue shows only its first name.
        /// </summary>
        public Boolean IsMultiValueType
        {
            get
            {
                Boolean multivalue = false;

                switch (_type)
                {
                    case SpMultichoiceType:
                    case SpMultilookupType:
                    case SpMultiuserType:
                        multivalue = true;
                        break;
                }
                return multivalue;
            }
        }

        public Boolean Required { get; private set; }

        public int MaxLength { get; private set; }

        /// <summary>
        /// The List attribute kept as raw text, without parsing.
        /// </summary>
        public String LookupListId { get; private set; }

        public String LookupFieldName { get; private set; }

        public List<String> Choices { get; private set; }

        public Boolean HasDefaultValue
        {
            get
            {
                return !String.IsNullOrEmpty(DefaultValue);
            }
        }

        public String DefaultValue { get; private set; }
        /// <summary>
        /// Maps the SharePoint type to the label the connector exposes. User columns map to their
        /// lookup counterparts, Note becomes "Multi-line Text" and Boolean becomes "Yes/No". Any
        /// type not listed, including Computed, Calculated and a null type, comes out as Text.
        /// </summary>
        public string PluginType
        {
            get
            {
                switch (_type)
                {
                    case SpTextType:
                        return SpTextType;
                    case SpUserType:
                        return SpLookupType;
                    case SpMultiuserType:
                        return SpMultilookupType;
                    case SpMultilineType:
                        return "Multi-line Text";
                    case SpNumberType:
                        return SpNumberType;
                    case SpCurrencyType:
                        return SpCurrencyType;
                    case SpDatetimeType:
                        // A Format of "DateOnly" gives "Date". A missing Format or any other value
                        // gives "Date & Time".
                        return DateFormat == SpDateformatDateonly ? "Date" : "Date & Time";
                    case SpChoiceType:
                        return SpChoiceType;
                    case SpMultichoiceType:
                        return SpMultichoiceType;
                    case SpLookupType:
                        return SpLookupType;
                    case SpMultilookupType:
                        return SpMultilookupType;
                    case SpBooleanType:
                        return "Yes/No";
                    case SpTaxonomyType:
                        return SpTaxonomyType;
                    case SpTaxonomymultiType:
                        return SpTaxonomymultiType;
                    default:
                        return SpTextType;
                }
            }

        }

        /// <summary>
        /// Splits a stored value into parallel id and name arrays for Choice, Lookup, MultiChoice
        /// and LookupMulti columns. Both ref arrays are reset to empty first, so a false return
        /// leaves the caller with empty arrays. An empty or null value returns true with nothing
        /// selected. Every other type, User and UserMulti included, returns false.
        /// </summary>
        public Boolean UnpackValue(String storedValue, ref String[] selectedNames, ref String[] selectedIds)
        {
            selectedNames = new string[0];
            selectedIds = new string[0];
            var separator = new[] { ValueSeparator };

            if (string.IsNullOrEmpty(storedValue))
                return true;

            switch (_type)
            {
                // A single choice serves as its own id, so both outputs refer to the same array
                // instance.
                case SpChoiceType:
                    selectedNames = new string[] { storedValue };
                    selectedIds = selectedNames;
                    break;
                // Exactly one separator is required. "12;#Title" gives id "12" and name "Title",
                // while a name that itself contains ";#" yields three parts and fails.
                case SpLookupType:
                    string[] parts = storedValue.Split(separator, StringSplitOptions.None);
                    if (parts.Length != 2)
                        return false;
                    selectedIds = new string[] { parts[0] };
                    selectedNames = new string[] { parts[1] };
                    break;
                // Empty entries are dropped, so the leading and trailing separators that PackValue
                // adds disappear: ";#A;#B;#" gives ["A","B"]. Names and ids again share one array.
                case SpMultichoiceType:
                    selectedNames = storedValue.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    selectedIds = selectedNames;
                    break;
                // Parts alternate id then name. "1;#A;#2;#B" splits into four parts, giving ids
                // ["1","2"] and names ["A","B"]. An odd count such as "1;#A;#2" returns false.
                // Empty parts are kept so that ids and names stay paired by position.
                case SpMultilookupType:
                    string[] multiParts = storedValue.Split(separator, StringSplitOptions.None);
                    if ((multiParts.Length % 2) != 0)
                        return false;
                    selectedIds = new string[multiParts.Length / 2];
                    selectedNames = new string[multiParts.Length / 2];
                    for (int i = 0; i < (multiParts.Length / 2); i++)
                    {
                        selectedIds[i] = multiParts[i * 2];
                        selectedNames[i] = multiParts[i * 2 + 1];
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Does the reverse of UnpackValue, building the stored string from parallel name and id
        /// arrays. An empty names array returns "" before the type is checked, and unlisted types
        /// such as Text also give "". Single-value types use only the first entry, and selectedIds
        /// is read only for user and lookup types.
        /// </summary>
        public String PackValue(String[] selectedNames, String[] selectedIds)
        {
            String outputVal = "";
            if (selectedNames.Length == 0)
            {
                return "";
            }

            switch (_type)
            {
                case SpChoiceType:
                    outputVal = selectedNames[0];
                    break;
                case SpUserType:
                case SpLookupType:
                    // Gives the form id, separator, name: ids ["12"] and names ["Title"] give
                    // "12;#Title". Entries after the first are ignored.
                    outputVal = selectedIds[0] + ValueSeparator + selectedNames[0];
                    break;
                case SpMultichoiceType:
                    // Wrapped in separators at both ends: ["A","B"] gives ";#A;#B;#", which
                    // UnpackValue turns back into the same names.
                    outputVal = ValueSeparator + String.Join(ValueSeparator, selectedNames) + ValueSeparator;
                    break;
                case SpMultiuserType:
                case SpMultilookupType:
                    // Arrays of different lengths give "" rather than a partial value. Unlike
                    // MultiChoice, no separator wraps the ends.
                    if (selectedNames.Length != selectedIds.Length)
                        return "";
                    for (int i = 0; i < selectedNames.Length; i++)
                    {
                        // Pairs are joined by a separator: names A and B with ids 1 and 2
                        // give "1;#A;#2;#B".
                        if (i > 0)
                            outputVal += ValueSeparator;
                        outputVal += selectedIds[i] + ValueSeparator + selectedNames[i];
                    }
                    break;
            }
            return outputVal;
        }

        /// <summary>
        /// Builds text for display rather than storage. Multi-value types join all names with
        /// commas, so ["A","B"] gives "A,B"; every other type shows only the first name. An empty
        /// array gives "".
        /// </summary>
        public String PackDisplayValue(String[] selectedNames)
        {
            String outputVal = "";
            if (selectedNames.Length == 0)
            {
                return "";
            }
            if (IsMultiValueType)
            {
                outputVal = String.Join(",", selectedNames);
            }
            else
            {
                outputVal = selectedNames[0];
            }
            return outputVal;
        }

        /// <summary>
        /// Lets lists of columns show the display name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
