using System.Reflection;

///<summary>
/// This class is created by an automatic tool and is updated during every build and flashingwith the latest version information
/// During the build process the automatic tool finds the latest version information from the version control system (currently subversion) and add them in this file 
///</summary>
namespace JALBERIO {

    /// <summary>
    ///  This class contains the constants regarding the latest version information
    /// </summary>
	internal static class AssemblyConstants{

        // In case you change these, you have to go to workplace properties and change these accordingly (workspace properties is under Project properties->Details->project infolink)
        public const string ProductVersion = "1.3";
        /// <summary>
        /// AssemblyVersion and AssemblyFileVersion carry the revision as their third part, so
        /// "1.3.2525" matches LatestRevision.
        /// </summary>
        public const string AssemblyVersion = "1.3.2525";
        public const string AssemblyFileVersion = "1.3.2525";
        public const string AssemblyInformationalVersion = "1.3";

        // Currently these values are not in use
        public const string AssemblyProduct = "MP-4000 Tester";
        public const string AssemblyCompany = "Contoso Refrigeration Group";
        /// <summary>
        /// The company name is joined in at compile time, so changing AssemblyCompany changes this
        /// text too.
        /// </summary>
        public const string AssemblyCopyright = "Copyright © " + AssemblyCompany + " 2013";
        /// <summary>
        /// Empty trademark text is kept so every assembly attribute has a constant to read.
        /// </summary>
        public const string AssemblyTrademark = "";

        /// <summary>
        ///  Current latest revision - This is not in use also
        /// </summary>
        public const string LatestRevision = "2525";

        /// <summary>
        ///  The variable contains the time when the BuildVersion tool was run and this value is updated whenver the Buildversion tool runs
        /// </summary>
        public static string BuildTime{
            get{
                // The build tool rewrites this literal, so the value is fixed for one build and
                // never read from the clock.
                return "2013/05/22 08:35:46"; // This should update on build
            }
        }

        /// <summary>
        ///  The variable contains the latest revision date - This is not in use also
        /// </summary>
        public static string LatestRevisionDate{
            get{
                return "2013/05/21 13:28:34"; // This should update on build
            }
        }

        /// <summary>
        ///  The value is the revision range for a mxied revision - This is not in use also
        /// </summary>
        public static string RevisionRange{
            get{
                // The range is written as lowest:highest revision found in the working copy.
                return "2524:2525"; // This should update on build
            }
        }

        /// <summary>
        ///  The value indicates the revision mixes - This is not in use also
        /// </summary>
        public static bool MixedUpdateRevisions{
            get{
                // The tool swaps the first literal for "true" or "false", so the comparison turns
                // its text into a bool without parsing at runtime.
                return "true" == "true"; // This should update on build
            }
        }

        /// <summary>
        ///  The value indicates the local modifications - This is not in use also
        /// </summary>
        public static bool LocalModifications{
            get{
                // Same pattern as MixedUpdateRevisions: the first literal is rewritten on each
                // build.
                return "true" == "true"; // This should update on build
            }
        }

        /// <summary>
        ///  The URL of the repository is updated with the value - This is not in use also
        /// </summary>
        public static string RepositoryURL{
            get{
                return "https://svn.vendor.example/svn/ProductDevelopment/2459 MP-4000 Tester/trunk/vs/MP-4000 Tester"; // This should update on build
            }
        }


	}
}
