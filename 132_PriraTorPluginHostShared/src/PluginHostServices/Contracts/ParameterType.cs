using ProtoBuf;
using System;
using System.Linq;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts
{
    /// <summary>
    /// Numbering starts at 1, so a zero value on the wire matches no member and signals an unset
    /// type.
    /// </summary>
    [ProtoContract]
    public enum ParameterType
    {
        [ProtoEnum(Name = "String", Value = 1)]
        String = 1,
        [ProtoEnum(Name = "Password", Value = 2)]
        Password = 2,
        [ProtoEnum(Name = "Lookup", Value = 3)]
        Lookup = 3,
        [ProtoEnum(Name = "OptionalLookup", Value = 4)]
        OptionalLookup = 4,
        [ProtoEnum(Name = "PositiveInteger", Value = 5)]
        PositiveInteger = 5,
        [ProtoEnum(Name = "FilePath", Value = 6)]
        FilePath = 6,
        [ProtoEnum(Name = "FolderPath", Value = 7)]
        FolderPath = 7,
        /// <summary>
        /// Custom and CustomLocked parameters are presumably edited through EditCustomParameter
        /// instead of a built-in editor.
        /// </summary>
        [ProtoEnum(Name = "Custom", Value = 8)]
        Custom = 8,
        [ProtoEnum(Name = "CustomLocked", Value = 9)]
        CustomLocked = 9,
    }
}
