/*
 * Declares DisconnectHandler, a callback signature with no arguments and no result.
 */
namespace OpenNETCF.Desktop.Communication
{
	public delegate void DisconnectHandler();
}
