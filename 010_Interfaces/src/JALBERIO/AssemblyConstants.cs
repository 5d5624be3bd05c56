namespace JALBERIO {
	/// <summary>
	/// Holds the version and product strings applied to the assembly, along with build details kept
	/// as fixed text.
	/// </summary>
	internal static class AssemblyConstants {
		/// <summary>
		/// Version of the revision.
		/// </summary>
		public const string ProductVersion = "1.3";

		/// <summary>
		/// The assembly, file and informational versions are kept as matching strings so all three
		/// attributes report the same build.
		/// </summary>
		public const string AssemblyVersion = "1.3.2525";
		public const string AssemblyFileVersion = "1.3.2525";
		public const string AssemblyInformationalVersion = "1.3";

		public const string AssemblyProduct = "MP-4000 Tester";
		public const string AssemblyCompany = "Contoso Cooling Group";
		public const string AssemblyCopyright = "Copyright © Contoso Cooling Group 2013";
		public const string AssemblyTrademark = "";

		/// <summary>
		/// Last revision # in the update
		/// </summary>
		public const string LatestRevision = "2525";

		/// <summary>
		/// Build time of the revision.
		/// </summary>
		public static string BuildTime {
			get { return "2013/05/22 08:35:46"; }
		}

		/// <summary>
		/// Date of the last revision.
		/// </summary>
		public static string LatestRevisionDate {
			get { return "2013/05/21 13:28:34"; }
		}

		/// <summary>
		/// Revision range applied to the update
		/// </summary>
		public static string RevisionRange {
			get { return "2524:2525"; }
		}

		/// <summary>
		/// False if all files are committed
		/// </summary>
		public static bool MixedUpdateRevisions {
			// The comparison is between two identical literals, so this property always returns
			// true.
			get { return "true".Equals("true"); }
		}

		/// <summary>
		/// False if working copy does not match repository
		/// </summary>
		public static bool LocalModifications {
			// The comparison is between two identical literals, so this property always returns
			// true.
			get { return "true".Equals("true"); }
		}

		/// <summary>
		/// Repository URL of the revision
		/// </summary>
		public static string RepositoryURL {
			get { return "https://svn.vendor.example/svn/ContosoProjects/2459 MP-4000 Tester/trunk/vs/MP-4000 Tester"; }
		}
	}
}
