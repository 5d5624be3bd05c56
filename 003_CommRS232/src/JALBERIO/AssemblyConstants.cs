/*
 * Gathers product, version, company and source-control build details in one static class. The
 * const strings are compile-time constants, while the expression-bodied properties are evaluated
 * on each access.
 */
using System;

namespace JALBERIO {
    static class AssemblyConstants {
        /// <summary>
        /// The product and informational versions carry only major.minor, while the assembly and
        /// file versions append the number that LatestRevision also holds.
        /// </summary>
        public const string ProductVersion              = "1.3";
        public const string AssemblyVersion             = "1.3.2525";
        public const string AssemblyFileVersion         = "1.3.2525";
        public const string AssemblyInformationalVersion= "1.3";
        public const string AssemblyProduct             = "MP-4000 Tester";
        public const string AssemblyCompany             = "Example Company";
        public const string AssemblyCopyright           = "Copyright © Example Company 2013";
        public const string AssemblyTrademark           = "";
        public const string LatestRevision              = "2525";
        public static string BuildTime                  => "2013/05/22 08:35:46";
        public static string LatestRevisionDate         => "2013/05/21 13:28:34";
        public static string RevisionRange              => "2524:2525";
        /// <summary>
        /// Both of these compare two equal literals, so as written they always return true.
        /// </summary>
        public static bool MixedUpdateRevisions         => "true".Equals("true");
        public static bool LocalModifications           => "true".Equals("true");
        public static string RepositoryURL              => "https://svn.vendor.example/svn/Client_PD/2459 MP-4000 Tester/trunk/vs/MP-4000 Tester";
    }
}
