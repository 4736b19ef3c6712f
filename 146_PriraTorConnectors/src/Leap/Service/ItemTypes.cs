namespace PriraTor.Connectors.Leap.Service
{
    /// <summary>
    /// The kinds of item the matter and folder browse walks: the matter list, one matter, a folder in it, and a
    /// document (FolderMatterItemMoniker writes each by name).
    /// </summary>
    enum ItemTypes
    {
        Matters,
        Matter,
        Folder,
        Document
    }
}
