/*
 * Hands every configuration value that may hold placeholders to an IPlaceholderPropertyVisitor,
 * driven node by node by KfiModelEnumerator. Single values go with a setter so the visitor can
 * replace them. Settings objects and lists go without one, so the visitor can only work on their
 * contents. Some values are handed over only under a condition on the same node, such as a process
 * action side with no source index or a profile reference marked as dynamic. An index file's CSV
 * formats go through VisitCsv with the quote character and separator that the file itself defines.
 */
namespace PriraTor.Configuration.Models
{
    internal class KfiPlaceholderPropertiesVisitor : IKfiModelVisitor
    {
        /// <summary>
        /// Does the actual substitution; this class only chooses which values to hand over and how
        /// each one is written back.
        /// </summary>
        private readonly IPlaceholderPropertyVisitor _placeholderPropertyVisitor;

        public KfiPlaceholderPropertiesVisitor( IPlaceholderPropertyVisitor placeholder_property_visitor )
        {
            _placeholderPropertyVisitor = placeholder_property_visitor;
        }

        /// <summary>
        /// The root configuration, like the OMR groups below, carries no values handled here.
        /// </summary>
        public void Visit( KfiConfiguration kfi )
        {
        }

        /// <summary>
        /// Twelve field values go through the same call, from prefix and suffix characters to the
        /// three ODBC statements and the failure messages; each setter writes straight back to the
        /// field.
        /// </summary>
        public void Visit( KfiFieldConfiguration field )
        {
            _placeholderPropertyVisitor.Visit( field.PrefixCharacters,
                value => field.PrefixCharacters = value );

            _placeholderPropertyVisitor.Visit( field.SuffixCharacters,
                value => field.SuffixCharacters = value );

            _placeholderPropertyVisitor.Visit( field.ComparisonValidationToFieldValue,
                value => field.ComparisonValidationToFieldValue = value );

            _placeholderPropertyVisitor.Visit( field.CustomExtractCharacters,
                value => field.CustomExtractCharacters = value );

            _placeholderPropertyVisitor.Visit( field.LimitExtractValueRegex,
                value => field.LimitExtractValueRegex = value );

            _placeholderPropertyVisitor.Visit( field.OdbcSQLStatement,
                value => field.OdbcSQLStatement = value );

            _placeholderPropertyVisitor.Visit( field.OutputOdbcSQLStatement,
                value => field.OutputOdbcSQLStatement = value );

            _placeholderPropertyVisitor.Visit( field.ValidateOdbcSQLStatement,
                value => field.ValidateOdbcSQLStatement = value );

            _placeholderPropertyVisitor.Visit( field.ValidateOdbcFailMessage,
                value => field.ValidateOdbcFailMessage = value );

            _placeholderPropertyVisitor.Visit( field.ValidateCompareFailMessage,
                value => field.ValidateCompareFailMessage = value );

            _placeholderPropertyVisitor.Visit( field.ListDefaultValue,
                value => field.ListDefaultValue = value );

            _placeholderPropertyVisitor.Visit( field.GridDefaultFilterTag,
                value => field.GridDefaultFilterTag = value );
        }

        public void Visit( KfiOmrGroupConfiguration group )
        {
        }

        /// <summary>
        /// The date and numeric range bounds are handed over just like the text and SQL values,
        /// each with its own setter.
        /// </summary>
        public void Visit( DiscoveryProfileConfiguration discovery_profile )
        {
            _placeholderPropertyVisitor.Visit( discovery_profile.LeftOperand,
                value => discovery_profile.LeftOperand = value );

            _placeholderPropertyVisitor.Visit( discovery_profile.DiscoveryOdbcSQLStatement,
                value => discovery_profile.DiscoveryOdbcSQLStatement = value );

            _placeholderPropertyVisitor.Visit( discovery_profile.AppendToOutput,
                value => discovery_profile.AppendToOutput = value );

            _placeholderPropertyVisitor.Visit( discovery_profile.PrependToOutput,
                value => discovery_profile.PrependToOutput = value );

            _placeholderPropertyVisitor.Visit( discovery_profile.DiscoveryDateFrom,
                value => discovery_profile.DiscoveryDateFrom = value );

            _placeholderPropertyVisitor.Visit( discovery_profile.DiscoveryDateTo,
                value => discovery_profile.DiscoveryDateTo = value );

            _placeholderPropertyVisitor.Visit( discovery_profile.NumericRangeValidationMinimum,
                value => discovery_profile.NumericRangeValidationMinimum = value );

            _placeholderPropertyVisitor.Visit( discovery_profile.NumericRangeValidationMaximum,
                value => discovery_profile.NumericRangeValidationMaximum = value );
        }

        public void Visit( GridInputDocumentConfiguration input_document )
        {
            _placeholderPropertyVisitor.Visit( input_document.SqlQuery,
                value => input_document.SqlQuery = value );
        }

        public void Visit( GridInputColumnConfiguration input_column )
        {
            _placeholderPropertyVisitor.Visit( input_column.ValueValidationText,
                value => input_column.ValueValidationText = value );
        }

        /// <summary>
        /// Both the value and the total validation query and text of an output column are handed
        /// over, along with its default and static values.
        /// </summary>
        public void Visit( GridOutputColumnConfiguration output_column )
        {
            _placeholderPropertyVisitor.Visit( output_column.DefaultValue, value => output_column.DefaultValue = value );
            _placeholderPropertyVisitor.Visit( output_column.StaticValue, value => output_column.StaticValue = value );

            _placeholderPropertyVisitor.Visit( output_column.TotalValidationQuery,
                value => output_column.TotalValidationQuery = value );

            _placeholderPropertyVisitor.Visit( output_column.TotalValidationText,
                value => output_column.TotalValidationText = value );

            _placeholderPropertyVisitor.Visit( output_column.ValueValidationQuery,
                value => output_column.ValueValidationQuery = value );

            _placeholderPropertyVisitor.Visit( output_column.ValueValidationText,
                value => output_column.ValueValidationText = value );
        }

        public void Visit( FieldProcessActionConfiguration field_process_action )
        {
            // The static value is handed over only when the side has no source index.
            // KfiFieldReferencesVisitor covers indices above -1, so for each side exactly one of
            // the two visitors acts. For example, LeftSourceIndex 2 skips LeftStaticValue here,
            // while -1 sends it to the placeholder visitor.
            if ( field_process_action.LeftSourceIndex < 0 )
            {
                _placeholderPropertyVisitor.Visit( field_process_action.LeftStaticValue,
                    value => field_process_action.LeftStaticValue = value );
            }

            if ( field_process_action.RightSourceIndex < 0 )
            {
                _placeholderPropertyVisitor.Visit( field_process_action.RightStaticValue,
                    value => field_process_action.RightStaticValue = value );
            }
        }

        public void Visit( ConnectionProfileReference profile_reference )
        {
            // A fixed profile name is left untouched; only a name marked as dynamic is handed
            // over.
            if ( profile_reference.UseDynamicName )
            {
                _placeholderPropertyVisitor.Visit( profile_reference.Name,
                    value => profile_reference.Name = value );
            }
        }

        public void Visit( DataSourceConnectionSettings connector_settings )
        {
            // No setter is passed, so the visitor cannot swap these settings objects, only act on
            // them.
            _placeholderPropertyVisitor.Visit( connector_settings.ConnectionSettings );
            _placeholderPropertyVisitor.Visit( connector_settings.ActionSettings );
        }

        public void Visit( ConnectorSettings connector_settings )
        {
            _placeholderPropertyVisitor.Visit( connector_settings );
        }

        public void Visit( PluginSettings plugin_settings )
        {
            // All three property sets of a plugin are handed over, each as a whole.
            _placeholderPropertyVisitor.Visit( plugin_settings.Properties );
            _placeholderPropertyVisitor.Visit( plugin_settings.SystemProperties );
            _placeholderPropertyVisitor.Visit( plugin_settings.ValidationProperties );
        }

        public void Visit( KfiIndexFileConfiguration index_file )
        {
            // With CsvApplyQuotes true and the default separator, each VisitCsv call below
            // receives a double quote as terminator and a comma as separator; with CsvApplyQuotes
            // false the terminator is an empty string.
            var customStringTerminator = index_file.CsvApplyQuotes
                ? "\""
                : string.Empty;

            // The XML format lines are handed over as one list, with no setter.
            _placeholderPropertyVisitor.Visit( index_file.XmlFormat );

            // Header, data and footer formats share the same terminator and separator, read once
            // from this index file.
            _placeholderPropertyVisitor.VisitCsv( index_file.CsvHeaderFormat,
                value => index_file.CsvHeaderFormat = value,
                customStringTerminator,
                index_file.CsvSeparator );

            _placeholderPropertyVisitor.VisitCsv( index_file.CsvDataFormat,
                value => index_file.CsvDataFormat = value,
                customStringTerminator,
                index_file.CsvSeparator );

            _placeholderPropertyVisitor.VisitCsv( index_file.CsvFooterFormat,
                value => index_file.CsvFooterFormat = value,
                customStringTerminator,
                index_file.CsvSeparator );
        }
    }
}
