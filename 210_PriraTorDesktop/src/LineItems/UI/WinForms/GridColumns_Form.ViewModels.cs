/*
 * Defines the editable models behind a grid settings form: input documents with their columns, and
 * output documents with theirs. Each CreateNew sets every string to empty and every list to a new
 * list, and turns a zero-based index into a one-based default name. Output documents can be deep
 * cloned, either keeping their identity or as a new document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    partial class GridColumns_Form: FenveTia,IGridColumnsEditorPresenter
    {
        /// <summary>
        /// Delegates to GridTypeToName, so a grid type's description is the same text as its name.
        /// </summary>
        private string GetGridTypeDescription(GridTypes g)
        {
            return GridTypeToName(g);
        }
    }
    
    /// <summary>
    /// Settings for one input column: format and validation choices, regex and pattern strings, and
    /// a list of word locations.
    /// </summary>
    class GridInputColumnViewModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string DisplayName { get; set; }
        public int OutputColumnIndex { get; set; }
        public CellFormatTypes FormatType { get; set; }
        public string FormatRegex { get; set; }
        public ColumnValidationTypes ValueValidationType { get; set; }
        public string ValueValidationText { get; set; }
        public bool UseReplaceRegexes { get; set; }
        public string ReplaceRegexes { get; set; }
        public string IgnoreRowPattern { get; set; }
        public string GridBottomPattern { get; set; }
        public List<decimal> WordLocations { get; set; }
        
        /// <summary>
        /// Example: column_index 0 gives the Name "Column 1" and OutputColumnIndex 0, so the new
        /// column maps to the output column with the same zero-based index.
        /// </summary>
        public static GridInputColumnViewModel CreateNew(int column_index)
        {
            return new GridInputColumnViewModel()
            {
                Name = $"Column {column_index + 1}",
                Description = string.Empty,
                DisplayName = string.Empty,
                GridBottomPattern = string.Empty,
                OutputColumnIndex = column_index,
                FormatRegex = string.Empty,
                FormatType = CellFormatTypes.None,
                ValueValidationType = ColumnValidationTypes.None,
                ValueValidationText = string.Empty,
                IgnoreRowPattern = string.Empty,
                UseReplaceRegexes = false,
                ReplaceRegexes = string.Empty,
                WordLocations = new List<decimal>()
            };
        }
    }
    
    /// <summary>
    /// Settings for one input document: its columns, the output document it refers to, row and page
    /// patterns, data source and connector settings, and page statistics.
    /// </summary>
    class GridInputDocumentViewModel
    {
        public string Uid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string FilterTag { get; set; }
        /// <summary>
        /// Stored by reference: CreateNew keeps the object passed in, so input documents given the
        /// same output document share it and see each other's edits.
        /// </summary>
        public GridOutputDocumentViewModel OutputDocument { get; set; }
        public List<GridInputColumnViewModel> Columns { get; set; }

        public string IgnoreRowPattern { get; set; }
        public string GridBottomPattern { get; set; }
        public decimal GridBottomWhitespace { get; set; }
        public string LastPagePattern { get; set; }
        public bool RememberColumns { get; set; }
        public List<decimal> ColumnLocations { get; set; }
        public bool RememberRows { get; set; }
        public List<int> RowDistances { get; set; }
        public int MaxRows { get; set; }
        public GridTypes GridType { get; set; }
        public DataSourceConnectionSettings LookupDataSource { get; set; }
        public int SkipEndPages { get; set; }
        public int SkipStartPages { get; set; }
        public string SqlQuery { get; set; }
        public string AlternativeConnectorId { get; set; }
        public GridAutoMergeTemplateMode AutoMergeTemplateMode { get; set; }
        /// <summary>
        /// Get-only and created with each instance, so every document owns its own
        /// ConnectorSettings object and callers can only change it in place.
        /// </summary>
        public ConnectorSettings ConnectorSettings { get; } = new ConnectorSettings();
        public ConnectionProfileReference ConnectionProfileReference { get; set; }
        public string ConnectorActionId { get; set; }
        public string XmlFilePath { get; set; }
        public string XmlXPath { get; set; }
        
        public GridPageStats FirstPageStats { get; set; }
        public GridPageStats MiddlePageStats { get; set; }
        public GridPageStats LastPageStats { get; set; }
        
        public static GridInputDocumentViewModel CreateNew(int document_index, GridOutputDocumentViewModel output_document)
        {
           
            // Uid is a new GUID in "D" form (36 characters with hyphens), so documents stay
            // distinct even when names repeat. document_index 2 gives "Document 3". A new document
            // starts with one column, remembers columns and rows, uses KeyValuePairs and MaxRows
            // 0, and gets fresh page stats objects.
            return new GridInputDocumentViewModel()
            {
                Uid = Guid.NewGuid().ToString("D"),
                Name = "Document " + (document_index + 1),
                Description = String.Empty,
                FilterTag = String.Empty,
                OutputDocument = output_document,
                Columns = new List<GridInputColumnViewModel>(1)
                {
                    GridInputColumnViewModel.CreateNew(0)
                },
                GridBottomPattern = String.Empty,
                GridBottomWhitespace = 0,
                LastPagePattern = String.Empty,
                IgnoreRowPattern = String.Empty,
                RememberColumns = true,
                ColumnLocations = new List<decimal>(),
                RememberRows = true,
                RowDistances = new List<int>(),
                MaxRows = 0,
                GridType = GridTypes.KeyValuePairs,
                LookupDataSource = new DataSourceConnectionSettings(),
                SqlQuery = string.Empty,
                AlternativeConnectorId = string.Empty,
                AutoMergeTemplateMode = GridAutoMergeTemplateMode.None,
                ConnectorActionId = String.Empty,
                ConnectionProfileReference = new ConnectionProfileReference(),
                XmlFilePath = string.Empty,
                XmlXPath = string.Empty,
                FirstPageStats = new GridPageStats(),
                MiddlePageStats = new GridPageStats(),
                LastPageStats = new GridPageStats()
            };
        }
    }

    /// <summary>
    /// Settings for one output document: identity, row aggregation, XML output format entries and
    /// output columns.
    /// </summary>
    class GridOutputDocumentViewModel
    {
        public string Uid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool AggregateRows { get; set; }
        public List<string> XmlOutputFormat { get; set; }
        public List<GridSettingsEditor.GridOutputColumnViewModel> Columns { get; set; }

        /// <summary>
        /// Carries only Name and Uid, so a later rename of this document does not show in a
        /// reference made earlier.
        /// </summary>
        public NamedObjectReference<GridOutputDocumentViewModel> ToNamedReference()
        {
            return new NamedObjectReference<GridOutputDocumentViewModel>
            {
                Name = Name,
                Uid = Uid
            };
        }
        
        /// <summary>
        /// Named the same way as input documents, so document_index 0 gives "Document 1". It starts
        /// with a fresh Uid and one output column at index 0.
        /// </summary>
        public static GridOutputDocumentViewModel CreateNew(int document_index)
        {
            return new GridOutputDocumentViewModel()
            {
                Uid = Guid.NewGuid().ToString("D"),
                Name = $"Document {document_index + 1}",
                Description = String.Empty,
                AggregateRows = false,
                XmlOutputFormat = new List<string>(),
                Columns = new List<GridSettingsEditor.GridOutputColumnViewModel>(1)
                {
                    GridSettingsEditor.GridOutputColumnViewModel.CreateNew(0)
                },
            };
        }

        public GridOutputDocumentViewModel DeepClone()
        {
            // MemberwiseClone copies every field shallowly, so both lists would still be shared
            // with the original; they are replaced below. Both must be non-null, as CreateNew
            // leaves them, since ToList on null throws.
            var clone = (GridOutputDocumentViewModel)MemberwiseClone();
            clone.XmlOutputFormat = XmlOutputFormat.ToList();

            // Each column is cloned through its own DeepClone, so editing a cloned column leaves
            // the original untouched.
            clone.Columns = Columns.Select(c => c.DeepClone()).ToList();
            
            return clone;
        }
        
        public GridOutputDocumentViewModel CloneAsNew()
        {
            // DeepClone keeps Uid and Name, so its copy stands for the same document. This method
            // gives the copy a new Uid and the fixed name "Cloned Document", so references to the
            // original do not match it.
            GridOutputDocumentViewModel new_document = DeepClone();
            new_document.Uid = Guid.NewGuid().ToString("D");
            new_document.Name = "Cloned Document";

            return new_document;
        }
    }
}
