/*
 * Exception thrown when no type definition matches a name; its message quotes that name.
 */
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus
{
    public class TypeDefinitionNotFound : Exception
    {
        public TypeDefinitionNotFound(string name) : base("Could not find type definition '" + name + "'")
        {
        }
    }
}
