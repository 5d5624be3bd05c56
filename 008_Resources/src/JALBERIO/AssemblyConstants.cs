using System;
using System.Reflection;

namespace JALBERIO
{
  /// <summary>
  /// Every value here is a fixed literal written when this file is generated.
  /// </summary>
  internal static class AssemblyConstants
  {
    public const string ProductVersion = "1.3";
    /// <summary>
    /// The build number matches LatestRevision and the upper end of RevisionRange, e.g. 2525 in
    /// "2524:2525"; keep them in step.
    /// </summary>
    public const string AssemblyVersion = "1.3.2525";
    public const string AssemblyFileVersion = "1.3.2525";

    // informational version always includes the product version
    public const string AssemblyInformationalVersion = "1.3";

    // c# 2.0 constants for attributes
    public const string AssemblyProduct = "MP-4000 Tester";
    public const string AssemblyCompany = "Sample Cooling Corp";
    public const string AssemblyCopyright = "Copyright © Sample Cooling Corp 2013";
    public const string AssemblyTrademark = "";
    public const string LatestRevision = "2525";

    // generated every time you regenerate this file
    public static String BuildTime
    {
      get { return "2013/05/22 08:35:46"; }
    }

    // date that the repository was last updated from the working copy
    // assuming a clean update and local user time synchronization
    public static String LatestRevisionDate
    {
      get { return "2013/05/21 13:28:34"; }
    }

    // all revisions from all items in the working copy
    public static String RevisionRange
    {
      get { return "2524:2525"; }
    }

    // true if working copy contains multiple revisions
    public static Boolean MixedUpdateRevisions
    {
      // Compares two equal literals, so this always returns true; LocalModifications does the
      // same.
      get { return "true".Equals("true"); }
    }

    // true iff working copy contains local modifications
    public static Boolean LocalModifications
    {
      get { return "true".Equals("true"); }
    }

    // url of the subversion repository
    public static String RepositoryURL
    {
      get { return "https://svn.example/svn/SampleProject/2459 MP-4000 Tester/trunk/vs/MP-4000 Tester"; }
    }
  }
}
