/*
 * Holds the assembly's version, product and source-revision details as compile-time constants and
 * read-only properties, each returning a literal value with no shared state or required call
 * order.
 */
namespace JALBERIO
{
	internal static class AssemblyConstants
	{
		public const string ProductVersion = "1.3";
		/// <summary>
		/// Built by constant concatenation, so changing ProductVersion also changes this and
		/// AssemblyFileVersion.
		/// </summary>
		public const string AssemblyVersion = AssemblyConstants.ProductVersion + ".2525" ;
		public const string AssemblyFileVersion = AssemblyConstants.ProductVersion + ".2525" ;
		public const string AssemblyInformationalVersion = "1.3" ;
		public const string AssemblyProduct = "MP-4000 Tester" ;
		public const string AssemblyCompany = "Fabrikam Cooling Systems, Mobile Division" ;
		/// <summary>
		/// Embeds AssemblyCompany, so editing that constant changes this text too.
		/// </summary>
		public const string AssemblyCopyright = "Copyright © " + AssemblyCompany + " 2013" ; 
		public const string AssemblyTrademark = "" ;
		
		public const string LatestRevision = "2525" ;
		public static string BuildTime
		{
			get { return "2013/05/22 08:35:46" ; }
		} 
		public static string LatestRevisionDate
		{
			get { return "2013/05/21 13:28:34" ; }
		}
		public static string RevisionRange
		{
			get { return "2524:2525" ; }
		}
		public static bool MixedUpdateRevisions
		{
			// Compares two equal literals, so this returns true on every call, as does
			// LocalModifications.
			get { return "true".Equals("true"); }
		}
		public static bool LocalModifications
		{
			get { return "true".Equals("true"); }
		}
		public static string RepositoryURL
		{
			get { return "https://svn.repository.example/svn/Project_PD/2459 MP-4000 Tester/trunk/vs/MP-4000 Tester"; }
		}
	}
}
