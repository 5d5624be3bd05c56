namespace CPComm
{
    /// <summary>
    /// The functionality types of the generic data format.
    /// </summary>
    public enum JALBERIOGenericDataFuncType : byte
    {
        FieldTester = 0x20
    }

    /// <summary>
    /// The field tester's commands and their replies.
    /// </summary>
    public enum GenericDataFormatFieldTesterCmd : byte
    {
        SetFieldTesterMode = 0x01,
        FieldTesterModeResponse = 0x02,
        GetTestItems = 0x03,
        GetTestItemsResponse = 0x04,
        GetTextItemName = 0x05,
        GetTextItemNameResponse = 0x06,
        StartTestCmd = 0x07,
        GetTestProgress = 0x08,
        TestProgressMsg = 0x09,
        SendUserResponse = 0x0A,
        SetTextCmd = 0x0B,
        ReportTableReady = 0x0C,
        ReportTableReadyResp = 0x0D,
        GetReportFileSection = 0x0E,
        GetReportFileSectionResponse = 0x0F
    }

    /// <summary>
    /// Which text a SetTextCmd sets.
    /// </summary>
    public enum SetTextType : byte
    {
        ProgramTitle = 0,
        OperatorName = 1,
        TestTitle = 2
    }

    /// <summary>
    /// The result code of a test progress message.
    /// </summary>
    public enum CompleteResult : byte
    {
        InProgress = 0,
        Success = 1,
        Failed = 2,
        Cancelled = 3,
        Stopped = 4,
        DeviceError = 5
    }
}
