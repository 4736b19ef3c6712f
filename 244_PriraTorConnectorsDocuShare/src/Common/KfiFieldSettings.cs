/*
 * Remembers the most recent browse action, settable only within this assembly.
 */
using PriraTor.Connectors.DocuShare.Library;

namespace PriraTor.Connectors.DocuShare.Common;

public class KfiFieldSettings
{
    internal FieldBrowseActions LastBrowseAction { get; set; }
}
