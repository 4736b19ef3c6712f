/*
 * User action of type EnsureFieldsInitialised, with an optional pending field value fixed at
 * creation.
 */
namespace PriraTor.Kfis.Managers;

public class EnsureFieldsInitialisedUserAction : IKfiUserAction
{
	public KfiUserActionTypes Type => KfiUserActionTypes.EnsureFieldsInitialised;
	public PendingFieldValue? PendingFieldValue { get; init; }
}
