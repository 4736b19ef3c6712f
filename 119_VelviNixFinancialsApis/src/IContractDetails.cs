namespace VelviNix.FinancialsApis
{
    /// <summary>
    /// Details regarding a contract.
    /// </summary>
    public interface IContractDetails
    {
        /// <summary>
        /// The name of the system for which the contract refers to.
        /// </summary>
        string ContractSystem { get; }

        /// <summary>
        /// The contract number.
        /// </summary>
        string ContractNumber { get; }

        /// <summary>
        /// The status of the contract.
        /// </summary>
        string StatusCode { get; }

        /// <summary>
        /// The contract status.
        /// </summary>
        string StatusDescription { get; }

        /// <summary>
        /// The narration relating to the contract.
        /// </summary>
        string Narration { get; }

        /// <summary>
        /// The description of the contract.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// The contract total amount.
        /// </summary>
        decimal AmountInclusive { get; }

        /// <summary>
        /// The contract total amount (excluding tax).
        /// </summary>
        decimal AmountExclusive { get; }

        /// <summary>
        /// The WMS payment terms relating to the contract.
        /// </summary>
        decimal PaymentTerms { get; }
    }
}
