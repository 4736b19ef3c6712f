// Helpers over the ECM API client's response objects, written from 156's callers.
using PriraTor.ObjectiveEcmApi.Models.Responses;

namespace PriraTor.ObjectiveEcmApi.Extensions;

public static class ResponseExtensions
{
    public static string GetName(this ResponseRef @object) => @object?.Name;

    public static ResponseRef GetParent(this ResponseRef @object) => @object?.Parent;

    /// <summary>True for containers (folders and files).</summary>
    public static bool IsFolder(this ResponseRef @object) => @object is ResponseFolder or ResponseFile;
}
