/*
 * Classifies identifier strings by their shape, and lists the simple property names or enum names
 * of a type for reflection-driven use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.NetDocuments.Common;

public static class CommonFunctions
{
  private static readonly Regex _folderIdTest = new Regex(@"^\d{4}-\d{4}-\d{4}$");
  private static readonly Regex _cabinetIdTest = new Regex(@"^[A-Z0-9]{2}-[A-Z0-9]{8}$");

  public static bool IsFolderIdOrEnvId(string id)
  {
    return ResolveIdType(id) switch
    {
      IdType.FolderId => true,
      IdType.EnvId => true,
      _ => false,
    };
  }

  /// <summary>
  /// Folder ids are three groups of four digits, such as "1234-5678-9012". Cabinet ids are two
  /// upper-case letters or digits, a hyphen and eight more. Anything else, including an empty
  /// string, counts as an environment id, so IsFolderIdOrEnvId is false only for the cabinet shape.
  /// </summary>
  private static IdType ResolveIdType(string id)
  {
    if (_folderIdTest.IsMatch(id))
      return IdType.FolderId;

    if (_cabinetIdTest.IsMatch(id))
      return IdType.CabinetId;

    return IdType.EnvId;
  }

  public static List<string> GetClassProperties(Type type, bool include_children = true)
  {
    var ret = new List<string>();

    if (type.IsClass || type.IsInterface)
    {
      // Only public properties of value type or string are kept, so nested objects and collections
      // are left out.
      var props = type.GetProperties().Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string)).ToList();
      foreach (var prop in props)
        ret.Add(prop.Name.ToString());
    }
    else if (type.IsEnum)
    {
      ret.AddRange(type.GetEnumNames());
    }

    // Names are sorted with the default culture-aware string comparison; a struct type matches
    // neither branch and yields an empty list.
    return ret.OrderBy(x => x).ToList();
  }
}
