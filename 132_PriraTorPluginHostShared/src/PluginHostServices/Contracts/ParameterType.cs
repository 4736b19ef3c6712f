/*
 * Kinds of user-configurable parameter, each with an explicit wire value from 1 to 9, so
 * reordering the members leaves their values unchanged.
 */
using ProtoBuf;
using System;
using System.Linq;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts
{
    [ProtoContract]
    public enum ParameterType
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no named member.
        /// </summary>
        [ProtoEnum(Name = "String")]
        String = 1,
        [ProtoEnum(Name = "Password")]
        Password = 2,
        [ProtoEnum(Name = "Lookup")]
        Lookup = 3,
        [ProtoEnum(Name = "OptionalLookup")]
        OptionalLookup = 4,
        [ProtoEnum(Name = "PositiveInteger")]
        PositiveInteger = 5,
        [ProtoEnum(Name = "FilePath")]
        FilePath = 6,
        [ProtoEnum(Name = "FolderPath")]
        FolderPath = 7,
        [ProtoEnum(Name = "Custom")]
        Custom = 8,
        [ProtoEnum(Name = "CustomLocked")]
        CustomLocked = 9,
    }
}
