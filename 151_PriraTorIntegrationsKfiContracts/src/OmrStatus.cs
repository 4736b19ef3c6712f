/*
 * Three-state value for a field's OmrStatus, with NotApplicable alongside Hit and Miss.
 */
namespace PriraTor.Integrations.Kfi.Contracts;

public enum OmrStatus
{
    Hit,
    Miss,
    NotApplicable
}
