/*
 * Declares IPAddrHandler, a callback signature taking one int named IP.
 */
namespace OpenNETCF.Desktop.Communication
{
	public delegate void IPAddrHandler(int IP);
}
