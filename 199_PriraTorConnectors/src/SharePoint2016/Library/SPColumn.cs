using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.SharePoint.Library;

namespace PriraTor.Connectors.SharePoint2016.Library
{
    /// 
    /// Represents a column in a SharePoint document library.
    /// 
    public class SPColumn
    {
        // The SharePoint types that we explicitly support.
        public const string SP_TEXT_TYPE = "Text";
        public const string SP_MULTILINE_TYPE = "Note";
        public const string SP_USER_TYPE = "User";
        public const string SP_MULTIUSER_TYPE = "UserMulti";
        public const string SP_NUMBER_TYPE = "Number";
        public const string SP_CURRENCY_TYPE = "Currency";
        public const string SP_DATETIME_TYPE = "DateTime";
        public const string SP_CHOICE_TYPE = "Choice";
        public const string SP_MULTICHOICE_TYPE = "MultiChoice";
        public const string SP_LOOKUP_TYPE = "Lookup";
        public const string SP_MULTILOOKUP_TYPE = "LookupMulti";
        public const string SP_BOOLEAN_TYPE = "Boolean";
        public const string SP_DATEFORMAT_DATEONLY = "DateOnly";
        public const string SP_DATEFORMAT_DATETIME = "DateTime";
        public const string SP_BUSINESS_DATA = "BusinessData";
        public const string SP_TAXONOMY_TYPE = "TaxonomyFieldType";
        public const string SP_TAXONOMYMULTI_TYPE = "TaxonomyFieldTypeMulti";

        public const string SP_COMPUTED_TYPE = "Computed";
        public const string SP_CALCULATED_TYPE = "Calculated";
        public const string SP_WORKFLOWSTATUS_TYPE = "WorkflowStatus";


        // Need to store values as something this frankenstein of a separator
        // in order to match with sharepoint column values.
        public const string VALUE_SEPARATOR = ";#";

        // These are the elements of the XML schema that we need in
        // order to implement the functionality of the class.
        //
        private string type;
        private string displayName;
        private bool hidden;

        /// 
        /// Initialize a new instance of an SPColumn parsed from XML.
        /// 
        /// The XElement containing column data.
        /// 
        public SPColumn(XElement column,ILogger logger)
        {
            // Element lookups below use the column's default namespace, so child elements in a
            // different namespace are not found.
            string ns = column.GetDefaultNamespace().NamespaceName;
            XName elem_name = null;
            String str = column.ToString(SaveOptions.DisableFormatting);
            logger.LogDebug("XElement={0}",str);

            // Store the attributes from the XML.
            foreach (XAttribute attr in column.Attributes())
            {
                switch (attr.Name.LocalName)
                {
                    case "Type":
                        type = attr.Value;
                        break;
                    case "Name":
                        RawName = attr.Value;
                        break;
                    case "StaticName":
                        StaticName = attr.Value;
                        break;		// used to build datasource list
                    case "Description":
                        Description = attr.Value;
                        break;
                    case "DisplayName":
                        displayName = attr.Value;
                        break;
                    case "Group":
                        Group = attr.Value;
                        break;
                    case "Hidden":
                        // Any value other than "true" in any casing, including "1", counts as
                        // false.
                        hidden = attr.Value.ToUpper() == "TRUE";
                        break;
                    case "Format":
                        DateFormat = attr.Value;
                        break;
                    case "ID":
                        ID = Guid.Parse(attr.Value);
                        break;
                    case "Required":
                        Required = attr.Value.ToUpper() == "TRUE";
                        break;
                    case "MaxLength":
                        MaxLength = int.Parse(attr.Value);
                        break;
                    case "List":
                        LookupListID = attr.Value;
                        break;
                    case "ShowField":
                        LookupFieldName = attr.Value;
                        break;
                }

            }
            elem_name = XName.Get("Customization", ns);
            XElement customization_elem = column.Element(elem_name);
            if (customization_elem != null)
            {
                elem_name = XName.Get("ArrayOfProperty", ns);
                // If Customization exists but has no ArrayOfProperty child, Element returns null
                // and this loop throws.
                foreach (XElement prop_elem in customization_elem.Element(elem_name).Elements())
                {	
                    elem_name = XName.Get("Name", ns);
                    XElement prop_name_elem = prop_elem.Element(elem_name);

                    elem_name = XName.Get("Value", ns);
                    XElement prop_value_elem = prop_elem.Element(elem_name);

                    if (prop_name_elem != null && prop_value_elem != null)
                    {
						// Property names match case-insensitively; a malformed Guid value throws
						// out of the constructor.
						switch (prop_name_elem.Value.ToUpper())
						{
							case "SSPID":
								SspId = Guid.Parse(prop_value_elem.Value);
								break;

							case "TERMSETID":
								TermSetId = Guid.Parse(prop_value_elem.Value);
								break;

							case "TEXTFIELD":
								TextField = Guid.Parse(prop_value_elem.Value);
								break;
						};
                    }
                }
            }

            // Get the choices if they exist
            this.Choices = new List<String>();

            elem_name = XName.Get("CHOICES", ns);
            XElement choices = column.Element(elem_name);
            if (choices != null)
            {
                foreach (XElement ch in choices.Elements())
                {
                    this.Choices.Add(ch.Value);
                }
            }

            // Get the default value if it exists
            elem_name = XName.Get("Default", ns);
            XElement default_val = column.Element(elem_name);
            // A missing Default element becomes an empty string, which HasDefaultValue treats as
            // no default.
            this.DefaultValue = (default_val != null) ?
                    default_val.Value : "";
        }

        #region Properties

        public string Name
        {
            get
            {
                // An empty RawName yields null, so DisplayName also falls back to null when no
                // DisplayName attribute was read.
                if (!String.IsNullOrEmpty(RawName))
                {
                    return SPHelper.DecodeColumnName(RawName);
                }
                return null;
            }
        }

        /// 
        /// Get the raw internal column name.
        /// 
        public string RawName
        {
            get;
            private set;
        }

        /// 
        /// Get the name that will be used when presenting the SharePoint column to a user.
        /// 
        public string DisplayName
        {
            get
            {
                if (String.IsNullOrEmpty(displayName))
                {
                    return Name;
                }
                return displayName;
            }
        }

        /// 
        /// Taxonomy column: AppId to pass to proxy connection.
        /// 
        public Guid SspId
        {
            get;
            private set;
        }

        /// 
        /// Taxonomy column: TermSetId to pass to proxy connection.
        /// 
        public Guid TermSetId
        {
            get;
            private set;
        }

        /// 
        /// Taxonomy column: Internal column guid for taxonomy text field.
        /// 
        public Guid TextField
        {
            get;
            private set;
        }

        /// 
        /// Get STATIC_NAME value.
        /// This is the name used when building the SSI datasource list.
        /// 
        public string StaticName
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }

        public string Group
        {
            get;
            private set;
        }

        /// 
        /// Get a value indincating if the column is a "hidden" column.
        /// 
        public bool IsHidden
        {
            // A column counts as hidden through either its group or its own Hidden attribute.
            get { return (Group == "_Hidden") || hidden; }
        }

        /// 
        /// Get the ID of the column.
        /// 
        public Guid ID
        {
            get;
            private set;
        }

        /// 
        /// Get the date format of this column.
        /// 
        public string DateFormat
        {
            get;
            private set;
        }

        /// 
        /// Get the type of the column in sharepoint.
        /// 
        public string SharePointType
        {
            get { return type; }
        }

        /// 
        /// Get a value indicating if the column is a 
        /// type of column that we do not supported.
        /// 
        public bool IsUnsupportedType
        {
            get
            {
                bool result = false;
                // Any type not listed here, including null, counts as supported.
                switch (type)
                {
                    case SP_COMPUTED_TYPE: result = true; break;
                    case SP_CALCULATED_TYPE: result = true; break;
                    case SP_WORKFLOWSTATUS_TYPE: result = true; break;
                }
                return result;
            }
        }

        /// 
        /// Get a value indicating if the column's value comes from an LOB, database, or taxonomy: in which case it needs a NoteValue.
        /// 
        public bool IsSelectionType
        {
            get
            {
                bool result = false;
                switch (type)
                {
                    case SP_CHOICE_TYPE:	 // No note value,  needs a filler value
                    case SP_USER_TYPE:		 // Requires a note value
                    case SP_MULTIUSER_TYPE:	 // Requires a note value
                    case SP_MULTICHOICE_TYPE:	// Requires a nove value plus filler values
                    case SP_LOOKUP_TYPE:		// Requires a note value
                    case SP_MULTILOOKUP_TYPE:	// Requires a note value plus filler values
                    case SP_BUSINESS_DATA:	// No note value; needs a filler value
                    case SP_TAXONOMY_TYPE:	// No note value; needs a filler value
                    case SP_TAXONOMYMULTI_TYPE:	// No note value; needs a filler value
                        result = true;
                        break;
                }
                return result;
            }
        }

        /// 
        /// Get a value indicating if the column supports storing multiple entries.
        /// 
        public bool IsMultiValueType
        {
            get
            {
                bool result = false;
                // User is single-valued here while UserMulti is multi-valued, which decides
                // whether PackDisplayValue joins names or takes only the first.
                switch (type)
                {
                    // Our Sharepoint multi-value types (mostly internal)
                    case SP_MULTICHOICE_TYPE: result = true; break;
                    case SP_MULTILOOKUP_TYPE: result = true; break;

                    // Multi value user type, returned by REST calls
                    case SP_MULTIUSER_TYPE: result = true; break;
                }
                return result;
            }
        }


        /// 
        /// Get whether this column is required.
        /// 
        public Boolean Required
        {
            get;
            private set;
        }

        /// 
        /// Get the value for the max length of content allowed.
        /// 
        public Int32 MaxLength
        {
            get;
            private set;
        }

        /// 
        /// Get the ID of the foreign list for lookup columns.
        /// 
        public String LookupListID
        {
            get;
            private set;
        }

        /// 
        /// Get the field name to display for lookup columns.
        /// 
        public String LookupFieldName
        {
            get;
            private set;
        }

        /// 
        /// Get the list of choices for choice columns.
        /// 
        public List<String> Choices
        {
            get;
            private set;
        }

        /// 
        /// Get whether this column has a default value.
        /// 
        public Boolean HasDefaultValue
        {
            get
            {
                return (false == String.IsNullOrEmpty(this.DefaultValue));
            }
        }

        /// 
        /// Get this column's default value.
        /// 
        public String DefaultValue
        {
            get;
            private set;
        }

        /// 
        /// Get the SPColumn's preferred plugin column type.
        /// This ensures that we do not create multiple plugin columns
        /// of the same type.
        /// 
        public String PluginType
        {
            // User maps to Lookup and UserMulti to LookupMulti, so users share plugin columns with
            // lookups. Unknown types fall back to Text.
            get
            {
                switch (type)
                {
                    case SP_TEXT_TYPE: return SP_TEXT_TYPE;
                    case SP_USER_TYPE: return SP_LOOKUP_TYPE;
                    case SP_MULTIUSER_TYPE: return SP_MULTILOOKUP_TYPE;
                    case SP_MULTILINE_TYPE: return "Multi-line Text";
                    case SP_NUMBER_TYPE: return SP_NUMBER_TYPE;
                    case SP_CURRENCY_TYPE: return SP_CURRENCY_TYPE;
                    case SP_DATETIME_TYPE:
                        return (this.DateFormat == SP_DATEFORMAT_DATEONLY) ? "Date" : "Date & Time";
                    case SP_CHOICE_TYPE: return SP_CHOICE_TYPE;
                    case SP_MULTICHOICE_TYPE: return SP_MULTICHOICE_TYPE;
                    case SP_LOOKUP_TYPE: return SP_LOOKUP_TYPE;
                    case SP_MULTILOOKUP_TYPE: return SP_MULTILOOKUP_TYPE;
                    case SP_BOOLEAN_TYPE: return "Yes/No";
                    case SP_TAXONOMY_TYPE: return SP_TAXONOMY_TYPE;
                    case SP_TAXONOMYMULTI_TYPE: return SP_TAXONOMYMULTI_TYPE;
                    default: return SP_TEXT_TYPE;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Splits a stored value into parallel name and id arrays. Both come back empty for null or
        /// empty input, with true returned. False means the type is not handled or the value has
        /// the wrong shape.
        /// </summary>
        public Boolean UnpackValue(String stored_value,
                                   ref String[] selected_names,
                                   ref String[] selected_ids)
        {
            selected_names = new String[0];
            selected_ids = new String[0];
            String[] separator = { SPColumn.VALUE_SEPARATOR };

            if (String.IsNullOrEmpty(stored_value)) return true;

            switch (this.type)
            {
                // Choice values have no separate id, so both arrays share one array instance.
                case SP_CHOICE_TYPE:
                    selected_names = new String[] { stored_value };
                    selected_ids = selected_names;
                    break;
                case SP_LOOKUP_TYPE:
                    {
                        // A lookup is "id;#name", e.g. "3;#Paris" gives id "3" and name "Paris".
                        // Any other piece count is rejected.
                        String[] splitEntries = stored_value.Split(separator,
                                                                   StringSplitOptions.None);
                        if (splitEntries.Length != 2) return false;
                        selected_ids = new String[] { splitEntries[0] };
                        selected_names = new String[] { splitEntries[1] };
                    }
                    break;
                case SP_MULTICHOICE_TYPE:
                    {
                        // Empty entries are dropped, so the leading and trailing separators
                        // PackValue writes round-trip, e.g. ";#A;#B;#" gives A and B.
                        selected_names = stored_value.Split(separator,
                                                            StringSplitOptions.RemoveEmptyEntries);
                        selected_ids = selected_names;
                    }
                    break;
                case SP_MULTILOOKUP_TYPE:
                    {
                        // Pairs alternate id and name, e.g. "1;#A;#2;#B" gives ids 1,2 and names
                        // A,B. A trailing separator leaves an odd count and returns false.
                        String[] splitEntries = stored_value.Split(separator,
                                                                   StringSplitOptions.None);
                        if ((splitEntries.Length % 2) != 0) return false;
                        selected_ids = new String[splitEntries.Length / 2];
                        selected_names = new String[splitEntries.Length / 2];
                        for (int i = 0; i < (splitEntries.Length / 2); ++i)
                        {
                            selected_ids[i] = splitEntries[(i * 2) + 0];
                            selected_names[i] = splitEntries[(i * 2) + 1];
                        }
                    }
                    break;
                default: return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the stored form from parallel arrays. It returns an empty string for no names, a
        /// mismatched multi-lookup, or any type not listed. selected_ids must be at least as long
        /// as needed, or indexing throws.
        /// </summary>
        public String PackValue(String[] selected_names,
                                String[] selected_ids)
        {
            String result = "";
            if (selected_names.Length == 0) return "";

            switch (this.type)
            {
                case SP_CHOICE_TYPE:
                    result = selected_names[0];
                    break;
                case SP_LOOKUP_TYPE:
                case SP_USER_TYPE:
                    result = selected_ids[0] +
                             SPColumn.VALUE_SEPARATOR +
                             selected_names[0];
                    break;
                case SP_MULTICHOICE_TYPE:
                    // Choices are wrapped in separators, e.g. A,B gives ";#A;#B;#".
                    result = SPColumn.VALUE_SEPARATOR +
                             String.Join(SPColumn.VALUE_SEPARATOR, selected_names) +
                             SPColumn.VALUE_SEPARATOR;
                    break;
                case SP_MULTILOOKUP_TYPE:
                case SP_MULTIUSER_TYPE:
                    if (selected_names.Length != selected_ids.Length) return "";
                    for (int i = 0; i < selected_names.Length; ++i)
                    {
                        // Pairs are joined by a separator, e.g. ids 1,2 and names A,B give
                        // "1;#A;#2;#B".
                        if (i > 0) result += SPColumn.VALUE_SEPARATOR;
                        result += selected_ids[i] +
                                  SPColumn.VALUE_SEPARATOR +
                                  selected_names[i];
                    }
                    break;
            }
            return result;
        }

        /// 
        /// Get a string intended to be displayed for human consumption.
        /// 
        /// An array of selected names
        /// 
        public String PackDisplayValue(String[] selected_names)
        {
            String result = "";
            if (selected_names.Length == 0) return "";
            // Only the first name is used for single-value types, even if more are passed.
            if (this.IsMultiValueType) result = String.Join(",", selected_names);
            else result = selected_names[0];
            return result;
        }

        /// 
        /// Override ToString to return the column name for display purposes.
        /// 
        /// 
        public override string ToString()
        {
            return DisplayName;
        }


        #endregion
    }

}
