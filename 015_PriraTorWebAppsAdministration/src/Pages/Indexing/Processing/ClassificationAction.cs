/*
 * Which classification step to run. Predict is 0, so an unset value means Predict.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
	public enum ClassificationAction : int
	{
		Predict = 0,
		Classify = 1,
		Reclassify = 2,
		GetClassificationTarget = 3
	}
}
