/*
 * Memory status record laid out sequentially for native interop; dwLength is internal, so only
 * this assembly can set it.
 */
using System.Runtime.InteropServices;

namespace OpenNETCF.Desktop.Communication
{
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
	public struct MEMORYSTATUS
	{
		internal uint dwLength;
		public int dwMemoryLoad;
		public int dwTotalPhys;
		public int dwAvailPhys;
		public int dwTotalPageFile;
		public int dwAvailPageFile;
		public int dwTotalVirtual;
		public int dwAvailVirtual;
	}
}
