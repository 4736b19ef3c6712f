using System;

namespace PriraTor.Connectors.SharePoint2016.Library
{
    /// 
    /// This class represents a single SharePoint file which has been uploaded
    /// to a document library.
    /// 
    public class SPFile
    {
        /// 
        /// Absolute URL of the file.
        /// 
        public string Url { get; set; }

        /// 
        /// ID of the parent list.
        /// 
        public Guid ListId { get; set; }

        /// 
        /// ID of the file in the list.
        /// 
        public int Id { get; set; }

        /// 
        /// Globally unique ID of the file.
        /// 
        public Guid UniqueId { get; set; }

        /// 
        /// Title of the file.
        /// 
        public string Title { get; set; }

        /// 
        /// Server relative URL of the file.
        /// 
        public string ServerRelativeUrl { get; set; }

        /// <summary>
        /// FileName and IsCheckedOut are plain settable values with no link to the server state.
        /// </summary>
        public string FileName { get; set; }

        public bool IsCheckedOut { get; set; }
    }
}
