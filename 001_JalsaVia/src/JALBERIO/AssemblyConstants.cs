/*
 * Collects product, company and revision identification for the assembly as compile-time constants
 * and static read-only properties, with no behavior beyond returning fixed values.
 */
using System;

#pragma warning disable 1591

namespace JALBERIO
{
    /// <summary>
    /// This class is generated at build time. Do not modify it.
    /// </summary>
    internal static class AssemblyConstants
    {
        /// <summary>
        /// As const fields, these values are copied into any code that reads them when that code
        /// compiles, so a change takes effect only after the reading code is rebuilt.
        /// </summary>
        public const String ProductVersion = "1.3";

        public const String AssemblyVersion = "1.3.2525";
        public const String AssemblyFileVersion = "1.3.2525";
        public const String AssemblyInformationalVersion = "1.3";
        public const String AssemblyProduct = "MP-4000 Tester";
        public const String AssemblyCompany = "Velledex Climate Technologies, Transportation Solutions";
        public const String AssemblyCopyright = "Copyright © Velledex Climate Technologies, Transportation Solutions 2013";
        public const String AssemblyTrademark = "";

        public const String LatestRevision = "2525";

        public static string BuildTime { get { return "2013/05/22 08:35:46"; } }
        public static string LatestRevisionDate { get { return "2013/05/21 13:28:34"; } }
        public static string RevisionRange { get { return "2524:2525"; } }

        /// <summary>
        /// Both flags parse a literal on every read, so a literal other than true or false text
        /// would make the getter throw FormatException.
        /// </summary>
        public static bool MixedUpdateRevisions { get { return Boolean.Parse("true"); } }
        public static bool LocalModifications { get { return Boolean.Parse("true"); } }
        public static string RepositoryURL { get { return @"https://svn.repository.example/svn/Project_PD/2459 MP-4000 Tester/trunk/vs/MP-4000 Tester"; } }
    }
}
