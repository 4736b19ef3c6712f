// Written for the build: Utilities' string helpers in the extension form the client upload action calls them in.
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;

namespace PriraTor.Connectors.VelviNix.Ecm.Utils;

/// <summary>
/// Every member passes its receiver unchanged as the only argument to the Utilities method of the
/// same name, so results and failures are those of Utilities. A call can then be written on the
/// value itself, as in value.SplitDocumentIndexesString().
/// </summary>
internal static class UtilitiesCallForms
{
    public static string JoinDocumentIndexStrings(this string[] document_index_strings) => Utilities.JoinDocumentIndexStrings(document_index_strings);

    public static string[] SplitDocumentIndexesString(this string value) => Utilities.SplitDocumentIndexesString(value);

    public static long GetIdFromObjectReference(this string object_reference) => Utilities.GetIdFromObjectReference(object_reference);

    /// <summary>
    /// Which inputs give null rather than an id is decided by
    /// Utilities.GetIdFromObjectReferenceOrNull.
    /// </summary>
    public static long? GetIdFromObjectReferenceOrNull(this string object_reference) => Utilities.GetIdFromObjectReferenceOrNull(object_reference);

    /// <summary>
    /// Returns the id as a string, unlike the object-reference forms, which return a long.
    /// </summary>
    public static string GetIdFromDocumentIndexString(this string document_index_string) => Utilities.GetIdFromDocumentIndexString(document_index_string);

    public static List<CreateTaskOptions> GetCreateTaskOptionsFromString(this string input_string) => Utilities.GetCreateTaskOptionsFromString(input_string);
}
