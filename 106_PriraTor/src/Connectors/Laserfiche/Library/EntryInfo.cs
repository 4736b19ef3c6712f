namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>
    /// A repository entry (folder, document, shortcut or record series) as the client hands it to the actions.
    /// </summary>
    internal class EntryInfo
    {
        public int ID { get; set; }

        public string Title { get; set; }

        public string FullPath { get; set; }

        public EntryTypes EntryType { get; set; }

        public bool IsLocked { get; set; }

        /// <summary>A document's electronic file type; empty for other entries.</summary>
        public string MimeType { get; set; }
    }
}
