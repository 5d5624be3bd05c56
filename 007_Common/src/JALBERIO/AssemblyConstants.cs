/*
 * Holds fixed version, product and source-control build metadata as compile-time constants and as
 * getter properties that return literals.
 */
namespace JALBERIO {
	internal static class AssemblyConstants {
		public const string ProductVersion = "1.3";
		/// <summary>
		/// The assembly and file versions end in the same revision number that LatestRevision
		/// holds.
		/// </summary>
		public const string AssemblyVersion = "1.3.2525";
		public const string AssemblyFileVersion = "1.3.2525";
		public const string AssemblyInformationalVersion = "1.3";
		
		public const string AssemblyProduct = "MP-4000 Tester";
		public const string AssemblyCompany = "Northwind Refrigeration Group";
		public const string AssemblyCopyright = "Copyright © Northwind Refrigeration Group 2013";
		public const string AssemblyTrademark = "";
		
		public const string LatestRevision = "2525";
		public static string BuildTime { get { return "2013/05/22 08:35:46"; } }
		public static string LatestRevisionDate { get { return "2013/05/21 13:28:34"; } }
		public static string RevisionRange { get { return "2524:2525"; } }
		/// <summary>
		/// Both flags compare a literal with itself, so they always return true.
		/// </summary>
		public static bool MixedUpdateRevisions { get { return "true".Equals("true"); } }
		public static bool LocalModifications { get { return "true".Equals("true"); } }
		public static string RepositoryURL { get { return "https://svn.vendor.example/svn/Customer_PD/2459 MP-4000 Tester/trunk/vs/MP-4000 Tester"; } }
	}
}
