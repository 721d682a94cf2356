/*
 * Argument checks at the top of public methods. Each check throws with the caller's parameter
 * name: ArgumentNullException for a null argument, ArgumentException for an empty string or an
 * empty collection. SOLRELIO.Util callers reach this same class through the alias in
 * src/Util/UtilAliases.cs.
 */
using System;
using System.Collections;

namespace DPI.Util
{
    public static class Guard
    {
        /// <summary>
        /// Throws ArgumentNullException when the argument is null.
        /// </summary>
        public static void ArgumentNotNull(object argumentValue, string argumentName)
        {
            if (argumentValue == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        /// <summary>
        /// Throws ArgumentNullException when the string is null and ArgumentException when it is empty.
        /// </summary>
        public static void StringNotNullOrEmpty(string argumentValue, string argumentName)
        {
            ArgumentNotNull(argumentValue, argumentName);
            if (argumentValue.Length == 0)
            {
                throw new ArgumentException("The string must not be empty.", argumentName);
            }
        }

        /// <summary>
        /// Throws ArgumentNullException when the collection is null and ArgumentException when it has no items.
        /// </summary>
        public static void CollectionNotNullOrEmpty(ICollection argumentValue, string argumentName)
        {
            ArgumentNotNull(argumentValue, argumentName);
            if (argumentValue.Count == 0)
            {
                throw new ArgumentException("The collection must not be empty.", argumentName);
            }
        }
    }
}
