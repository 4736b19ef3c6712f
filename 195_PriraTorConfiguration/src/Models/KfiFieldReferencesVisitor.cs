/*
 * Rewrites integer references held in a configuration model. Each reference is passed to an
 * IIntReferencePropertyVisitor together with a setter that writes back into its owner. Field-level
 * references go through VisitNumberProperty, and discovery profile and process action source
 * positions go through VisitIndexProperty. Each kind has its own lower bound below which the value
 * is skipped. KfiModelEnumerator drives it node by node, and node types with no references here
 * get empty methods.
 */
namespace PriraTor.Configuration.Models
{
    internal class KfiFieldReferencesVisitor : IKfiModelVisitor
    {
        /// <summary>
        /// Does the actual rewriting; this class only chooses which values to hand over and how
        /// each one is written back.
        /// </summary>
        private readonly IIntReferencePropertyVisitor _intReferencePropertyVisitor;

        public KfiFieldReferencesVisitor( IIntReferencePropertyVisitor int_reference_property_visitor )
        {
            _intReferencePropertyVisitor = int_reference_property_visitor;
        }

        public void Visit( KfiConfiguration kfi )
        {
        }

        public void Visit( KfiFieldConfiguration field )
        {
            // PreviousValueField is handed over only when above zero, so 0 or a negative value is
            // left as it is; the next three are handed over whatever their value.
            if ( field.PreviousValueField > 0 )
            {
                _intReferencePropertyVisitor.VisitNumberProperty( field.PreviousValueField,
                    value => field.PreviousValueField = value );
            }

            _intReferencePropertyVisitor.VisitNumberProperty( field.FieldToAddToReusePreviousValue,
                value => field.FieldToAddToReusePreviousValue = value );

            _intReferencePropertyVisitor.VisitNumberProperty( field.ImageFilename,
                value => field.ImageFilename = value );

            _intReferencePropertyVisitor.VisitNumberProperty( field.PositionRelativeToZone,
                value => field.PositionRelativeToZone = value );
        }

        public void Visit( KfiOmrGroupConfiguration group )
        {
            if ( group.Members.Count > 0 )
            {
                // iterate in reverse to allow in-place removal
                for ( var i = group.Members.Count - 1; i >= 0; i-- )
                {
                    // The setter writes into slot i, which still holds the same element because
                    // only slots after it can have been removed so far.
                    _intReferencePropertyVisitor.VisitNumberProperty( group.Members[ i ],
                        value => group.Members[ i ] = value );

                    // A member that is zero or negative after the visit is dropped; for example,
                    // Members [3, 5] where 5 is rewritten to 0 ends as [3].
                    if ( group.Members[ i ] <= 0 )
                    {
                        group.Members.RemoveAt( i );
                    }
                }
            }
        }

        public void Visit( DiscoveryProfileConfiguration discovery_profile )
        {
            // Index properties use -1 as the bound instead: 0 is a valid position and is handed
            // over, while -1 or below is skipped.
            if ( discovery_profile.FoundNearField > -1 )
            {
                _intReferencePropertyVisitor.VisitIndexProperty( discovery_profile.FoundNearField,
                    value => discovery_profile.FoundNearField = value );
            }
        }

        /// <summary>
        /// Grid documents, columns, connection and plugin settings, and index files hold no
        /// references this visitor updates, so these visits do nothing.
        /// </summary>
        public void Visit( GridInputDocumentConfiguration input_document )
        {
        }

        public void Visit( GridInputColumnConfiguration input_column )
        {
        }

        public void Visit( GridOutputColumnConfiguration output_column )
        {
        }

        public void Visit( FieldProcessActionConfiguration field_process_action )
        {
            // Each side is checked on its own, so one side can be rewritten while the other keeps
            // -1; KfiPlaceholderPropertiesVisitor handles the static value of exactly the sides
            // skipped here.
            if ( field_process_action.LeftSourceIndex > -1 )
            {
                _intReferencePropertyVisitor.VisitIndexProperty( field_process_action.LeftSourceIndex,
                    value => field_process_action.LeftSourceIndex = value );
            }

            if ( field_process_action.RightSourceIndex > -1 )
            {
                _intReferencePropertyVisitor.VisitIndexProperty( field_process_action.RightSourceIndex,
                    value => field_process_action.RightSourceIndex = value );
            }
        }

        public void Visit( ConnectionProfileReference profile_reference )
        {
        }

        public void Visit( DataSourceConnectionSettings connector_settings )
        {
        }

        public void Visit( ConnectorSettings connector_settings )
        {
        }

        public void Visit( PluginSettings plugin_settings )
        {
        }

        public void Visit( KfiIndexFileConfiguration index_file )
        {
        }
    }
}
