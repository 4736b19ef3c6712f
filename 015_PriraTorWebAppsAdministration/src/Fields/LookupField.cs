/*
 * Describes a field whose options or value come from a lookup: a query through a data source and
 * query id, a connection string and query text, or a system lookup. The nested LookupType enum is
 * also the type of FieldType. It mixes input controls, source kinds and metadata data types in one
 * list. Further settings cover refresh, autocomplete, required results, defaults, selected
 * columns, symbols, search prompts, modal size and delimiters.
 */
using System;

namespace PriraTor.WebApps.Administration.Fields
{
    public class LookupField : Field
    {
        // A lookup answered by the system rather than a query: its kind and value (administration API, 016).
        public string SystemLookupType { get; set; }
        public string SystemLookupValue { get; set; }

        /// <summary>
        /// Members take implicit ordinals from 0 (TextBox) upward in declaration order. Inserting
        /// or reordering members therefore changes the number behind any value stored as an
        /// integer, while XmlSerializer writes the member names.
        /// </summary>
        public enum LookupType
        {
            TextBox,
            TextArea,
            DropDown,
            CheckBoxes,
            MultiSelect,
            RadioButtons,
            QueryableDropdown,
            QueryableMulti,
            SingleTextbox,
            SingleNumeric,
            // The web app's (089) lookup kinds: the source a lookup's posted values come from ...
            MSSQL,
            InformationScanner,
            ODBC,
            D365,
            ODBCV2,
            File,
            DataverseAPI,
            CosmosDB,
            Smartstream,
            Excel,
            // ... and the metadata data type a lookup gives in a page's metadata definitions.
            CHARACTER,
            TEXT,
            PICK,
            PERMISSIVE,
            LOOKUP,
            NUMERIC,
            DATE,
            PICKLIST,
            MULTIVALUE,
            PERMISSIVE_LOOKUP
        } 

        public LookupType FieldType { get; set; }
        public string ProviderName { get; set; }
        public Guid? DataSourceId { get; set; }
        public Guid? DataQueryId { get; set; }
        public string ConnectionString { get; set; }
        public string Query { get; set; }
        public bool ExcludeExistingValueOnRefresh { get; set; }
        public bool DisplayInline { get; set; }
        public  int InlineColumns { get; set; }

        public bool AutoRefresh { get; set; } = true;

        public bool AutoComplete { get; set; }
        public bool RequireResults { get; set; }
        public string NoResultsValues { get; set; }
        public string DefaultValue { get; set; }
        public string SelectedColumns { get; set; }
        public bool AllowValueEdit { get; set; }
        public string PrefixSymbol { get; set; }
        
        public string SuffixSymbol { get; set; }

        public string SearchingPrompt { get; set; }
        public bool ClearSearchOnSelect { get; set; }
        
        public string ModalSize { get; set; } = "lg";
        
        public string Delimiter { get; set; }
        public bool AllFieldsRelated { get; set; }

        public bool EvaluateResultPlaceholders { get; set; }
    }
}
