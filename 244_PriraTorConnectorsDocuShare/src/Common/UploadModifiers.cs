/*
 * Four two-letter upload modifier codes, gathered in Tokens in create, append, prepend, replace
 * order.
 */
namespace PriraTor.Connectors.DocuShare.Common;

internal static class UploadModifiers
{
    public const string CreateFile         = "cf";
    public const string AppendFile         = "af";
    public const string PrependFile        = "pf";
    public const string ReplaceFile        = "rf";
    public static readonly string[] Tokens = [CreateFile, AppendFile, PrependFile, ReplaceFile];
}
