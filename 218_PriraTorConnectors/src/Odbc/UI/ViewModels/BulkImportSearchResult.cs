/*
 * One previewed record in the bulk import editor: its resolved server file path and its named
 * field values, with each change raising a property notification.
 */
using System.Collections.Generic;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Odbc.UI.ViewModels
{
    internal class BulkImportSearchResult :
        ObservableObject
    {
        private string _serverFilePath;
        private List<BulkImportSearchResultField> _fields;

        public string ServerFilePath
        {
            get => _serverFilePath;
            set => SetProperty(ref _serverFilePath, value);
        }

        public List<BulkImportSearchResultField> Fields
        {
            get => _fields;
            set => SetProperty(ref _fields, value);
        }
    }
}
