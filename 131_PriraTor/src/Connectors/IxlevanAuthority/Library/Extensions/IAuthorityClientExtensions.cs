/*
 * Makes feature decisions from the Authority client's version string, treating a missing or
 * unparsable version as 0.0.
 */
using Ixlevan.Authority.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.Library.Extensions
{
  internal static class IAuthorityClientExtensions
  {
    public static System.Version GetClientVersionOrDefault(this IAuthorityClient authority)
    {
      try
      {
        return new System.Version(authority.ClientVersion);
      }
      catch
      {
        return new System.Version(0, 0);
      }
    }

    /// <summary>
    /// From version 7.1 onwards, the Name Register module only supports a web form interface.
    /// </summary>
    public static bool NameRegisterUsesWebForm(this IAuthorityClient authority)
    {
      // Example: 7.0 gives false, 7.1 and 8.0 give true, and an unknown version (0.0) gives false.
      var version = authority.GetClientVersionOrDefault();

      if (version.Major > 7) return true;

      if (version.Major == 7 && version.Minor >= 1) return true;

      return false;
    }
  }
}
