using System;

namespace JALBERIO
{
	/// <summary>
	/// Version strings are const, so referencing assemblies copy them at compile time and must be
	/// rebuilt after a change.
	/// </summary>
	internal static class AssemblyConstants
	{
		public const string ProductVersion = "1.3";
		public const string AssemblyVersion = "1.3.2525";
		public const string AssemblyFileVersion = "1.3.2525";
		public const string AssemblyInformationalVersion = "1.3";
		public const string AssemblyProduct = "MP-4000 Tester";
		public const string AssemblyCompany = "Northwind Cooling Group";
		public const string AssemblyCopyright = "Copyright © Northwind Cooling Group 2013";
		public const string AssemblyTrademark = "";

		public const string LatestRevision = "2525";

		public static String BuildTime {
			get { return "2013/05/22 08:35:46"; }
		}

		public static String LatestRevisionDate {
			get { return "2013/05/21 13:28:34"; }
		}

		public static String RevisionRange {
			get { return "2524:2525"; }
		}

		/// <summary>
		/// Both flags compare two literals, so each is fixed in this file and never changes at run
		/// time.
		/// </summary>
		public static bool MixedUpdateRevisions {
			get { return "true".Equals("true"); }
		}

		public static bool LocalModifications {
			get { return "true".Equals("true"); }
		}
		public static String RepositoryURL {
			get { return "https://svn.vendor.example/svn/Client_PD/2459 MP-4000 Tester/trunk/vs/MP-4000 Tester"; }
		}
	}
}
