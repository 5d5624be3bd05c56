using System.Runtime.InteropServices;

namespace OpenNETCF.Desktop.Communication
{
	/// <summary>
	/// OSVERSIONINFO contains version information about the current operating system.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
	public struct OSVERSIONINFO
	{

		// The size of this data structure, in bytes.
		internal int dwOSVersionInfoSize;

		/// <summary>
		/// The major version number of the operating system. For example, for Windows CE 3.0, 
		/// the major version number is 3.
		/// </summary>
		public int dwMajorVersion;


		/// <summary>
		/// The minor version number of the operating system. For example, for Windows CE 3.0, 
		/// the minor version number is 0.
		/// </summary>
		public int dwMinorVersion;

		/// <summary>
		/// <para>The build number of the operating system.</para>
		/// <para>Systems using versions of Windows CE prior to 3.0 return an incomplete build number.</para>
		/// </summary>
		public int dwBuildNumber;


		/// <summary>
		/// The operating system platform. On a Pocket PC, the platform identifier is VER_PLATFORM_WIN32_CE.
		/// </summary>
		public PlatformType dwPlatformId;
	}

    /// <summary>
    /// Native platform ids other than the one named here still marshal into dwPlatformId, as
    /// unnamed values of this enum.
    /// </summary>
    public enum PlatformType
    {
		/// <summary>
		/// Must stay 3 to match the native identifier. Comparing against this member fails for
		/// every other platform id.
		/// </summary>
		VER_PLATFORM_WIN32_CE = 3
	}
}
