/*
 * Helpers that turn TWAIN capability IDs into readable names and list the known IDs.
 */
using Drarivan.TwainProSdk;

namespace PriraTor.Scanning.Twain
{
    public static class TwainUtil
    {
        public static string GetCapabilityName(int capability_id)
        {
            // custom capabilities
            if (capability_id >= 0x8000)
            {
                // For example, 0x8005 gives "CUSTOM + 5". Custom IDs are never looked up in the
                // enum.
                var custom_capability = capability_id - 0x8000;
                return $"CUSTOM + {custom_capability}";
            }

            // well understood capabilities
            if (System.Enum.IsDefined(typeof(CapabilityIds), capability_id))
            {
                return System.Enum.GetName(typeof(CapabilityIds), capability_id) ?? "UNKNOWN";
            }

            // some other capability is in use
            return "UNKNOWN";
        }

        public static int[] GetCapabilityIds()
        {
            var ids = System.Array.ConvertAll(
                (CapabilityIds[])System.Enum.GetValues(typeof(CapabilityIds)), cap => (int)cap);
            // Sorted by numeric value, not by the order the enum declares them.
            System.Array.Sort(ids);
            return ids;
        }
    }
}
