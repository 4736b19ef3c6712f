using System.IO;

namespace PriraTor.Abstractions.Archive
{
    public interface IArchiveProxyFactory
    {
        IArchiveProxy Open(Stream stream);
    }
}
