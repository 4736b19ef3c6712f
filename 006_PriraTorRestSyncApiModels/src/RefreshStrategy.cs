/*
 * None, Delta or Timestamp; a new RefreshOptions starts at None.
 */
namespace PriraTor.RestSync.Api.Models;

public enum RefreshStrategy
{
    None,
    Delta,
    Timestamp
}
