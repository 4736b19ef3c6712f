/*
 * Operations a classification processor can request: predict, classify, reclassify, or get the
 * classification target.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;
public enum ClassificationActionModel
{
    Predict,
    Classify,
    Reclassify,
    GetClassificationTarget
}
