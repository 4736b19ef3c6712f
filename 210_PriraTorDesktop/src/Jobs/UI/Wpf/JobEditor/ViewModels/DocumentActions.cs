/*
 * Three document actions; Append is the default value zero.
 */
using PriraTor.Configuration.Models.JobEditor;
using System.Windows;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels
{
    internal enum DocumentActions
    {
        Append,
        Insert,
        Replace
    }
}
