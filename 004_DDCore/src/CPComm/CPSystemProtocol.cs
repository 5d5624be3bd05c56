namespace CPComm
{
    /// <summary>
    /// The controller's system functionality on a CP2P link. The field tester's driver only opens
    /// it beside its own functionality.
    /// </summary>
    public sealed class CPSystemProtocol
    {
        private readonly CP2P m_cp2p;

        public CPSystemProtocol(CP2P cp2p)
        {
            m_cp2p = cp2p;
        }
    }
}
