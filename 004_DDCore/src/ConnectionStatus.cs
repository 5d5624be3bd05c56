namespace DDCore
{
    /// <summary>
    /// The connection state a DeviceDriver reports through ConnectionStatusChanged.
    /// </summary>
    public enum ConnectionStatus
    {
        Disconnected,
        ConnectionFailed,
        DeviceConnected,
        DeviceConnectedDateTimeOOR,
        DeviceConnectedDateTimeInvalid,
        DeviceConnectedInFlashLoadMode
    }
}
