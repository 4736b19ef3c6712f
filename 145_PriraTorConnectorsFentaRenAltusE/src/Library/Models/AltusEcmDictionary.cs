/*
 * Gives a named type to a string-keyed, string-valued dictionary.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models;

public class AltusEcmDictionary : Dictionary<string, string>;
