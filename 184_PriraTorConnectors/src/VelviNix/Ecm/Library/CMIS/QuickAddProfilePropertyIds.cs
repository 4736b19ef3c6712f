/*
 * Property id strings for quick add profile fields.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library.CMIS;

static class QuickAddProfilePropertyIds
{
    internal const string Description = "cmis:description";
    internal const string TemplateId = "cmis:templateId";
}
