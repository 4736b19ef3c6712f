/*
 * Detail-view column with the fixed Type "fileInfo"; it shows the file detail chosen by
 * Information.
 */
using System;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class FileInformationColumn : VueDetailColumn
    {
        public override string Type => "fileInfo";

        public FileInformationType Information { get; set; }
    }
}
