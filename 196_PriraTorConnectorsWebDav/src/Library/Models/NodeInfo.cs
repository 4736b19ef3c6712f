/*
 * Plain data describing one WebDAV resource, filled by WebDavClient from a single response element
 * of a PROPFIND reply.
 */
namespace PriraTor.Connectors.WebDav.Library.Models
{
    public class NodeInfo
    {
        public string RelativePath;
        public string FullPath;
        public string DisplayName;
        public bool IsCollection;
        public bool IsHidden;
    }
}
