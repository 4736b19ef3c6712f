/*
 * Init-only record that bundles one upload's metadata: parent path, object and collection types,
 * the standard text properties and a list of custom property values.
 */
using System.Collections.Generic;

using PriraTor.Connectors.DocuShare.Library;

namespace PriraTor.Connectors.DocuShare.Common;

internal record DocumentUploadFields
{
    public string ParentPath { get; init; }

    public string ObjectType { get; init; }

    public string Title { get; init; }

    public string Author { get; init; }

    public string Comment { get; init; }

    public string Description { get; init; }

    public string Keywords { get; init; }

    public string Summary { get; init; }

    public string CollectionType { get; init; }

    public List<CustomPropertyValue> CustomProperties { get; init; }
}
