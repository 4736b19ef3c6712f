/*
 * Copies an embedded empty Access database resource to a file, picking the resource by the target
 * path's extension.
 */
using System.IO;
using System.Reflection;

namespace PriraTor.Data.Windows.OleDb;

public class EmptyAccessDatabase
{
    const string EMPTY_DB_RESOURCE_PREFIX = "PriraTor.Data.Windows.Resources.empty";

    /// <summary>
    /// Writes an empty access database to the specified path
    /// </summary>
    /// <param name="target_path"></param>
    public static void Create(string target_path)
    {
        var assembly = typeof(EmptyAccessDatabase).Assembly;

        // The lowercased extension keeps its dot, so "Data.ACCDB" yields ".accdb" and the resource
        // name ends in "empty.accdb".
        var extension = Path.GetExtension(target_path).ToLower();

        using var stream = assembly.GetManifestResourceStream(EMPTY_DB_RESOURCE_PREFIX + extension);
        using var file = File.Create(target_path);
        stream!.CopyTo(file, 8192);      
    }
}
