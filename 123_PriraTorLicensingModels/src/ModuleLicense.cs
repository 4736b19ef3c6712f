/*
 * One licensable module: key, display name and Deprecated fixed at creation, Enabled settable
 * afterwards.
 */
namespace PriraTor.Licensing.Models
{
    public class ModuleLicense<TKey>
    {
        public required TKey Key { get; init; }
        public required string Name { get; init; }
        public required bool Deprecated { get; init; }
        public bool Enabled { get; set; }
    }
}
