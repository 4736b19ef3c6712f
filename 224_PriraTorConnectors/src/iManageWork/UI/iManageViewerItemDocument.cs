/*
 * Builds a document browse item from a document, an email or a document shortcut. Documents and
 * emails get a Properties dictionary with a formatted size, author and class; shortcuts take the
 * Id of their target and carry no properties. Every item is tagged as a document, and
 * ContainerType is left at its default.
 */
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.iManageWork.RestApi.Models;
using System.Collections.Generic;

namespace PriraTor.Connectors.iManageWork.UI
{
    public class iManageViewerItemDocument : iManageViewerItem
    {
        public iManageViewerItemDocument(Document document) : base(document) { }
        public iManageViewerItemDocument(Email email) : base(email) { }
        public iManageViewerItemDocument(DocumentShortcut document_shortcut) : base(document_shortcut) { }
        public override void Initialise()
        {
            switch (BaseObject)
            {
                case Document document:
                    Id = document.Id;
                    Name = document.Name;
                    Properties = new Dictionary<string, object>
                    {
                        { "Size", ByteFormatter.FormatValue(document.Size.Value, ByteFormats.Auto, "#,##0", "#,##0.0") },
                        { "Author", document.Author },
                        { "Class", document.Class }
                    };
                    break;
                case DocumentShortcut document_shortcut:
                    // A shortcut with no Target yields a null Id rather than throwing.
                    Id = document_shortcut.Target?.Id;
                    Name = document_shortcut.Name;
                    break;
                case Email email:
                    Id = email.Id;
                    Name = email.Name;
                    Properties = new Dictionary<string, object>
                    {
                        { "Size", ByteFormatter.FormatValue(email.Size.Value, ByteFormats.Auto, "#,##0", "#,##0.0") },
                        { "Author", email.Author },
                        { "Class", email.Class }
                    };
                    break;
            }
            // Set after the switch so the tag applies even when BaseObject is null and no case
            // matches, which leaves Id and Name null.
            Tag = BrowseTypes.DOCUMENT;
        }
    }
}
