using System;
using PriraTor.WebApps.Account.UserDefined;

namespace PriraTor.WebApps.Administration.API.Models.Profiles
{
    /// <summary>
    /// Represents a user defined value
    /// </summary>
    public class UserDefinedValue
    {
        /// <summary>
        /// The id of the user defined value
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The guid that uniquely defines the user defined value
        /// </summary>
        public Guid DefinitionId { get; set; }

        /// <summary>
        /// Whether the user defined value will be sychronised with BRILELIN
        /// </summary>
        public bool SyncValue { get; set; }

        /// <summary>
        /// Whether the user defined value is public
        /// </summary>
        public bool Public { get; set; }

        /// <summary>
        /// The user defined value name
        /// </summary>
        public string? DisplayName { get; set; }

        /// <summary>
        /// The user defined value key
        /// </summary>
        public string? Key { get; set; }

        /// <summary>
        /// The user defined value value
        /// </summary>
        public string? Value { get; set; }
        
        /// <summary>
        /// Needed by serializers and mapping.
        /// </summary>
        public UserDefinedValue()
        {
            
        }
        /// <summary>
        /// SyncValue, Public and DisplayName are not taken from value, so they stay at their
        /// defaults.
        /// </summary>
        public UserDefinedValue(IProfileUserDefinedValue value)
        {
            Id = value.Id;
            DefinitionId = value.DefinedValueId;
            Key = value.Key;
            Value = value.Value;
        }
    }
}
