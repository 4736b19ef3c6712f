/*
 * Turns the string InformationType of a FileInformationColumn model into a FileInformationType
 * value for IFileInformationColumn, fixed at construction.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing
{
    internal class LegacyFileInformationColumn : IFileInformationColumn
    {
        public LegacyFileInformationColumn(FileInformationColumn fileInformationColumn)
        {
            // Matching is exact and case-sensitive, so for example "Name" or "inqueuesince" does
            // not match a case and falls to the default.
            switch (fileInformationColumn.InformationType)
            {
                case "name":
                    Information = FileInformationType.Name;
                    break;
                case "created":
                    Information = FileInformationType.Created;
                    break;
                case "size":
                    Information = FileInformationType.Size;
                    break;
                case "modified":
                    Information = FileInformationType.Modified;
                    break;
                case "inQueueSince":
                    Information = FileInformationType.InQueueSince;
                    break;
                // Any other string, including null or empty, maps to Name rather than throwing.
                default:
                    Information = FileInformationType.Name;
                    break;
            }
        }
        
        public FileInformationType Information { get; }
    }
}
