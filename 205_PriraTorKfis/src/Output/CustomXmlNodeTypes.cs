using System;

namespace PriraTor.Kfis.Output
{
    /// <summary>
    /// Flags: levels can be combined, e.g. Batch | Document = 6. None (0) matches no level.
    /// </summary>
    [Flags]
    public enum XmlProcessLevel
    {
        None            = 0,
        FileCreation    = 1 << 0,
        Batch           = 1 << 1,
        Document        = 1 << 2,
        Item            = 1 << 3,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        File = FileCreation,
        OncePerBatch = Batch,
        OncePerDocument = Document,
        OncePerImportSession = 16,
        OncePerLineItem = Item,
        OncePerPage = 32,
    }
    
    /// <summary>
    /// Explicit numbers keep stored node types stable if members are reordered.
    /// </summary>
    public enum CustomXmlNodeTypes
    {
        Element         = 0,
        Attribute       = 1,
        FileRoot        = 2,
        Declaration     = 3,
        DocumentElement = 4,
        DocType         = 5,
        Comment         = 6,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        ArrayElement = 7,
        Doctype = DocType,
        Schema = 8,
    }
}
