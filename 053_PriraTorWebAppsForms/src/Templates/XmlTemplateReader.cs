// Written for the build: the rest of XmlTemplateReader (its shipped half is in TemplateInfo.cs), the Files
// element read back as Write's createFiles writes it.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PriraTor.WebApps.Forms.Sessions;

namespace PriraTor.WebApps.Forms.Templates;

public partial class XmlTemplateReader
{
    /// <summary>
    /// A missing Files element reads as no files. The length is not stored in the file; it reads as 0 here and
    /// the template service takes it from the stored attachment.
    /// </summary>
    private IEnumerable<ISessionAttachment> readFiles(XElement element)
    {
        return element?.Elements("File")
            .Select(f => (ISessionAttachment)new DirectSessionService.SessionAttachment(new Guid(f.Value), f.Attribute("name")?.Value, 0))
            .ToList() ?? new List<ISessionAttachment>();
    }
}
