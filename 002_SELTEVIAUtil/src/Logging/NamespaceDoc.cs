namespace SELTEVIA.Util.Logging
{
	/// <summary>
	/// <p>
	/// The <b>SELTEVIA.Util.Logging</b> namespace contains classes that help logging data to all kinds of logging devices.
	/// </p>
	/// </summary>
	class NamespaceDoc
	{
	}
}
