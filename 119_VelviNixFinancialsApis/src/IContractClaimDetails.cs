using System;

namespace VelviNix.FinancialsApis
{
    /// <summary>
    /// Details regarding a contract claim.
    /// </summary>
    public interface IContractClaimDetails
    {
        /// <summary>
        /// The system the contracts refer to.
        /// </summary>
        string ContractSystem { get; }

        /// <summary>
        /// The contract number.
        /// </summary>
        string ContractNumber { get; }

        /// <summary>
        /// The contract claim number.
        /// </summary>
        int ClaimNumber { get; }

        /// <summary>
        /// The claim reference.
        /// </summary>
        string ClaimReference { get; }

        /// <summary>
        /// The claim description.
        /// </summary>
        string ClaimDescription { get; }

        /// <summary>
        /// The claim date.
        /// </summary>
        DateTime? ClaimDate { get; }

        /// <summary>
        /// The amount of the claim (including tax).
        /// </summary>
        decimal ClaimAmountInclusive { get; }

        /// <summary>
        /// The amount of the claim (excluding tax).
        /// </summary>
        decimal ClaimAmountExclusive { get; }

        /// <summary>
        /// The status of the contract claim.
        /// </summary>
        string StatusDescription { get; }
    }
}
