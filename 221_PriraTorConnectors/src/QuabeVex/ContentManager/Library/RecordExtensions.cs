/*
 * Builds a RecordRef that points at a record by its Uri alone.
 */
using HP.HPTRIM.ServiceModel;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Library
{
    internal static class RecordExtensions
    {
        public static RecordRef ToRef(this Record record) => new() { Uri = record.Uri };
    }
}
