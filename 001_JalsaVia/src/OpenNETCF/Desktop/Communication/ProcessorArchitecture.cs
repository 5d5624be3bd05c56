namespace OpenNETCF.Desktop.Communication
{

	public enum ProcessorArchitecture : short //.Net has a USHORT here - but that is an unnecessary overkill and Marshalled as an Int16 anyway
	{
		Intel	= 0,
		MIPS	= 1,
		Alpha	= 2,
		PPC		= 3,
		SHX		= 4,
		ARM		= 5,
		IA64	= 6,
		Alpha64	= 7,
		/// <summary>
		/// With a signed short, a native 0xFFFF reads back as -1, which is Unknown.
		/// </summary>
		Unknown	= -1
	}
}
