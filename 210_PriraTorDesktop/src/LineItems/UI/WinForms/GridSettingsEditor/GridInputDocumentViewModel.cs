/*
 * Holds the editable settings of one input document of a grid definition. These cover its columns,
 * row and page patterns, remembered column and row layout, lookup, SQL, connector and XML sources,
 * and per-page statistics. Because nearly every member is required, each object initializer must
 * set them all. CreateNew does so, giving a fresh uid, one default column and a link to a given
 * output document.
 */
using System;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
#pragma warning disable IDE0130

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

internal class GridInputDocumentViewModel
{
    public required string                Uid         { get; set;}
    public required string                Name        { get; set; }
    public required string                Description { get; set; }
    public required string                FilterTag   { get; set; }
    /// <summary>
    /// Nullable, unlike most members. CreateNew stores the passed object itself, so this document
    /// and the caller share one output document instance.
    /// </summary>
    public GridOutputDocumentViewModel?   OutputDocument { get; set; }
    public required List<GridInputColumnViewModel> Columns { get; set; }
    public required string                IgnoreRowPattern { get; set; }
    public required string                GridBottomPattern { get; set; }
    public required decimal               GridBottomWhitespace { get; set; }
    public required string                LastPagePattern { get; set; }
    public required bool                  RememberColumns { get; set; }
    public required List<decimal>         ColumnLocations { get; set; }
    public required bool                  RememberRows { get; set; }
    public required List<int>             RowDistances { get; set; }
    public required int                   MaxRows { get; set; }
    public required GridTypes             GridType { get; set; }
    public required DataSourceConnectionSettings LookupDataSource { get; set; }
    public          int                   SkipEndPages { get; set; }
    public          int                   SkipStartPages { get; set; }
    public required string                SqlQuery { get; set; }
    public required string                AlternativeConnectorId { get; set; }
    public required GridAutoMergeTemplateMode   AutoMergeTemplateMode { get; set; }
    /// <summary>
    /// Get-only and created per instance, so it is never replaced, only changed in place. CreateNew
    /// does not set it.
    /// </summary>
    public          ConnectorSettings     ConnectorSettings         { get; } = new ();
    public required ConnectionProfileReference   ConnectionProfileReference { get; set; }
    public required string                ConnectorActionId { get; set; }
    public required string                XmlFilePath { get; set; }
    public required string                XmlXPath { get; set; }
    public required GridPageStats FirstPageStats { get; set; }
    public required GridPageStats MiddlePageStats { get; set; }
    public required GridPageStats LastPageStats { get; set; }

    /// <summary>
    /// document_index is zero-based: 2 gives Name "Document 3". The "D" format yields a hyphenated
    /// 32-digit hex uid.
    /// </summary>
    public static GridInputDocumentViewModel CreateNew(int document_index,
                                                       GridOutputDocumentViewModel output_document) =>
        new GridInputDocumentViewModel
        {
            Uid = Guid.NewGuid().ToString("D"),
            Name = $"Document {document_index + 1}",
            Description = string.Empty,
            FilterTag = string.Empty,
            OutputDocument = output_document,
            Columns = new List<GridInputColumnViewModel>
                      {
                          GridInputColumnViewModel.CreateNew(0)
                      },
            GridBottomPattern = string.Empty,
            GridBottomWhitespace = 0,
            LastPagePattern = string.Empty,
            IgnoreRowPattern = string.Empty,
            RememberColumns = true,
            ColumnLocations = new List<decimal>(),
            RememberRows = true,
            RowDistances = new List<int>(),
            MaxRows = 0,
            GridType = GridTypes.Manual,
            LookupDataSource = new DataSourceConnectionSettings(),
            SqlQuery = string.Empty,
            AlternativeConnectorId = string.Empty,
            AutoMergeTemplateMode = GridAutoMergeTemplateMode.No,
            ConnectorActionId = string.Empty,
            ConnectionProfileReference = new (),
            XmlFilePath = string.Empty,
            XmlXPath = string.Empty,
            FirstPageStats = new (),
            MiddlePageStats = new (),
            LastPageStats = new ()
        };
}
