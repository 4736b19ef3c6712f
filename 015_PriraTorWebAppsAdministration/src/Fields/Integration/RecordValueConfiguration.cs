/*
 * Describes how a picked record is kept: the properties it displays, the properties it stores or
 * all of them, and one of two formats.
 */
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.Fields.Integration;

public class RecordValueConfiguration
{
    public string[] Display { get; set; }
    public string[] Properties { get; set; }
    public bool UseAll { get; set; }
    public RecordValueFormat Format { get; set; }
}

public enum RecordValueFormat
{
    Kfi,
    Piped
}
