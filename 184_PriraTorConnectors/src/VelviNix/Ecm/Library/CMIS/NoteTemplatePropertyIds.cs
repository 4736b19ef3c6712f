/*
 * Property id strings for note template fields.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library.CMIS;

static class NoteTemplatePropertyIds
{
    internal const string Description = "cmis:description";
    internal const string NoteTemplateId = "cmis:noteTemplateId";
}
