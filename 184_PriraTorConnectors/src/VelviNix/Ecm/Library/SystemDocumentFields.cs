/*
 * Names the built-in document fields, plus Other.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library;

public enum SystemDocumentFields
{
    Author,
    CallSite,
    CallType,
    Class,
    DocumentDate,
    Precis,
    Other,
    ResponsibleOfficer,
    QuickAddProfile
}
