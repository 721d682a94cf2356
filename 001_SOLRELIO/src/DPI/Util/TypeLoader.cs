/*
 * Turns the type text of the configuration XML ("Namespace.Class, Assembly" or a bare full name)
 * into a runtime Type. The named assembly is tried first; when the type is not found there, for
 * example because the XML names an assembly that the class is no longer built into, every assembly
 * already loaded in the process is searched for the full type name. An unknown type gives null.
 * SOLRELIO.Util callers reach this same class through the alias in src/Util/UtilAliases.cs.
 */
using System;
using System.Reflection;

namespace DPI.Util
{
    public static class TypeLoader
    {
        /// <summary>
        /// Returns the type named by typeName, or null when no assembly holds it.
        /// </summary>
        public static Type LoadType(string typeName)
        {
            if (string.IsNullOrWhiteSpace(typeName))
            {
                return null;
            }

            Type type = null;
            try
            {
                type = Type.GetType(typeName, false);
            }
            catch (Exception)
            {
                // a malformed or unloadable assembly name: the name search below still applies
            }
            if (type != null)
            {
                return type;
            }

            string fullName = typeName;
            string assemblyName = null;
            int comma = typeName.IndexOf(',');
            if (comma >= 0)
            {
                fullName = typeName.Substring(0, comma).Trim();
                assemblyName = typeName.Substring(comma + 1).Trim();
            }

            if (!string.IsNullOrEmpty(assemblyName))
            {
                try
                {
                    type = Assembly.Load(assemblyName).GetType(fullName, false);
                }
                catch (Exception)
                {
                    // the assembly named in the XML is not there: search the loaded ones
                }
                if (type != null)
                {
                    return type;
                }
            }

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName, false);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>
        /// Loads the type named by typeName and gives it with the assembly that holds it; both are
        /// null when the type is unknown.
        /// </summary>
        public static void Load(string typeName, out Type type, out Assembly assembly)
        {
            type = LoadType(typeName);
            assembly = type != null ? type.Assembly : null;
        }
    }
}
