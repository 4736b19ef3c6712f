namespace VelviNix.FinancialsApis
{
    /// <summary>
    /// Result shape for SearchContractPartyListAsync. Read-only, like the other contract records.
    /// </summary>
    public interface IContractPartyDetails
    {
        /// <summary>
        /// Name of the source system.
        /// </summary>
        string ContractSystem { get; }


        /// <summary>
        /// Together with ContractSystem, this names the contract the party belongs to.
        /// </summary>
        string ContractNumber { get; }

        /// <summary>
        /// Status of the contract.
        /// Valid Value List.
        /// </summary>
        string StatusCode { get; }

        /// <summary>
        /// Status Description of the system, passed instead of the Status Code.
        /// </summary>
        string StatusDescription { get; }

        /// <summary>
        /// Party.
        /// </summary>
        string Party { get; }

        /// <summary>
        /// Name of the source Sub System.
        /// </summary>
        string PartySystem { get; }

        string Description { get; }

        string MoreInformation { get; }

        /// <summary>
        /// The chart of account reference, internal version.
        /// </summary>
        string SupplierAccountInternal { get; }

        /// <summary>
        /// Paired with SupplierAccountInternal. Both are searchable through
        /// ContractPartySearchFields.
        /// </summary>
        string SupplierLedgerCode { get; }
    }
}
