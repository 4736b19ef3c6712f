using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Uploads;

public class UploadFieldInternal
{
    public string StaticValue { get; set; } = string.Empty;

    public string Value { get; set; } = string.Empty;

    public string FieldName { get; set; } = string.Empty;

    public string SelectedType { get; set; } = string.Empty;

    public UploadFieldObjectTypes ObjectType { get; set; }

    public bool AllowArbitraryFieldNameEntry { get; set; }

    public List<UploadFieldInternal> Fields { get; set; }

    public List<UploadFieldInternal> Templates { get; set; }

    public string TemplateName { get; set; }

    public bool IsIgnored { get; set; }

    public int SourceField { get; set; }

    public string[] AvailableTypes { get; set; }

    public bool UserMandatory { get; set; }

    public bool SystemMandatory { get; set; }

    public int UserMaxLength { get; set; }

    public int SystemMaxLength { get; set; }

    public bool UserCustom { get; set; }

    public bool StaticLookup { get; set; }

    /// <summary>
    /// Searches the tree depth first and returns the first field whose Fields list holds
    /// target_field, or null when none does.
    /// </summary>
    private static UploadFieldInternal FindParent(IEnumerable<UploadFieldInternal> fields_to_search, UploadFieldInternal target_field)
    {
        foreach (var field in fields_to_search)
        {
            if (field.Fields != null)
            {
                // Contains uses the type's equality, which is reference equality here because no
                // Equals override is shown.
                if (field.Fields.Contains(target_field))
                {
                    return field;
                }

                var found_field = FindParent(field.Fields, target_field);
                if (found_field != null)
                {
                    return found_field;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Walks up one parent at a time, giving the nearest parent first. Each step searches again
    /// from the top, so deep trees cost more.
    /// </summary>
    private static IEnumerable<UploadFieldInternal> FindAncestors(IEnumerable<UploadFieldInternal> fields_to_search, UploadFieldInternal target_field)
    {
        var ancestors = new List<UploadFieldInternal>();
        var ancestor = FindParent(fields_to_search, target_field);
        while (ancestor != null)
        {
            ancestors.Add(ancestor);
            ancestor = FindParent(fields_to_search, ancestor);
        }

        return ancestors;
    }

    /// <summary>
    /// get the ancestors of this item
    /// ordered with immediate parent first, then the parent's parent, etc.
    /// </summary>
    /// <param name="fields_to_search"></param>
    /// <returns>collection of ancestor fields. If has no parents, returns empty collection</returns>
    public IEnumerable<UploadFieldInternal> Ancestors(IEnumerable<UploadFieldInternal> fields_to_search)
    {
        return FindAncestors(fields_to_search, this) ?? [];
    }

    /// <summary>
    /// get this item and the ancestors of this item
    /// ordered with immediate self first,then the immediate parent, then the parent's parent, etc.
    /// </summary>
    /// <param name="fields_to_search"></param>
    /// <returns>collection of ancestor fields</returns>
    public IEnumerable<UploadFieldInternal> AncestorsAndSelf(IEnumerable<UploadFieldInternal> fields_to_search)
    {
        return new[] { this }.Concat(Ancestors(fields_to_search));
    }

    public UploadFieldInternal DeepClone()
    {
        // MemberwiseClone copies strings and value fields, then the lists and array are rebuilt
        // below so the clone shares no nested collections with the original.
        var clone = MemberwiseClone() as UploadFieldInternal;
        // Null Fields or Templates stay null in the clone.
        clone.Fields = Fields?.Select(item => item.DeepClone()).ToList();
        clone.Templates = Templates?.Select(item => item.DeepClone()).ToList();
        clone.AvailableTypes = AvailableTypes?.Select(item => item).ToArray();
        return clone;
    }

    /// <summary>
    /// Sets Fields to an empty list when it is null, and AvailableTypes to one blank entry when it
    /// is null or empty. Other fields are left as they are.
    /// </summary>
    public void SanitiseUploadFieldSet(ILogger logger)
    {
        // Ensure object is in a valid state for using
        if (Fields == null)
        {
            Fields = new List<UploadFieldInternal>();
        }

        // A FieldType must be specified for each Type found
        if (AvailableTypes == null || AvailableTypes.Length == 0)
        {
            logger.LogWarning("SanitiseUploadFieldSet - Field Set '" + FieldName + "' has no field types defined, adding a blank entry");
            AvailableTypes = new[] { "" };
        }
    }
}
