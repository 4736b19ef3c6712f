/*
 * Exposes a single path, the common data folder, as a read-only string.
 */
namespace PriraTor.Core.Common;

public interface ICommonDataFolderAccessor
{
    string CommonDataFolder { get; }
}
