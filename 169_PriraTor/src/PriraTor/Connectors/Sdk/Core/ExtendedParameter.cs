/*
 * Holds one named parameter: the name is fixed when it is built, while the value, null unless
 * given, can be replaced later.
 */
namespace PriraTor.Connectors.Sdk.Core
{
    public class ExtendedParameter
    {
        public ExtendedParameter(string name, object? value=null)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Parameter Name
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Parameter value.
        /// </summary>
        public object? Value { get; set; }
    }
}
