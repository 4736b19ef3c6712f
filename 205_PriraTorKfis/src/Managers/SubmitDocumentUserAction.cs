/*
 * User action of type SubmitDocument, optionally carrying a pending field value.
 */
namespace PriraTor.Kfis.Managers;

public class SubmitDocumentUserAction : IKfiUserAction
{
	public KfiUserActionTypes Type => KfiUserActionTypes.SubmitDocument;
	public PendingFieldValue? PendingFieldValue { get; set; }
}
