/*
 * Signature for a function that takes input text and returns a string, used for placeholder
 * replacement.
 */
namespace PriraTor.Core.Common;

public delegate string ReplacePlaceholdersDelegate(string input_text);
