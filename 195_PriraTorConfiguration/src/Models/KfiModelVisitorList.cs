/*
 * Fans each visit out to several IKfiModelVisitor instances so KfiModelEnumerator can run them in
 * one walk. Every Visit overload calls the visitors on the same node in constructor order, before
 * the enumerator moves on. A later visitor therefore sees what earlier ones changed on that node.
 * If the references visitor is listed before the placeholder visitor, a process action's
 * LeftSourceIndex is already rewritten when the placeholder visitor tests whether it is below
 * zero.
 */
namespace PriraTor.Configuration.Models
{
    internal class KfiModelVisitorList : IKfiModelVisitor
    {
        /// <summary>
        /// Kept as the array the caller passed; when the constructor gets an existing array rather
        /// than separate arguments, later changes to that array change this list.
        /// </summary>
        private readonly IKfiModelVisitor[] _visitors;

        /// <summary>
        /// With no arguments the array is empty and every Visit does nothing.
        /// </summary>
        public KfiModelVisitorList( params IKfiModelVisitor[] visitors )
        {
            _visitors = visitors;
        }

        public void Visit( KfiConfiguration kfi )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( kfi );
            }
        }

        public void Visit( KfiFieldConfiguration field )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( field );
            }
        }

        public void Visit( KfiOmrGroupConfiguration group )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( group );
            }
        }

        public void Visit( DiscoveryProfileConfiguration discovery_profile )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( discovery_profile );
            }
        }

        public void Visit( GridInputDocumentConfiguration input_document )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( input_document );
            }
        }

        public void Visit( GridInputColumnConfiguration input_column )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( input_column );
            }
        }

        public void Visit( GridOutputColumnConfiguration output_column )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( output_column );
            }
        }

        public void Visit( FieldProcessActionConfiguration field_process_action )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( field_process_action );
            }
        }

        public void Visit( ConnectionProfileReference profile_reference )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( profile_reference );
            }
        }

        public void Visit( DataSourceConnectionSettings connector_settings )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( connector_settings );
            }
        }

        public void Visit( ConnectorSettings connector_settings )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( connector_settings );
            }
        }

        public void Visit( PluginSettings plugin_settings )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( plugin_settings );
            }
        }

        public void Visit( KfiIndexFileConfiguration index_file )
        {
            foreach ( var visitor in _visitors )
            {
                visitor.Visit( index_file );
            }
        }
    }
}
