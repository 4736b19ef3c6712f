/*
 * User action tagged AbortProcessing, optionally carrying a pending field value.
 */
namespace PriraTor.Kfis.Managers;

public class AbortProcessingUserAction : IKfiUserAction
{
	public KfiUserActionTypes Type => KfiUserActionTypes.AbortProcessing;
	public PendingFieldValue? PendingFieldValue { get; set; }
}
