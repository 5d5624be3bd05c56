namespace SELTEVIA.Util.Xml
{
	/// <summary>
	/// <p>
	/// The <b>SELTEVIA.Util.Xml</b> namespace contains classes that implement the handling of XML data.
	/// </p>
	/// </summary>
	class NamespaceDoc
	{
	}
}
