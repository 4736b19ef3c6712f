/*
 * Declares a Visit overload for each of thirteen KFI model, settings and reference types, so a
 * walker can hand every node it reaches to one visitor object. The compiler picks the overload
 * from the argument's static type, so a new model type needs its own overload here.
 */
namespace PriraTor.Configuration.Models
{
    internal interface IKfiModelVisitor
    {
        void Visit(KfiConfiguration kfi);
        void Visit(KfiFieldConfiguration field);
        void Visit(KfiOmrGroupConfiguration group);
        void Visit(DiscoveryProfileConfiguration discovery_profile);
        void Visit(GridInputDocumentConfiguration input_document);
        void Visit(GridInputColumnConfiguration input_column);
        void Visit(GridOutputColumnConfiguration output_column);
        void Visit(FieldProcessActionConfiguration field_process_action);
        void Visit(ConnectionProfileReference profile_reference);
        void Visit(DataSourceConnectionSettings connector_settings);
        void Visit(ConnectorSettings connector_settings);
        void Visit(PluginSettings plugin_settings);
        void Visit(KfiIndexFileConfiguration index_file);
    }
}
