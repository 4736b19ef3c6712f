using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
#pragma warning disable IDE0130

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

/// <summary>
/// Holds one output document of a grid: identity, description, row aggregation flag, XML output
/// format lines and its output columns.
/// </summary>
internal class GridOutputDocumentViewModel
{
    public required string                    Uid { get; set; }
    public required string                    Name { get; set; }
    public required string                    Description { get; set; }
    public          bool                      AggregateRows { get; set; }
    public required List<string>              XmlOutputFormat { get; set; }
    /// <summary>
    /// Not required and defaults to an empty list, unlike the other list member.
    /// </summary>
    public          List<GridOutputColumnViewModel> Columns { get; set; } = new List<GridOutputColumnViewModel>();

    /// <summary>
    /// The reference takes the current Name and Uid values. Renaming the document later does not
    /// update a reference already made.
    /// </summary>
    public NamedObjectReference<GridOutputDocumentViewModel> ToNamedReference() =>
        new NamedObjectReference<GridOutputDocumentViewModel>
        {
            Name = Name,
            Uid = Uid
        };

    /// <summary>
    /// Gives a fresh uid and one default column: index 0 gives "Document 1" with column "Column 1".
    /// </summary>
    public static GridOutputDocumentViewModel CreateNew(int document_index) =>
        new GridOutputDocumentViewModel
        {
            Uid = Guid.NewGuid().ToString("D"),
            Name = $"Document {document_index + 1}",
            Description = string.Empty,
            AggregateRows = false,
            XmlOutputFormat = new List<string>(),
            Columns = new List<GridOutputColumnViewModel> { GridOutputColumnViewModel.CreateNew(0) }
        };

    public GridOutputDocumentViewModel DeepClone()
    {
        var clone = (GridOutputDocumentViewModel)MemberwiseClone();
        // ToList makes a new list, so adding or removing format lines on the clone leaves the
        // original list unchanged.
        clone.XmlOutputFormat = this.XmlOutputFormat.ToList();
        clone.Columns = this.Columns.Select(c => c.DeepClone()).ToList();
        return clone;
    }

    /// <summary>
    /// Gives the deep copy its own Uid, so it becomes a separate document. It also gets the fixed
    /// name "Cloned Document", whatever the source was called.
    /// </summary>
    public GridOutputDocumentViewModel CloneAsNew()
    {
        var clone = DeepClone();
        clone.Uid = Guid.NewGuid().ToString("D");
        clone.Name = "Cloned Document";
        return clone;
    }
}
