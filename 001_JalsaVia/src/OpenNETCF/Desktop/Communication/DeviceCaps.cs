namespace OpenNETCF.Desktop.Communication
{
	/// <summary>
	/// The values are the Win32 GetDeviceCaps indexes and must stay as they are.
	/// </summary>
	public enum DeviceCaps : short
	{
		HorizontalSize = 4, // Horizontal size in millimeters
		VerticalSize = 6, // Vertical size in millimeters
		HorizontalResolution = 8, // Horizontal width in pixels
		VerticalResolution = 10, // Vertical height in pixels
		BitsPerPixel = 12
	}
}
