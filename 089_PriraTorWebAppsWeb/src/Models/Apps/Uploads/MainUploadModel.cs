/*
 * View model for the main upload page: its id, name and session, the metadata fields in both
 * forms, the label for the output button, and the upload limits.
 */
using PriraTor.WebApps.Web.Models.Shared.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Apps.Uploads
{
    public class MainUploadModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Session { get; set; }

        public IEnumerable<ItemMetaDataField> MetaDataFields { get; set; }

        /// <summary>
        /// Number of columns used to lay out the metadata fields.
        /// </summary>
        public int ColumnCount { get; set; }

        public string OutputButtonText { get; set; }

        public UploadRestrictionsModel Restrictions { get; set; }

        public IEnumerable<VueFieldModel> VueFields { get; set; }
    }
}
