/*
 * Enums for the job editor: how documents are detected in a batch, how pages are added, which
 * action the editor closes with, its tabs, and scanner interfaces.
 */
using System.Windows;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
  internal enum BatchDocumentDetectionMethods
  {
    SeparatorPages,
    FixedPageCount,
    Barcode,
    FormsRecognition
  }

  internal enum DocumentActions
  {
    Append,
    Insert,
    Replace
  }

  internal enum JobEditorActions
  {
    None,
    ImportFile,
    ImportFolder,
    Scan,
    Commit,
    Reload,
    LoadFolder
  }

  internal enum JobEditorTabs
  {
    /// <summary>
    /// The trailing numbers match the implicit enum values, so inserting or reordering a tab shifts
    /// every later number.
    /// </summary>
    Scan,             //0
    Import,           //1
    Enhancement,      //2
    Profiling,        //3
    Output,           //4
    OCR,              //5
    Email,            //6
    Integration,      //7
    Identifiers       //8    
  }

  internal enum ScannerInterfaces
  {
    Twain,
    Isis,
    Wia
  }
}
