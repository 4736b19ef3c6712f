/*
 * Stage settings choosing which source formats to convert. Every format flag defaults to true and
 * Recursive defaults to false, so JSON that omits a flag keeps that default.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class ConverterProcessor : StageProcessor
{
    public const string ProcessorId = "converter";
    public override string Id => ProcessorId;
        
    public bool Recursive { get; set; }
    public bool ConvertEmail { get; set; } = true;
    public bool ConvertWord { get; set; } = true;
    public bool ConvertExcel { get; set; } = true;
    public bool ConvertCsv { get; set; } = true;
    public bool ConvertPowerPoint { get; set; } = true;
    public bool ConvertTiff { get; set; } = true;
    public bool ConvertImages { get; set; } = true;
}
