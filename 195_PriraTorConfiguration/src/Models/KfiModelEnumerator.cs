/*
 * Walks a KfiConfiguration tree depth first, calling the single IKfiModelVisitor on each node
 * before descending into its children. A visitor that rewrites a node therefore does so before the
 * children are reached. The configuration comes first, then its connector and plugin settings,
 * then every field, OMR group and index file in list order. Public overloads let a caller start at
 * a field, an OMR group or an index file, and the private overloads are picked by each child's
 * static type. Pass a KfiModelVisitorList to run several visitors in one walk.
 */
namespace PriraTor.Configuration.Models
{
    internal class KfiModelEnumerator
    {
        private readonly IKfiModelVisitor _visitor;

        public KfiModelEnumerator( IKfiModelVisitor visitor )
        {
            _visitor = visitor;
        }

        public void Accept( KfiConfiguration kfi )
        {
            _visitor.Visit( kfi );

            Accept( kfi.ConnectorSettings );
            Accept( kfi.PluginSettings );

            foreach ( var val in kfi.Fields )
            {
                Accept( val );
            }

            foreach ( var val in kfi.OmrGroups )
            {
                Accept( val );
            }

            foreach ( var val in kfi.IndexFiles )
            {
                Accept( val );
            }
        }

        /// <summary>
        /// Each data source is followed at once by its connection profile reference. The order
        /// under a field is: the field, lookup source and reference, output source and reference,
        /// validation source and reference, connector settings, plugin settings, then the lists.
        /// </summary>
        public void Accept( KfiFieldConfiguration field )
        {
            _visitor.Visit( field );

            Accept( field.LookupDataSource );
            Accept( field.OutputDataSource );
            Accept( field.ValidateDataSource );
            Accept( field.ConnectorSettings );
            Accept( field.PluginSettings );

            foreach ( var val in field.DiscoveryProfiles )
            {
                Accept( val );
            }

            foreach ( var val in field.GridInputDocuments )
            {
                Accept( val );
            }

            foreach ( var val in field.GridOutputDocuments )
            {
                Accept( val );
            }

            foreach ( var val in field.ProcessActions )
            {
                Accept( val );
            }
        }

        /// <summary>
        /// A group reaches the visitor before its process actions, so its Members are already
        /// rewritten when those actions are seen.
        /// </summary>
        public void Accept( KfiOmrGroupConfiguration group )
        {
            _visitor.Visit( group );

            foreach ( var val in group.ProcessActions )
            {
                Accept( val );
            }
        }

        public void Accept( KfiIndexFileConfiguration index_file )
        {
            _visitor.Visit( index_file );
        }

        /// <summary>
        /// The data source must be non-null, because its ConnectionProfileReference is read after
        /// the visit.
        /// </summary>
        private void Accept( DataSourceConnectionSettings data_source )
        {
            _visitor.Visit( data_source );

            Accept( data_source.ConnectionProfileReference );
        }

        private void Accept( DiscoveryProfileConfiguration discovery_profile )
        {
            _visitor.Visit( discovery_profile );
            Accept( discovery_profile.LookupDataSource );
        }

        private void Accept( GridInputDocumentConfiguration input_document )
        {
            _visitor.Visit( input_document );
            Accept( input_document.ConnectorSettings );

            foreach ( var val in input_document.Columns )
            {
                Accept( val );
            }
        }

        private void Accept( GridInputColumnConfiguration input_column )
        {
            _visitor.Visit( input_column );
        }

        /// <summary>
        /// Output documents are not passed to the visitor themselves; only their columns are, each
        /// followed by its two data sources and its settings.
        /// </summary>
        private void Accept( GridOutputDocumentConfiguration output_document )
        {
            foreach ( var val in output_document.Columns )
            {
                Accept( val );
            }
        }

        private void Accept( GridOutputColumnConfiguration output_column )
        {
            _visitor.Visit( output_column );
            Accept( output_column.LookupDataSource );
            Accept( output_column.ValidationDataSource );
            Accept( output_column.ConnectorSettings );
            Accept( output_column.PluginSettings );
        }

        private void Accept( ConnectorSettings connector_settings )
        {
            _visitor.Visit( connector_settings );
        }

        private void Accept( PluginSettings plugin_settings )
        {
            _visitor.Visit( plugin_settings );
        }

        private void Accept( FieldProcessActionConfiguration field_process_action )
        {
            _visitor.Visit( field_process_action );
        }

        private void Accept( ConnectionProfileReference profile_reference )
        {
            _visitor.Visit( profile_reference );
        }
    }
}
