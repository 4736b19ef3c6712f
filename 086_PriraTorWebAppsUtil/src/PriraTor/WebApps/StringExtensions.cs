/*
 * Thin instance-style wrappers over the static String null, empty and whitespace checks; as
 * extension methods they can be called on a null reference without throwing.
 */
using System;

namespace PriraTor.WebApps
{
    /// <summary>
    /// This class defines extensions to string
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Checks if the sting is empty or null
        /// </summary>
        public static bool IsNullOrEmpty(this string input)
        {
            return String.IsNullOrEmpty(input);
        }


        /// <summary>
        /// Checks the if the string is The opposite of IsNullOrEmpty, For the hate of a "not" prefix
        /// </summary>
        public static bool IsNotNullOrEmpty(this string input)
        {
            return !String.IsNullOrEmpty(input);
        }

        /// <summary>
        /// Checks the if the string is empty, null or white space
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string input)
        {
            // Whitespace-only text such as spaces, tabs or line breaks counts as empty here, so "
            // " gives true while IsNullOrEmpty gives false.
            return String.IsNullOrWhiteSpace(input);
        }


        /// <summary>
        /// Checks the if the string is The opposite of IsNullOrWhiteSpace, For the hate of a "not" prefix
        /// </summary>
        public static bool IsNotNullOrWhiteSpace(this string input)
        {
            return !String.IsNullOrWhiteSpace(input);
        }
    }
}
