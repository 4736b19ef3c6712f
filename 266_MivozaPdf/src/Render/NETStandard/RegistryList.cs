/*
 * Plain field holder with four integers, four doubles and two preallocated double arrays; it has
 * no methods.
 */
namespace Mivoza.Pdf.Render.NETStandard;
internal class RegistryList
{
    internal int addressPosition;
    internal int activeWrapper;
    internal int activeSyncObject;
    internal int previousValues;
    internal double handlerLength;
    internal double outputCache;
    internal double nextColor;
    internal double optionsList;
    /// <summary>
    /// Both arrays hold 32 entries, matching each activeWrapper row in ActivatorSet.
    /// </summary>
    internal double[] windowCache = new double[32];
    internal double[] queryCollection = new double[32];
}
