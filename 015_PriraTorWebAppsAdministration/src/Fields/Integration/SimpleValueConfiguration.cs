/*
 * Stores a picked value under one key, together with its display names.
 */
namespace PriraTor.WebApps.Administration.Fields.Integration;

public class SimpleValueConfiguration
{
    public string Key { get; set; }
    public string[] Display { get; set; }
}
