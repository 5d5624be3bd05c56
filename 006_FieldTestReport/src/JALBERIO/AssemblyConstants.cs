/*
 * Groups the assembly's identity and revision metadata as string constants and read-only
 * properties, all of them fixed literals.
 */
namespace JALBERIO
{

/// <summary>
/// The class is internal, so these values are visible only inside this assembly.
/// </summary>
internal static class AssemblyConstants
{
	/// <summary>
	/// Constants are compiled into each place that reads them, so changing one needs a rebuild of
	/// those callers.
	/// </summary>
	public const string ProductVersion = "1.3";

	public const string AssemblyVersion = "1.3.2525";

	public const string AssemblyFileVersion = "1.3.2525";

	public const string AssemblyInformationalVersion = "1.3";

	public const string AssemblyProduct = "MP-4000 Tester";

	public const string AssemblyCompany = "Velledex Climate Technologies, Transportation Solutions";

	public const string AssemblyCopyright = "Copyright © Velledex Climate Technologies, Transportation Solutions 2013";

	public const string AssemblyTrademark = "";

	public const string LatestRevision = "2525";
	/// <summary>
	/// No longer supported, use LatestRevisionDate
	/// </summary>
	public static string BuildTime { get { return "2013/05/22 08:35:46"; } }

	public static string LatestRevisionDate { get { return "2013/05/21 13:28:34"; } }

	public static string RevisionRange { get { return "2524:2525"; } }

	/// <summary>
	/// Compares two equal literals, so this property and LocalModifications always return true.
	/// </summary>
	public static bool MixedUpdateRevisions { get { return "true".Equals("true"); } }

	public static bool LocalModifications { get { return "true".Equals("true"); } }

	public static string RepositoryURL { get { return "https://svn.seltevia.example/svn/SolreTra_PD/2459 MP-4000 Tester/trunk/vs/MP-4000 Tester"; } }
}

}
